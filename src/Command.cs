/*
 * Builds byte frames for commands. Each constructor turns a command byte and optional text into a
 * message laid out as 0x01, a length byte, the shared sequence number Program.seq, the command
 * byte, the encoded text, 0x05, four check bytes and 0x03. GetBytes first turns the text into
 * single bytes, CountLen sets the length byte from them, and CountBcc sums the middle of the frame
 * into the check bytes. The checksum must use the same Program.seq that goes into the frame, so
 * each constructor advances the shared sequence only after the message is complete. Callers read
 * the finished frame through Message.
 */
namespace AlleTec.src {
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System;

    /// <summary>
    /// Each instance holds one finished frame; len, data and bcc are working values filled during
    /// construction and only reach the outside through message.
    /// </summary>
    internal class Command {
        /// <summary>
        /// Length byte for frames with text, set only by CountLen; the no-text constructor uses
        /// lenBezData instead and leaves this at 0.
        /// </summary>
        private byte len;
        private byte[] data;
        /// <summary>
        /// Four check bytes, each 0x30 plus one hex digit of the checksum, rebuilt by every
        /// CountBcc call.
        /// </summary>
        private byte[] bcc;
        private byte[] message;
        /// <summary>
        /// Fixed framing bytes: pre opens every frame, post follows the data and term closes it.
        /// </summary>
        private Byte pre = Convert.ToByte(1); // 0x01
        /// <summary>
        /// Length byte used when there is no text; it equals the 4 + 0 + 32 that CountLen would
        /// give for empty data.
        /// </summary>
        private Byte lenBezData = Convert.ToByte(36); // 0x24
        private Byte post = Convert.ToByte(5); // 0x05
        private Byte term = Convert.ToByte(3); // 0x03

        /// <summary>
        /// Builds the fixed 10-byte frame for a command with no text, using lenBezData as the
        /// length.
        /// </summary>
        public Command(byte cmd) {
            // count bcc
            CountBcc(cmd, null);

            // message
            message = new byte[10];
            message[0] = pre;
            message[1] = lenBezData;
            // Program.seq is read here and in CountBcc before IncSeq runs, so the frame and its
            // checksum carry the same value.
            message[2] = Program.seq;
            message[3] = cmd;
            message[4] = post;
            // Check bytes follow post; the sum they come from leaves out pre and term.
            message[5] = bcc[0];
            message[6] = bcc[1];
            message[7] = bcc[2];
            message[8] = bcc[3];
            message[9] = term;

            // Advancing the sequence last keeps this frame's seq and checksum in step, and gives
            // the next Command the next number.
            IncSeq();
        }

        /// <summary>
        /// Builds a frame of 10 + n bytes for n encoded text bytes; CountLen must run before
        /// CountBcc because the checksum adds len.
        /// </summary>
        public Command(byte cmd, string text) {
            // convert to bytes
            data = GetBytes(text);

            // count len of data
            CountLen(data);

            // count bcc
            CountBcc(cmd, data);

            // napravi poruku
            message = new byte[10 + data.Length];
            //magic number na početku se uvek šalje
            message[0] = pre;
            // Example: text "AB" gives data 0x41, 0x42, so len is 4 + 2 + 32 = 38 and the frame is
            // 12 bytes.
            message[1] = len;
            message[2] = Program.seq;
            message[3] = cmd;
            // Copies the encoded text into slots 4 to 3 + n, right after the command byte.
            for (int i = 4; i < data.Length + 4; i++) {
                message[i] = data[i - 4];
            }
            // Every slot after the text is shifted by data.Length; with empty text this lays out
            // the same 10 slots as the no-text frame, and CountLen gives the same 36.
            message[4 + data.Length] = post;
            message[5 + data.Length] = bcc[0];
            message[6 + data.Length] = bcc[1];
            message[7 + data.Length] = bcc[2];
            message[8 + data.Length] = bcc[3];
            //0x3 kraj poruke
            message[9 + data.Length] = term;

            IncSeq();
        }

        /// <summary>
        /// Same frame as the one-text constructor, but the text is textPre, then Program.nextPLU,
        /// then textPost joined together.
        /// </summary>
        public Command(byte cmd, string textPre, string textPost) {
            // napravi low-level string
            string text = "";
            // String concatenation turns Program.nextPLU into text, and a null textPre or textPost
            // adds nothing.
            text = textPre + Program.nextPLU + textPost;

            // convert to bytes
            data = GetBytes(text);

            // count len of data
            CountLen(data);

            // count bcc
            CountBcc(cmd, data);

            // napravi poruku
            message = new byte[10 + data.Length];
            //magic number na početku se uvek šalje
            message[0] = pre;
            message[1] = len;
            message[2] = Program.seq;
            message[3] = cmd;
            for (int i = 4; i < data.Length + 4; i++) {
                message[i] = data[i - 4];
            }
            message[4 + data.Length] = post;
            message[5 + data.Length] = bcc[0];
            message[6 + data.Length] = bcc[1];
            message[7 + data.Length] = bcc[2];
            message[8 + data.Length] = bcc[3];
            //0x3 kraj poruke
            message[9 + data.Length] = term;

            IncSeq();
        }

        /// <summary>
        /// Only 127 wraps, back to 34; any other value just counts up by one.
        /// </summary>
        private void IncSeq() {
            // spil seq loop 34-127
            if (Program.seq == 127)
                Program.seq = 34;
            else
                Program.seq++;
        }

        ////// računanje len ////////////
        private void CountLen(byte[] data) {
            // With null data len is left unchanged; the text constructors always pass GetBytes
            // output, which is never null.
            if (data != null) {
                // 4 je broj bytes-a za BCC. 32 je const dužina koju šalje program
                int lenght = 4 + data.Length + 32;
                // Convert.ToByte throws OverflowException above 255, so text encoding to more than
                // 219 bytes makes the constructor fail.
                len = Convert.ToByte(lenght);
            }
        }

        /// <summary>
        /// Sums the length byte, seq, cmd, every data byte and post, writes the sum as four hex
        /// digits, and turns each digit into one byte 0x30 plus its value.
        /// </summary>
        private void CountBcc(byte cmd, byte[] data) {
            string bcc1 = "";
            string bcc2 = "";
            string bcc3 = "";
            string bcc4 = "";

            //ako je data null onda posalji samo cmd
            if (data == null) {
                //pretvori u string i od stringa u chars za bytes i u temp
                int suma = lenBezData + Program.seq + cmd + post;
                // Example: lenBezData 36, seq 34, cmd 0x2A (42) and post 5 sum to 117 = 0x0075,
                // giving "0075" and check bytes 0x30, 0x30, 0x37, 0x35.
                string temp = suma.ToString("X4").ToUpper();

                char[] temp1 = temp.ToCharArray();
                // Prefixing "0x3" makes a digit such as 'B' into "0x3B"; Convert.ToByte with base
                // 16 accepts the 0x prefix, so digits map to 0x30 through 0x3F.
                bcc1 = "0x3" + temp1[0];
                bcc2 = "0x3" + temp1[1];
                bcc3 = "0x3" + temp1[2];
                bcc4 = "0x3" + temp1[3];
            } else {
                // saberi sve bytes za bcc
                int sum2 = 0;
                // Data bytes are added as unsigned values 0 to 255.
                for (int i = 0; i < data.Length; i++) {
                    sum2 += data[i];
                }
                // Example: len 38, seq 40, cmd 0x31 (49), data "AB" (65 + 66) and post 5 sum to
                // 263 = 0x0107, giving check bytes 0x30, 0x31, 0x30, 0x37.
                int suma = this.len + Program.seq + cmd + sum2 + post;
                // X4 pads to at least four digits, so small sums start with '0' digits that become
                // 0x30 bytes.
                string temp = suma.ToString("X4").ToUpper(); // konvertuj int u hex string (upperCase)

                //pretvor u char array
                char[] temp1 = temp.ToCharArray();

                //pretvor u bcc string
                bcc1 = "0x3" + temp1[0];
                bcc2 = "0x3" + temp1[1];
                bcc3 = "0x3" + temp1[2];
                bcc4 = "0x3" + temp1[3];
            }
            // Allocated fresh on each call, replacing any earlier check bytes.
            bcc = new Byte[4];
            // konvertuj u byte
            bcc[0] = Convert.ToByte(bcc1, 16);
            bcc[1] = Convert.ToByte(bcc2, 16);
            bcc[2] = Convert.ToByte(bcc3, 16);
            bcc[3] = Convert.ToByte(bcc4, 16);
        }

        /// <summary>
        /// Turns text into exactly one byte per character: the listed Latin letters with
        /// diacritics, Cyrillic letters, '@' and '~' take the fixed values in the switch, and
        /// everything else goes through ASCII encoding.
        /// </summary>
        byte[] GetBytes(string array) {
            List<byte> result = new List<byte>();
            // These lookup arrays only decide which characters take the switch path; each of their
            // characters has its own case below.
            char[] czirilicaVeliko = new char[] {
                'А','Б', 'В', 'Г', 'Д', 'Е', 'Ж', 'З', 'И', 'Ј', 'К', 'Л', 'М', 'Н', 'О', 'П', 'Р', 'С', 'Т', 'У', 'Ф', 'Х', 'Ц', 'Ч', 'Ш', 'Ђ', 'Љ', 'Њ', 'Ћ', 'Џ', // cirilicna verzija

            };
            char[] latinicaSrpska = new char[] {
                'Š', 'Ž', 'Đ', 'Ć', 'Č', 'š', 'ž', 'đ', 'ć', 'č'
            };
            char[] czirilicaMalo = new char[] {
                'а','б', 'в', 'г', 'д', 'е', 'ж', 'з', 'и', 'ј', 'к', 'л', 'м', 'н', 'о', 'п', 'р', 'с', 'т', 'у', 'ф', 'х', 'ц', 'ч', 'ш', 'ђ', 'љ', 'њ', 'ћ', 'џ'
            };
            // Both map to their ASCII values, the same bytes the ASCII path would give.
            char[] specChars = new char[] { '@', '~' };
            // Holds the mapped byte for the current character; every listed character has a case,
            // so it is overwritten before each Add.
            byte specCharByte = 0;

            // za svako slovo
            for (int i = 0; i < array.Length; i++) {
                // ako je slovo naše, onda vrati broj koji je ekvivalent
                if (czirilicaVeliko.Contains(array[i]) || latinicaSrpska.Contains(array[i]) || czirilicaMalo.Contains(array[i]) || specChars.Contains(array[i])) {
                    // Each character matches exactly one case, so case order does not matter.
                    switch (array[i]) {
                    case 'Š':
                        specCharByte = 0xDE;
                        break;
                    case 'Ž':
                        specCharByte = 0xDB;
                        break;
                    case 'Đ':
                        specCharByte = 0xDA;
                        break;
                    case 'Ć':
                        specCharByte = 0xDC;
                        break;
                    case 'Č':
                        specCharByte = 0xDD;
                        break;

                    case 'š':
                        specCharByte = 0xFE;
                        break;
                    case 'ž':
                        specCharByte = 0xFB;
                        break;
                    case 'đ':
                        specCharByte = 0xFA;
                        break;
                    case 'ć':
                        specCharByte = 0xFC;
                        break;
                    case 'č':
                        specCharByte = 0xFD;
                        break;

                    case '@':
                        specCharByte = 0x40;
                        break;
                    case '~':
                        specCharByte = 0x7E;
                        break;

                    case 'А':
                        specCharByte = 0xC0;
                        break;
                    case 'Б':
                        specCharByte = 0xC1;
                        break;
                    case 'В':
                        specCharByte = 0xC2;
                        break;
                    case 'Г':
                        specCharByte = 0xC3;
                        break;
                    case 'Д':
                        specCharByte = 0xC4;
                        break;
                    case 'Е':
                        specCharByte = 0xC5;
                        break;
                    case 'Ж':
                        specCharByte = 0xC6;
                        break;
                    case 'З':
                        specCharByte = 0xC7;
                        break;
                    case 'И':
                        specCharByte = 0xC8;
                        break;
                    case 'Ј':
                        specCharByte = 0xA3;
                        break;
                    case 'К':
                        specCharByte = 0xCA;
                        break;
                    case 'Л':
                        specCharByte = 0xCB;
                        break;
                    case 'М':
                        specCharByte = 0xCC;
                        break;
                    case 'Н':
                        specCharByte = 0xCD;
                        break;
                    case 'О':
                        specCharByte = 0xCE;
                        break;
                    case 'П':
                        specCharByte = 0xCF;
                        break;
                    case 'Р':
                        specCharByte = 0xD0;
                        break;
                    case 'С':
                        specCharByte = 0xD1;
                        break;
                    case 'Т':
                        specCharByte = 0xD2;
                        break;
                    case 'У':
                        specCharByte = 0xD3;
                        break;
                    case 'Ф':
                        specCharByte = 0xD4;
                        break;
                    case 'Х':
                        specCharByte = 0xD5;
                        break;
                    case 'Ц':
                        specCharByte = 0xD6;
                        break;
                    case 'Ч':
                        specCharByte = 0xD7;
                        break;
                    case 'Ш':
                        specCharByte = 0xD8;
                        break;
                    case 'Ђ':
                        specCharByte = 0x80;
                        break;
                    case 'Љ':
                        specCharByte = 0x8A;
                        break;
                    case 'Њ':
                        specCharByte = 0x8C;
                        break;
                    case 'Ћ':
                        specCharByte = 0x8E;
                        break;
                    case 'Џ':
                        specCharByte = 0x8F;
                        break;

                    case 'а':
                        specCharByte = 0xE0;
                        break;
                    case 'б':
                        specCharByte = 0xE1;
                        break;
                    case 'в':
                        specCharByte = 0xE2;
                        break;
                    case 'г':
                        specCharByte = 0xE3;
                        break;
                    case 'д':
                        specCharByte = 0xE4;
                        break;
                    case 'е':
                        specCharByte = 0xE5;
                        break;
                    case 'ж':
                        specCharByte = 0xE6;
                        break;
                    case 'з':
                        specCharByte = 0xE7;
                        break;
                    case 'и':
                        specCharByte = 0xE8;
                        break;
                    case 'ј':
                        specCharByte = 0xBC;
                        break;
                    case 'к':
                        specCharByte = 0xEA;
                        break;
                    case 'л':
                        specCharByte = 0xEB;
                        break;
                    case 'м':
                        specCharByte = 0xEC;
                        break;
                    case 'н':
                        specCharByte = 0xED;
                        break;
                    case 'о':
                        specCharByte = 0xEE;
                        break;
                    case 'п':
                        specCharByte = 0xEF;
                        break;
                    case 'р':
                        specCharByte = 0xF0;
                        break;
                    case 'с':
                        specCharByte = 0xF1;
                        break;
                    case 'т':
                        specCharByte = 0xF2;
                        break;
                    case 'у':
                        specCharByte = 0xF3;
                        break;
                    case 'ф':
                        specCharByte = 0xF4;
                        break;
                    case 'х':
                        specCharByte = 0xF5;
                        break;
                    case 'ц':
                        specCharByte = 0xF6;
                        break;
                    case 'ч':
                        specCharByte = 0xF7;
                        break;
                    case 'ш':
                        specCharByte = 0xF8;
                        break;
                    case 'ђ':
                        specCharByte = 0x90;
                        break;
                    case 'љ':
                        specCharByte = 0x9A;
                        break;
                    case 'њ':
                        specCharByte = 0x9C;
                        break;
                    case 'ћ':
                        specCharByte = 0x9E;
                        break;
                    case 'џ':
                        specCharByte = 0x9F;
                        break;
                    }
                    // One byte is added per character on this path.
                    result.Add(specCharByte);
                } else {
                    // Encoding.ASCII turns any character above 127 that is not in the lists into
                    // '?' (0x3F), so unknown letters neither throw nor drop out.
                    byte[] ascii = Encoding.ASCII.GetBytes(new[] { array[i] });
                    result.Add(ascii[0]);
                }
            }

            // The array length equals the string length, so the frame grows by one byte per text
            // character.
            return result.ToArray();
        }

        /// <summary>
        /// Exposes the finished frame; the setter replaces it whole without recomputing the length
        /// or check bytes.
        /// </summary>
        public byte[] Message {
            get {
                return message;
            }

            set {
                message = value;
            }
        }

    }
}
