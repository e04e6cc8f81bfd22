/*
 * Builds short byte frames from a command code. The constructor sets the length byte, runs
 * CalculateCRC and lays out start byte, length, command and two checksum bytes in message.
 * CalculateCRC sums the length, the command and any bytes in the shared data field. ArtikalToData
 * appends fixed 44-byte article records to data, using GetBytes to turn text into one byte per
 * character. ByteArrayToStr reverses that character table, and GetBytesToStr renders bytes as hex
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlleTec.src
{
    class CommandBazni
    {

        /// <summary>
        /// Length byte written at message[1] and added into the checksum; the constructor sets it
        /// to 1.
        /// </summary>
        byte lenShort;
        /// <summary>
        /// Command code written at message[2]; it is also part of the checksum sum.
        /// </summary>
        byte cmdShort;
        /// <summary>
        /// Payload shared between ArtikalToData, which grows it by 44 bytes per call, and
        /// CalculateCRC, which sums its bytes; null until the first record is added.
        /// </summary>
        byte[] data;
        /// <summary>
        /// First byte of every frame the constructor builds.
        /// </summary>
        byte stx = Convert.ToByte(0x02);
        byte sth = Convert.ToByte(0x01);
        /// <summary>
        /// Holds the four bytes BitConverter returns for the checksum sum; only the two
        /// lowest-order bytes go into message.
        /// </summary>
        byte[] crc;
        /// <summary>
        /// The assembled frame exposed through Message.
        /// </summary>
        byte[] message;

        /// <summary>
        /// Example: cmd 0x20 gives a sum of 1 + 32 = 33, so on a little-endian machine the frame is
        /// 02 01 20 00 21.
        /// </summary>
        public CommandBazni(byte cmd)
        {
            cmdShort = cmd;
            lenShort = Convert.ToByte(0x01);
            // Must run before message is filled, because crc is null until CalculateCRC assigns it
            // and reading crc[1] would throw.
            CalculateCRC();
            message = new byte[5];
            // Puts crc[1] before crc[0]. On a little-endian machine this sends bits 8–15 of the
            // sum first, then bits 0–7, and bits above 16 are dropped.
            message[0] = stx;message[1] = lenShort;message[2] =cmdShort;message[3] = crc[1];message[4] = crc[0];
        }
        /// <summary>
        /// Adds the length, the command and every data byte as ints, so nothing wraps before
        /// BitConverter splits the sum. Example: len 1, cmd 0x20, data {0xFF, 0xFF} gives 1 + 32 +
        /// 510 = 543 = 0x021F, so crc[0] = 0x1F and crc[1] = 0x02 on a little-endian machine. Only
        /// data present at call time is counted.
        /// </summary>
        private void CalculateCRC()
        {
            int len = 0;
            len = lenShort;
            int cmd =0;
            cmd = cmdShort;
            int data1 = 0;
            // A null payload adds nothing, leaving just length plus command.
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data1 +=data[i];
                }
            }
            int crc1 = len + cmd + data1;
           crc = new byte[2];
           crc = BitConverter.GetBytes(crc1);
        }
        /// <summary>
        /// Converts text to exactly one byte per character, so a 32-character string yields 32
        /// bytes. Characters listed in the three arrays get the fixed codes from the switch; all
        /// others go through the ASCII encoder.
        /// </summary>
        private byte[] GetBytes(string array)
        {
            List<byte> bytes = new List<byte>();
            char[] cirilicna = { 'А', 'Б', 'В', 'Г', 'Д', 'Е', 'Ж', 'З', 'И', 'Ј', 'К', 'Л', 'М', 'Н', 'О', 'П', 'Р', 'С', 'Т', 'У', 'Ф', 'Х', 'Ц', 'Ч', 'Ш', 'Ђ', 'Љ', 'Њ', 'Ћ', 'Џ', 'а', 'б', 'в', 'г', 'д', 'е', 'ж', 'з', 'и', 'ј', 'к', 'л', 'м', 'н', 'о', 'п', 'р', 'с', 'т', 'у', 'ф', 'х', 'ц', 'ч', 'ш', 'ђ', 'љ', 'њ', 'ћ', 'џ' };
            char[] cp1250latinE = { 'Š', 'Ž', 'Đ', 'Ć', 'Č', 'š', 'ž', 'đ', 'ć', 'č' };
            char[] ostalo = { '@', '~' };
            byte code = 0;
            for (int i = 0; i < array.Length; i++)
            {
                // Only characters found in one of the three arrays reach the switch; the matching
                // case sets code before it is added.
                if (cirilicna.Contains(array[i]) || cp1250latinE.Contains(array[i]) || ostalo.Contains(array[i]))
                {
                    switch (array[i])
                    {
                        case 'Ђ': code = Convert.ToByte(128); break;
                        case 'Љ': code = Convert.ToByte(138); break;
                        case 'Њ': code = Convert.ToByte(140); break;
                        case 'Ћ': code = Convert.ToByte(142); break;
                        case 'Џ': code = Convert.ToByte(143); break;
                        case 'ђ': code = Convert.ToByte(144); break;
                        case 'љ': code = Convert.ToByte(154); break;
                        case 'њ': code = Convert.ToByte(156); break;
                        case 'ћ': code = Convert.ToByte(158); break;
                        case 'џ': code = Convert.ToByte(159); break;
                        case 'А': code = Convert.ToByte(192); break;
                        case 'Б': code = Convert.ToByte(193); break;
                        case 'В': code = Convert.ToByte(194); break;
                        case 'Г': code = Convert.ToByte(195); break;
                        case 'Д': code = Convert.ToByte(196); break;
                        case 'Е': code = Convert.ToByte(197); break;
                        case 'Ж': code = Convert.ToByte(198); break;
                        case 'З': code = Convert.ToByte(199); break;
                        case 'И': code = Convert.ToByte(200); break;
                        case 'Ј': code = Convert.ToByte(163); break;
                        case 'К': code = Convert.ToByte(202); break;
                        case 'Л': code = Convert.ToByte(203); break;
                        case 'М': code = Convert.ToByte(204); break;
                        case 'Н': code = Convert.ToByte(205); break;
                        case 'О': code = Convert.ToByte(206); break;
                        case 'П': code = Convert.ToByte(207); break;
                        case 'Р': code = Convert.ToByte(208); break;
                        case 'С': code = Convert.ToByte(209); break;
                        case 'Т': code = Convert.ToByte(210); break;
                        case 'У': code = Convert.ToByte(211); break;
                        case 'Ф': code = Convert.ToByte(212); break;
                        case 'Х': code = Convert.ToByte(213); break;
                        case 'Ц': code = Convert.ToByte(214); break;
                        case 'Ч': code = Convert.ToByte(215); break;
                        case 'Ш': code = Convert.ToByte(216); break;
                        case 'а': code = Convert.ToByte(224); break;
                        case 'б': code = Convert.ToByte(225); break;
                        case 'в': code = Convert.ToByte(226); break;
                        case 'г': code = Convert.ToByte(227); break;
                        case 'д': code = Convert.ToByte(228); break;
                        case 'е': code = Convert.ToByte(229); break;
                        case 'ж': code = Convert.ToByte(230); break;
                        case 'з': code = Convert.ToByte(231); break;
                        case 'и': code = Convert.ToByte(232); break;
                        case 'ј': code = Convert.ToByte(188); break;
                        case 'к': code = Convert.ToByte(234); break;
                        case 'л': code = Convert.ToByte(235); break;
                        case 'м': code = Convert.ToByte(236); break;
                        case 'н': code = Convert.ToByte(237); break;
                        case 'о': code = Convert.ToByte(238); break;
                        case 'п': code = Convert.ToByte(239); break;
                        case 'р': code = Convert.ToByte(240); break;
                        case 'с': code = Convert.ToByte(241); break;
                        case 'т': code = Convert.ToByte(242); break;
                        case 'у': code = Convert.ToByte(243); break;
                        case 'ф': code = Convert.ToByte(244); break;
                        case 'х': code = Convert.ToByte(245); break;
                        case 'ц': code = Convert.ToByte(246); break;
                        case 'ч': code = Convert.ToByte(247); break;
                        case 'ш': code = Convert.ToByte(248); break;
                        case 'Š': code = Convert.ToByte(222); break;
                        case 'Ž': code = Convert.ToByte(219); break;
                        case 'Đ': code = Convert.ToByte(218); break;
                        case 'Ć': code = Convert.ToByte(220); break;
                        case 'Č': code = Convert.ToByte(221); break;
                        case 'š': code = Convert.ToByte(254); break;
                        case 'ž': code = Convert.ToByte(251); break;
                        case 'đ': code = Convert.ToByte(250); break;
                        case 'ć': code = Convert.ToByte(252); break;
                        case 'č': code = Convert.ToByte(253); break;
                        case '@': code = Convert.ToByte(64); break;
                        case '~': code = Convert.ToByte(126); break;
                        default: break;
                    }
                    bytes.Add(code);
                }
                else
                {
                    // Encoding.ASCII puts '?' (63) in place of any character above 127, so
                    // characters outside the tables are not kept.
                    byte[] b = System.Text.Encoding.ASCII.GetBytes(new char[] { array[i] });
                    bytes.Add(b[0]);
                }
            }
            return bytes.ToArray();

        }
        /// <summary>
        /// Inverse of the GetBytes table: listed codes become the same characters again. Any other
        /// byte becomes the char with the same numeric value, so ASCII text and table characters
        /// round-trip.
        /// </summary>
        private string ByteArrayToStr(byte[] niz)
        {
            string rez = "";
            for (int i = 0; i < niz.Length; i++)
            {
                switch (niz[i])
                {
                    case 192: rez += 'А'; break;
                    case 193: rez += 'Б'; break;
                    case 194: rez += 'В'; break;
                    case 195: rez += 'Г'; break;
                    case 196: rez += 'Д'; break;
                    case 197: rez += 'Е'; break;
                    case 198: rez += 'Ж'; break;
                    case 199: rez += 'З'; break;
                    case 200: rez += 'И'; break;
                    case 163: rez += 'Ј'; break;
                    case 202: rez += 'К'; break;
                    case 203: rez += 'Л'; break;
                    case 204: rez += 'М'; break;
                    case 205: rez += 'Н'; break;
                    case 206: rez += 'О'; break;
                    case 207: rez += 'П'; break;
                    case 208: rez += 'Р'; break;
                    case 209: rez += 'С'; break;
                    case 210: rez += 'Т'; break;
                    case 211: rez += 'У'; break;
                    case 212: rez += 'Ф'; break;
                    case 213: rez += 'Х'; break;
                    case 214: rez += 'Ц'; break;
                    case 215: rez += 'Ч'; break;
                    case 216: rez += 'Ш'; break;
                    case 128: rez += 'Ђ'; break;
                    case 138: rez += 'Љ'; break;
                    case 140: rez += 'Њ'; break;
                    case 142: rez += 'Ћ'; break;
                    case 143: rez += 'Џ'; break;
                    case 224: rez += 'а'; break;
                    case 225: rez += 'б'; break;
                    case 226: rez += 'в'; break;
                    case 227: rez += 'г'; break;
                    case 228: rez += 'д'; break;
                    case 229: rez += 'е'; break;
                    case 230: rez += 'ж'; break;
                    case 231: rez += 'з'; break;
                    case 232: rez += 'и'; break;
                    case 188: rez += 'ј'; break;
                    case 234: rez += 'к'; break;
                    case 235: rez += 'л'; break;
                    case 236: rez += 'м'; break;
                    case 237: rez += 'н'; break;
                    case 238: rez += 'о'; break;
                    case 239: rez += 'п'; break;
                    case 240: rez += 'р'; break;
                    case 241: rez += 'с'; break;
                    case 242: rez += 'т'; break;
                    case 243: rez += 'у'; break;
                    case 244: rez += 'ф'; break;
                    case 245: rez += 'х'; break;
                    case 246: rez += 'ц'; break;
                    case 247: rez += 'ч'; break;
                    case 248: rez += 'ш'; break;
                    case 144: rez += 'ђ'; break;
                    case 154: rez += 'љ'; break;
                    case 156: rez += 'њ'; break;
                    case 158: rez += 'ћ'; break;
                    case 159: rez += 'џ'; break;
                    case 222: rez += 'Š'; break;
                    case 219: rez += 'Ž'; break;
                    case 218: rez += 'Đ'; break;
                    case 220: rez += 'Ć'; break;
                    case 221: rez += 'Č'; break;
                    case 254: rez += 'š'; break;
                    case 251: rez += 'ž'; break;
                    case 250: rez += 'đ'; break;
                    case 252: rez += 'ć'; break;
                    case 253: rez += 'č'; break;
                    case 64: rez += '@'; break;
                    case 126: rez += '~'; break;
                    default: rez += Convert.ToChar(niz[i]); break;
                }
            }
            return rez;
        }

        /// <summary>
        /// Packs one article into a 44-byte record: PLU in bytes 0–3, 32 bytes of text in 4–35,
        /// price in 36–39, 0 in 40, tax byte in 41, and 0xFF in 42 and 43. The record is then
        /// stored in data or appended to it.
        /// </summary>
        private void ArtikalToData(Artikal a)
        {
            byte[] pluB = new byte[4];
            byte[] opisB = new byte[32];
            byte[] cenaB = new byte[4];

            byte deviceId =Convert.ToByte(0xff);
            pluB = BitConverter.GetBytes(a.PLU);
            // Cuts or space-pads Opis to exactly 32 characters so GetBytes fills bytes 4–35
            // exactly; the padding branch appends spaces to a.Opis itself. A null Opis throws on
            // Length.
            if (a.Opis.Length == 32)
                opisB = GetBytes(a.Opis);
            else if (a.Opis.Length > 32)
                opisB = GetBytes(a.Opis.Substring(0, 32));
            else
            {
                int razlika = 32 - a.Opis.Length;
                for (int i = 0; i < razlika; i++)
                {
                    a.Opis += " ";
                }
                opisB = GetBytes(a.Opis);
            }
            // Price in hundredths: 12.5 becomes 1250, stored as four bytes in machine byte order.
            cenaB = BitConverter.GetBytes(Convert.ToInt32(a.Cena * 100));
            byte address = Convert.ToByte(0);
            int tax = a.PoreskaStopaId;
            byte[] taxArr = new byte[1];
            // Moves the tax id into the high nibble of byte 41: id 3 gives 0x30. Only the low byte
            // is kept, so 16 << 4 = 256 yields 0.
            taxArr = BitConverter.GetBytes(tax << 4);
            byte taxByte = taxArr[0];
            // The first record becomes data directly; later records are built separately and
            // concatenated after the existing bytes.
            if (data == null)
            {
                data = new byte[44];
                for (int i = 0; i < 4; i++) data[i] = pluB[i];
                for (int i = 4; i < 36; i++) data[i] = opisB[i - 4];
                for (int i = 36; i < 40; i++) data[i] = cenaB[i - 36];
                data[40] = address; data[41] = taxByte; data[42] = data[43] = deviceId;
            }
            else
            {
                byte[] data1 = new byte[44];
                for (int i = 0; i < 4; i++) data1[i] = pluB[i];
                for (int i = 4; i < 36; i++) data1[i] = opisB[i - 4];
                for (int i = 36; i < 40; i++) data1[i] = cenaB[i - 36];
                data1[40] = address; data1[41] = taxByte; data1[42] = data1[43] = deviceId;
                // Data grows by 44 bytes per call, for example 132 bytes after three articles,
                // with records in call order.
                byte[] combineddata = new byte[data.Length + data1.Length];

                System.Array.Copy(data, combineddata, data.Length);
                System.Array.Copy(data1, 0, combineddata, data.Length, data1.Length);
                data = new byte[combineddata.Length];
                System.Array.Copy(combineddata, data, combineddata.Length);
            }
        }
        /// <summary>
        /// Example: {0x02, 0x1F} gives "02 1F ", with a trailing space after every byte; the local
        /// data shadows the field.
        /// </summary>
        private string GetBytesToStr(byte[] arr)
        {
            string data = "";
            for (int i = 0; i < arr.Length; i++)
            {
                 data+= arr[i].ToString("X2") + " ";
            }
            return data;
        }
        /// <summary>
        /// The setter replaces the frame wholesale, and nothing recomputes the checksum for a
        /// replaced frame.
        /// </summary>
        public byte[] Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
