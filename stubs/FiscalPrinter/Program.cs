// Stand-in for the fiscal printer: a device, not rebuilt. It answers the frames of
// shared/PROTOCOL.md on the device end of a serial line, keeps in memory what a printer keeps,
// and writes to standard output, line by line, what a printer would print.
// Usage: FiscalPrinter.exe PORT [ARTICLE_CAPACITY]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace FiscalPrinter
{
    class Artikal
    {
        public string Naziv;
        public decimal Cena;
        public int Grupa;
    }

    class Program
    {
        const string Oznake = "АГДЂЕЖИЈК";
        static readonly Encoding Cp1251 = Encoding.GetEncoding(1251);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        SerialPort port;
        TimeSpan pomakSata = TimeSpan.Zero;
        string definisane = "111110000";
        decimal[] stope = { 0, 0, 20, 20, 10, 0, 0, 0, 0 };
        int kapacitet;
        int duzinaNaziva = 32;
        Dictionary<int, Artikal> artikli = new Dictionary<int, Artikal>();
        Dictionary<string, string> operateri = new Dictionary<string, string>();
        string[] reklama = { "", "", "", "" };
        bool fiskalni, nefiskalni;
        decimal ukupnoRacun, placeno;
        int isecaka, fiskalnih, zatvaranja;
        decimal[] dnevnoPoGrupama = new decimal[9];
        decimal gotovina, kartica, cek;
        string poslednjiUpisFM;
        byte[] status;
        int poslednjiSeq = -1;
        byte[] poslednjiOdgovor;

        static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Program p = new Program();
            p.kapacitet = args.Length > 1 ? int.Parse(args[1]) : 100;
            p.poslednjiUpisFM = "0," + string.Join(",", Enumerable.Repeat("0.00", 9)) + "," + DateTime.Now.ToString("ddMMyy");
            p.port = new SerialPort(args[0], 115200, Parity.None, 8, StopBits.One);
            p.port.ReadTimeout = SerialPort.InfiniteTimeout;
            p.port.Open();
            Stampaj("STAND-IN STAMPAC SPREMAN NA " + args[0]);
            while (true)
                p.PrimiOkvir();
        }

        static void Stampaj(string red)
        {
            Console.WriteLine(red);
            Console.Out.Flush();
        }

        static string Iznos(decimal d)
        {
            return d.ToString("0.00", Inv);
        }

        void PrimiOkvir()
        {
            if (port.ReadByte() != 0x01)
                return;
            List<byte> okvir = new List<byte> { 0x01 };
            okvir.Add((byte)port.ReadByte());
            int ukupno = okvir[1] - 0x1A; // 01 LEN SEQ CMD data 05 BCC 03, LEN = 0x24 + data
            while (okvir.Count < ukupno && okvir.Count < 300)
                okvir.Add((byte)port.ReadByte());
            if (ukupno < 10 || okvir[ukupno - 1] != 0x03 || okvir[ukupno - 6] != 0x05 || !Bcc(okvir, 1, ukupno - 5).SequenceEqual(okvir.Skip(ukupno - 5).Take(4)))
            {
                port.Write(new byte[] { 0x15 }, 0, 1);
                return;
            }
            if (okvir[2] == poslednjiSeq)
            {
                port.Write(poslednjiOdgovor, 0, poslednjiOdgovor.Length);
                return;
            }
            string podaci = Tekst(okvir.Skip(4).Take(ukupno - 10).ToArray());
            status = new byte[] { 0x80, 0x80, 0x80, 0x85, 0x80, 0xBA };
            string odgovor;
            try
            {
                odgovor = Izvrsi(okvir[3], podaci);
            }
            catch (Exception)
            {
                odgovor = Greska(0, 0); // the data did not parse: syntax error
            }
            if (nefiskalni) status[2] |= 0x20;
            if (fiskalni) status[2] |= 0x08;

            List<byte> izlaz = new List<byte> { 0x01, (byte)(0x2B + Cp1251.GetByteCount(odgovor)), okvir[2], okvir[3] };
            izlaz.AddRange(Cp1251.GetBytes(odgovor));
            izlaz.Add(0x04);
            izlaz.AddRange(status);
            izlaz.Add(0x05);
            izlaz.AddRange(Bcc(izlaz, 1, izlaz.Count));
            izlaz.Add(0x03);
            poslednjiSeq = okvir[2];
            poslednjiOdgovor = izlaz.ToArray();
            port.Write(poslednjiOdgovor, 0, poslednjiOdgovor.Length);
        }

        /// <summary>
        /// The sum of the bytes from 'od' up to 'do' (not included), as four hex digits, each 0x30 + digit.
        /// </summary>
        static byte[] Bcc(List<byte> bajtovi, int od, int @do)
        {
            int suma = 0;
            for (int i = od; i < @do; i++)
                suma += bajtovi[i];
            return suma.ToString("X4").Select(c => (byte)(0x30 + Convert.ToInt32(c.ToString(), 16))).ToArray();
        }

        /// <summary>
        /// The printer's character codes: code page 1251, with the Latin Š Ž Đ Ć Č in place of Ю Ы Ъ Ь Э.
        /// </summary>
        static string Tekst(byte[] bajtovi)
        {
            StringBuilder sb = new StringBuilder(Cp1251.GetString(bajtovi));
            string ruska = "ЮЫЪЬЭюыъьэ", latinica = "ŠŽĐĆČšžđćč";
            for (int i = 0; i < ruska.Length; i++)
                sb.Replace(ruska[i], latinica[i]);
            return sb.ToString();
        }

        /// <summary>
        /// Sets the general error bit and the bit that names the error; the answer has no data.
        /// </summary>
        string Greska(int bajt, int bit)
        {
            status[0] |= 0x20;
            status[bajt] |= (byte)(1 << bit);
            return "";
        }

        string Sume()
        {
            return string.Join(",", dnevnoPoGrupama.Select(Iznos));
        }

        string Izvrsi(byte kod, string podaci)
        {
            bool otvoren = fiskalni || nefiskalni;
            switch (kod)
            {
                case 0x23:
                case 0x2F:
                    if (podaci.Length > 20)
                        return Greska(1, 0);
                    Stampaj("DISPLEJ " + (kod == 0x2F ? "GORNJI" : "DONJI") + ": " + podaci);
                    return "";
                case 0x26:
                    if (otvoren)
                        return Greska(1, 1);
                    nefiskalni = true;
                    isecaka++;
                    Stampaj("=== NEFISKALNI ISECAK ===");
                    return isecaka + ",0";
                case 0x27:
                    if (!nefiskalni)
                        return Greska(1, 1);
                    nefiskalni = false;
                    Stampaj("=== KRAJ NEFISKALNOG ISECKA ===");
                    return isecaka.ToString();
                case 0x2A:
                    if (!nefiskalni)
                        return Greska(1, 1);
                    if (podaci.Length > duzinaNaziva)
                        return Greska(1, 0);
                    Stampaj("  " + podaci);
                    return "";
                case 0x2B:
                    int red = podaci[0] - '6';
                    if (red < 0 || red > 3)
                        return Greska(0, 0);
                    reklama[red] = podaci.Substring(1);
                    return "";
                case 0x30:
                    if (otvoren)
                        return Greska(1, 1);
                    string operater = podaci.Split(';')[0];
                    int.Parse(operater);
                    fiskalni = true;
                    ukupnoRacun = placeno = 0;
                    isecaka++;
                    fiskalnih++;
                    Stampaj("=== FISKALNI ISECAK ===");
                    Stampaj("KASIR: " + (operateri.ContainsKey(operater) ? operateri[operater] : operater));
                    return isecaka + "," + fiskalnih;
                case 0x34:
                    if (!fiskalni || placeno > 0)
                        return Greska(1, 1);
                    string[] prodaja = podaci.Substring(1).TrimStart('+').Split('*');
                    int plu = int.Parse(prodaja[0]);
                    decimal kolicina = prodaja.Length > 1 ? decimal.Parse(prodaja[1], Inv) : 1;
                    if (podaci[0] != 'S')
                        return Greska(0, 0);
                    if (!artikli.ContainsKey(plu))
                        return Greska(1, 1);
                    Artikal a = artikli[plu];
                    decimal vrednost = Math.Round(a.Cena * kolicina, 2);
                    ukupnoRacun += vrednost;
                    dnevnoPoGrupama[a.Grupa] += vrednost;
                    Stampaj(a.Naziv + "  " + kolicina.ToString(Inv) + " x " + Iznos(a.Cena) + " = " + Iznos(vrednost) + " " + Oznake[a.Grupa]);
                    return "";
                case 0x35:
                    if (!fiskalni)
                        return Greska(1, 1);
                    char nacin = podaci.Length > 0 ? podaci[0] : 'P';
                    if ("PDC".IndexOf(nacin) < 0)
                    {
                        Greska(0, 0);
                        return "F";
                    }
                    decimal iznos = podaci.Length > 1 ? decimal.Parse(podaci.Substring(1), Inv) : Math.Max(ukupnoRacun - placeno, 0);
                    placeno += iznos;
                    if (nacin == 'P') gotovina += iznos;
                    if (nacin == 'D') kartica += iznos;
                    if (nacin == 'C') cek += iznos;
                    Stampaj((nacin == 'P' ? "GOTOVINA " : nacin == 'D' ? "KARTICA " : "CEK ") + Iznos(iznos));
                    return placeno < ukupnoRacun ? "D" + Iznos(ukupnoRacun - placeno) : "R" + Iznos(placeno - ukupnoRacun);
                case 0x38:
                    if (!fiskalni || placeno < ukupnoRacun)
                        return Greska(1, 1);
                    Stampaj("UKUPNO " + Iznos(ukupnoRacun));
                    if (placeno > ukupnoRacun)
                        Stampaj("KUSUR " + Iznos(placeno - ukupnoRacun));
                    foreach (string r in reklama.Where(r => r.Trim() != ""))
                        Stampaj(r);
                    Stampaj("=== KRAJ FISKALNOG ISECKA ===");
                    fiskalni = false;
                    return isecaka + "," + fiskalnih + "," + Iznos(ukupnoRacun);
                case 0x3D:
                    pomakSata = DateTime.ParseExact(podaci, "dd-MM-yy HH:mm:ss", Inv) - DateTime.Now;
                    Stampaj("SAT: " + podaci);
                    return "";
                case 0x40:
                    return poslednjiUpisFM;
                case 0x41:
                    return Iznos(dnevnoPoGrupama.Sum()) + "," + Sume();
                case 0x45:
                    if (otvoren)
                        return Greska(1, 1);
                    bool dnevni = podaci.StartsWith("0");
                    if (!dnevni && podaci != "2")
                        return Greska(0, 0);
                    Thread.Sleep(60);
                    port.Write(new byte[] { 0x16 }, 0, 1); // still printing
                    Stampaj(dnevni ? "=== DNEVNI IZVESTAJ ===" : "=== PRESEK STANJA ===");
                    for (int i = 0; i < 9; i++)
                        Stampaj(Oznake[i] + " " + Iznos(dnevnoPoGrupama[i]));
                    Stampaj("UKUPNO " + Iznos(dnevnoPoGrupama.Sum()));
                    string izvestaj = Iznos(dnevnoPoGrupama.Sum()) + "," + Sume();
                    if (dnevni)
                    {
                        zatvaranja++;
                        poslednjiUpisFM = zatvaranja + "," + Sume() + "," + (DateTime.Now + pomakSata).ToString("ddMMyy");
                        dnevnoPoGrupama = new decimal[9];
                        gotovina = kartica = cek = 0;
                    }
                    return zatvaranja + "," + izvestaj;
                case 0x4F:
                    string[] datumi = podaci.Split(',');
                    if (datumi.Length != 2 || datumi.Any(d => d.Length != 6 || !d.All(char.IsDigit)))
                        return Greska(0, 0);
                    Stampaj("=== PERIODICNI IZVESTAJ " + datumi[0] + " - " + datumi[1] + " ===");
                    return "";
                case 0x50:
                    Stampaj("BEEP");
                    return "";
                case 0x53:
                    return "2," + definisane + "," + string.Join(",", stope.Select(s => s.ToString(Inv)));
                // This stub always answers 0x5A and 0x63 with fixed strings, whereas a real
                // printer reports the version, identification and tax number stored in it.
                case 0x5A:
                    return "1.00 01Jan26 1200,ABCD,00000000,0,АЈ074030,00112233";
                case 0x63:
                    return "101234567";
                case 0x66:
                    string[] op = podaci.Split(new char[] { ',' }, 3);
                    operateri[op[0]] = op[2];
                    return "";
                case 0x6A:
                    Stampaj("FIOKA OTVORENA " + podaci + " ms");
                    return "";
                case 0x6B:
                    return Artikli(podaci);
                case 0x6E:
                    return Iznos(gotovina) + "," + Iznos(kartica) + "," + Iznos(cek) + "," + zatvaranja + "," + isecaka;
                case 0x6F:
                    Stampaj("=== ARTIKLI ===");
                    foreach (KeyValuePair<int, Artikal> p in artikli.OrderBy(p => p.Key))
                        Stampaj(p.Key + " " + p.Value.Naziv + " " + Iznos(p.Value.Cena) + " " + Oznake[p.Value.Grupa]);
                    return "";
                case 0x71:
                    return isecaka.ToString();
                case 0x77:
                    return "";
                default:
                    return Greska(0, 1);
            }
        }

        string Artikli(string podaci)
        {
            switch (podaci[0])
            {
                case 'I':
                    return "P," + duzinaNaziva + "," + kapacitet + "," + artikli.Count;
                case 'X':
                    int slobodan = Enumerable.Range(1, kapacitet).FirstOrDefault(p => !artikli.ContainsKey(p));
                    return slobodan == 0 ? "F" : "P," + slobodan;
                case 'D':
                    if (fiskalni)
                        return Greska(1, 1);
                    artikli.Clear();
                    Stampaj("ARTIKLI OBRISANI");
                    return "P";
                case 'P':
                    string[] delovi = podaci.Substring(2).Split(new char[] { ',' }, 3);
                    int grupa = Oznake.IndexOf(podaci[1]);
                    int plu = int.Parse(delovi[0]);
                    if (grupa < 0 || definisane[grupa] != '1' || plu < 1 || plu > kapacitet || delovi[2].Length > duzinaNaziva)
                    {
                        Greska(1, 1);
                        return "F";
                    }
                    artikli[plu] = new Artikal { Naziv = delovi[2], Cena = decimal.Parse(delovi[1], Inv), Grupa = grupa };
                    Stampaj("ARTIKAL " + plu + " PROGRAMIRAN: " + delovi[2]);
                    return "P";
                default:
                    return Greska(0, 0);
            }
        }
    }
}
