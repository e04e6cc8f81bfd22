/*
 * Checks the printer frames against expected bytes, plus CommandBazni, Crypto.MD5ToHex and
 * CheckMask.Check, with no printer needed. Komanda reads the static Program.seq and
 * Program.nextPLU when ToCommand runs, so each test sets them first. The "stampac" collection
 * keeps these tests apart from others that move the same statics.
 */
using System;
using System.Linq;
using AlleTec;
using AlleTec.src;
using Xunit;

namespace AlleTec.Tests
{
    /// <summary>
    /// The calls that work as written: frames against the printer manual's, CommandBazni, Crypto, CheckMask.
    /// </summary>
    [Collection("stampac")]
    public class BibliotekaTests
    {
        /// <summary>
        /// Sets the sequence byte the frame will carry; ToCommand then advances Program.seq.
        /// </summary>
        private static byte[] Okvir(byte seq, Komanda komanda)
        {
            Program.seq = seq;
            return komanda.ToCommand().Message;
        }

        /// <summary>
        /// Hex, then the text as one byte per char, then optional hex: ("01 27 24 35", "100", "05
        /// 30 31 31 36 03") gives 01 27 24 35 31 30 30 05 30 31 31 36 03.
        /// </summary>
        private static byte[] Bajtovi(string hex, string tekst = "", string ostatak = "")
        {
            return hex.Split(' ').Select(h => Convert.ToByte(h, 16)).Concat(tekst.Select(c => (byte)c)).Concat(ostatak.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16))).ToArray();
        }

        [Fact]
        public void KomandaGradiOkvireIzPrirucnika()
        {
            // The second byte is 0x20 + 4 + data length: 0x2C for the 8 chars of "1;0000,1", and
            // 0x24 below for a frame with no data.
            Assert.Equal(Bajtovi("01 2C 22 30", "1;0000,1", "05 30 32 30 3C 03"), Okvir(0x22, new Komanda("0x30", "1;0000,1")));
            Assert.Equal(Bajtovi("01 2B 23 34", "S1*1#50", "05 30 31 3E 3E 03"), Okvir(0x23, new Komanda("0x34", "S1*1#50")));
            Assert.Equal(Bajtovi("01 27 24 35", "100", "05 30 31 31 36 03"), Okvir(0x24, new Komanda("0x35", "100")));
            Assert.Equal(Bajtovi("01 24 25 38 05 30 30 38 36 03"), Okvir(0x25, new Komanda("0x38")));
            Assert.Equal(0x26, Program.seq);
        }

        [Fact]
        public void KomandaUzimaPLUISekvencuKadSeSalje()
        {
            Komanda komanda = new Komanda("0x6B", "PЂ", ",89.99,Mleko");
            // Set after construction: the PLU placed before ",89.99,Mleko" is the one current when
            // the frame is built.
            Program.nextPLU = 12;
            byte[] okvir = Okvir(127, komanda);
            Assert.Equal(new byte[] { 0x01, 0x20 + 4 + 16, 127, 0x6B, (byte)'P', 0x80 }, okvir.Take(6));
            Assert.Equal("12,89.99,Mleko", new string(okvir.Skip(6).Take(14).Select(b => (char)b).ToArray()));
            // The sequence wraps from 127 to 34.
            Assert.Equal(34, Program.seq);
        }

        [Fact]
        public void CommandBazniOkvir()
        {
            Assert.Equal(new byte[] { 0x02, 0x01, 0x30, 0x00, 0x31 }, new CommandBazni(0x30).Message);
        }

        [Fact]
        public void CryptoMD5ToHex()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Crypto.MD5ToHex("abc"));
        }

        [Fact]
        public void CheckMaskTraziSveBitove()
        {
            // True only when every mask bit is set: 0xB (1011) has both bits of 0x3, 0x9 (1001)
            // lacks bit 1, and mask 0 passes.
            Assert.True(CheckMask.Check(0xB, 0x3));
            Assert.False(CheckMask.Check(0x9, 0x3));
            Assert.True(CheckMask.Check(0, 0));
        }
    }
}
