/*
 * Runs each job of the program end to end against the printer process started by the Stampac
 * fixture. A command, text or sale file is dropped into the input folder. Each test then checks
 * the .ok or .err reply, the reply text and what the printer logged, which Obradi returns as r[0],
 * r[1] and r[2], and then the Program statics the job changed. All tests share one fixture, one
 * connection and the static Program state. A test that changes capacity, Started or stored
 * articles puts them back, and tests that need fresh values clear them first.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlleTec;
using AlleTec.src;
using Xunit;

namespace AlleTec.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md, each through the program's own code against the stand-in.
    /// </summary>
    [Collection("stampac")]
    public class PoslovTests
    {
        private readonly Stampac s;

        /// <summary>
        /// xUnit passes the one Stampac of the "stampac" collection to this class, so its folder
        /// and printer outlive each test.
        /// </summary>
        public PoslovTests(Stampac stampac)
        {
            s = stampac;
        }

        [Fact]
        public void PokretanjeProgramaPovezujeStampacIPisePrijavu()
        {
            // The program itself, as README starts it, with its settings saved as running.
            string dir = s.Dir + "-e2e", exe = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            Directory.CreateDirectory(dir + "/in");
            Directory.CreateDirectory(dir + "/out");
            // A second printer process in its own folder, so the started program does not share a
            // line with the fixture's connection; Stampac.Dispose also kills the pids listed under
            // this folder.
            Stampac.Pokreni(dir, 100);
            // The program gets a copy of the fixture's database, with its saved settings, as
            // AlleTec.db next to the executable; the UPDATE then points COM, In and Out at the new
            // folder.
            File.Copy(s.Dir + "/test.db", exe + "AlleTec.db", true);
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + exe + "AlleTec.db"))
            {
                c.Open();
                // In and Out are quoted because IN is an SQL keyword; || is SQLite string
                // concatenation, so In becomes dir + "/in".
                SQLiteCommand cmd = new SQLiteCommand("UPDATE Podesavanja SET COM = @com, \"In\" = @dir || '/in', \"Out\" = @dir || '/out'", c);
                cmd.Parameters.AddWithValue("@com", dir + "/com");
                cmd.Parameters.AddWithValue("@dir", dir);
                cmd.ExecuteNonQuery();
            }
            Directory.CreateDirectory(exe + "logs");
            // Old logs are removed so that Single() below finds only the log this run writes.
            Array.ForEach(Directory.GetFiles(exe + "logs"), File.Delete);
            ProcessStartInfo psi = new ProcessStartInfo("mono", exe + "AlleTecDriver.exe") { UseShellExecute = false };
            // MONO_IOMAP=all lets Mono resolve paths whose case or separators do not match.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process program = Process.Start(psi);
            try
            {
                File.WriteAllText(dir + "/in/CMD1.txt", "BEEP");
                // Cekaj needs a reference result, so "" means done and null means not yet; it
                // throws after 300 tries 100 ms apart.
                Stampac.Cekaj(() => File.Exists(dir + "/out/CMD1.ok") ? "" : null);
                string log = File.ReadAllText(Directory.GetFiles(exe + "logs").Single());
                Assert.Contains("Stampac povezan: True", log);
                Assert.Contains("Files start.", log);
                Assert.Contains("BEEP", Stampac.Cekaj(() => File.ReadAllText(dir + "/printer.log").Contains("BEEP") ? "BEEP" : null));
            }
            finally
            {
                // Killed in finally so that a failed assertion does not leave the program running.
                program.Kill();
            }
        }

        [Fact]
        public void ProzorPrikazujeSacuvanaPodesavanjaIPodatkeStampaca()
        {
            Form1 prozor = new Form1();
            prozor.Show();
            // The form lives on the test thread, so Application.DoEvents pumps its messages while
            // waiting for labelStampac to show the printer's IBFM.
            Stampac.Cekaj(() => { Application.DoEvents(); return prozor.labelStampac.Text.Contains("IBFM: АЈ074030") ? "" : null; });
            Assert.Equal("AlleTec " + Program.version, prozor.Text);
            Assert.Equal(s.Dir + "/com", prozor.textBoxCOM.Text);
            Assert.Equal("115200", prozor.textBoxBrzina.Text);
            Assert.Equal(s.Dir + "/in", prozor.textBoxIn.Text);
            Assert.Equal(s.Dir + "/out", prozor.textBoxOut.Text);
            Assert.Contains("Štampač povezan", prozor.labelStampac.Text);
            Assert.Contains("Artikli: ", prozor.labelStampac.Text);
            prozor.Close();
            // Reset after closing so Program.currentForm does not refer to the closed window.
            Program.currentForm = null;
        }

        [Fact]
        public void PodesavanjaSeCuvajuIVracajuPriSledecemPokretanju()
        {
            Podesavanja sacuvana = Program.podesavanja;
            // A round trip: save the current settings, replace them with an empty Podesavanja,
            // load, and compare five fields with the object kept in sacuvana.
            Database.SacuvajPodesavanja();
            Program.podesavanja = new Podesavanja();
            Database.UcitajPodesavanja();
            Assert.Equal(new object[] { sacuvana.COM, sacuvana.Brzina, sacuvana.In, sacuvana.Out, sacuvana.Started },
                new object[] { Program.podesavanja.COM, Program.podesavanja.Brzina, Program.podesavanja.In, Program.podesavanja.Out, Program.podesavanja.Started });
        }

        [Fact]
        public void PovezivanjePodesavaSatIPuniPodatkeStampaca()
        {
            // Cleared first, so the values asserted below can only come from this
            // StartWithDateTime call, which also sets the printer's clock, seen as the printed
            // "SAT:" line with today's date.
            Program.poreskeStope.Clear();
            Program.brojKaraktera = Program.bazaArtikala = Program.nextPLU = 0;
            Program.pc.StartWithDateTime();
            Assert.True(Program.connectionOK);
            Assert.Contains("SAT: " + DateTime.Now.ToString("dd-MM-yy"), s.Stampano());
            // Nine tax rates in this order, and only the first five are defined. Index 2 (Д) is
            // 20%. The tax group of a sale line picks from this list, so 2 is Д, 4 is Е and 7 is
            // Ј.
            Assert.Equal("АГДЂЕЖИЈК", new string(Program.poreskeStope.Select(p => p.Oznaka).ToArray()));
            Assert.Equal(new[] { true, true, true, true, true, false, false, false, false }, Program.poreskeStope.Select(p => p.Definisana));
            Assert.Equal(20m, Program.poreskeStope[2].Procenat);
            Assert.Equal(32, Program.brojKaraktera);
            Assert.Equal(100, Program.bazaArtikala);
            Assert.Equal("100", Program.maxBrojArtikala);
            Assert.True(Program.nextPLU >= 1);
            Assert.Equal("АЈ074030", Program.ibfm);
            Assert.Equal("101234567", Program.pib);
            Assert.Equal("1.00 01Jan26 1200", Program.verzijaSoftvera);
            Assert.NotEqual("", Program.najvisiUpisUfm);
        }

        [Fact]
        public void StopZadrzavaFajlDokStartNePokrene()
        {
            Program.podesavanja.Started = false;
            File.WriteAllText(s.Dir + "/in/CMD-stop2.txt", "BEEP");
            // While Started is false the file stays in the input folder; the fixed three-second
            // wait gives the watcher time to act if it were going to.
            Thread.Sleep(3000);
            Assert.True(File.Exists(s.Dir + "/in/CMD-stop2.txt"));
            Assert.False(File.Exists(s.Dir + "/out/CMD-stop2.ok"));
            Program.podesavanja.Started = true;
            Stampac.Cekaj(() => File.Exists(s.Dir + "/out/CMD-stop2.ok") ? "" : null);
            // Waiting for allCommandsDone keeps this file's BEEP out of the next test's printed
            // text.
            Stampac.Cekaj(() => Program.allCommandsDone ? "" : null);
        }

        [Fact]
        public void KomandniFajlStizeDoStampacaSvakimRedom()
        {
            // One command per line. r[2] holds only what the printer logged for this file, since
            // Obradi cuts the log at its length before the drop.
            string[] r = s.Obradi("CMD-svi.txt", "BEEP\nPRESEK\nDRAW\nDSP47 Dobar dan\nROWD2 Hvala\nART\nPERIOD 010126-311226\nFISCAL");
            Assert.Equal("CMD-svi.ok", r[0]);
            foreach (string red in new[] { "BEEP", "=== PRESEK STANJA ===", "FIOKA OTVORENA 15 ms", "DISPLEJ GORNJI: Dobar dan", "DISPLEJ DONJI: Hvala", "=== ARTIKLI ===", "=== PERIODICNI IZVESTAJ 010126 - 311226 ===" })
                Assert.Contains(red, r[2]);
            Assert.Equal("101234567", Program.pib);
            // The answer's status bytes 80 80 80 85 80 BA, copied to the Program flags.
            Assert.True(Program.stampacUFiskalnomModu && Program.FMFormatirana && Program.barJednomZadatePoreske && Program.dozvoljavaAutomatskoSecenje);
            Assert.False(Program.opstaGreska || Program.otvorenFiskalniIsecak);
        }

        [Fact]
        public void NepoznatRedKomandeDajeErrISeNistaNeSalje()
        {
            // The whole file is parsed before anything is sent. One unknown line makes it .err
            // with that line in the reply, and the BEEP before it never reaches the printer.
            string[] r = s.Obradi("CMD-los.txt", "BEEP\nNEPOSTOJECA");
            Assert.Equal("CMD-los.err", r[0]);
            Assert.Contains("Sintaksna greška: NEPOSTOJECA", r[1]);
            Assert.DoesNotContain("BEEP", r[2]);
        }

        [Fact]
        public void TekstualniFajlStampaNefiskalniIsecakSaRedovimaDoSirine()
        {
            // The second line is cut to 32 characters, the width read into Program.brojKaraktera:
            // "Ovaj red je duzi od trideset i d".
            string[] r = s.Obradi("TXT-1.txt", "Prvi red\nOvaj red je duzi od trideset i dva znaka");
            Assert.Equal("TXT-1.ok", r[0]);
            // Printed once: the watcher's events for the one file make one scan.
            Assert.Equal("=== NEFISKALNI ISECAK ===\n  Prvi red\n  Ovaj red je duzi od trideset i d\n=== KRAJ NEFISKALNOG ISECKA ===\n", r[2]);
        }

        [Fact]
        public void ProdajaStampaFiskalniIsecakIPamtiNoveArtikle()
        {
            // A stale first free PLU: the frame takes the one the printer answers to 0x6B X.
            Program.nextPLU = 77;
            // A sale line is a first field, then tax group, name, price and quantity. Jogurt 1L is
            // 2 x 89.99 = 179.98 in group 2 (Д), and Hleb is 1,5 x 45 = 67.50 in group 4 (Е), with
            // the comma read as a decimal point. The total is 247.48, and card 100 plus cash 200
            // leaves 52.52 change. Each new article is programmed before it is sold, on
            // consecutive PLUs.
            string[] r = s.Obradi("PRODAJA-1.txt", "KASIR 2Ana\nFOOTER_1 Hvala na kupovini\n1001 2 Jogurt 1L 89.99 2\n1002 4 Hleb 45 1,5\nCARD 100\nCASH 200\nEND_OF_SALE");
            Assert.Equal("PRODAJA-1.ok", r[0]);
            // GetPLU finds an article by name, tax group and price; a result other than 77 shows
            // that the stale value was not used.
            int plu = Database.GetPLU("Jogurt 1L", 2, 89.99m);
            Assert.True(plu > 0 && plu != 77);
            Assert.Contains("=== FISKALNI ISECAK ===\nKASIR: Ana\nARTIKAL " + plu + " PROGRAMIRAN: Jogurt 1L\nJogurt 1L  2 x 89.99 = 179.98 Д\nARTIKAL " + (plu + 1) + " PROGRAMIRAN: Hleb\nHleb  1.5 x 45.00 = 67.50 Е\nKARTICA 100.00\nGOTOVINA 200.00", r[2]);
            Assert.Contains("UKUPNO 247.48\nKUSUR 52.52\nHvala na kupovini\n=== KRAJ FISKALNOG ISECKA ===", r[2]);
            Assert.Contains("247.48", r[1]);

            // The same item again is sold by its PLU, with nothing programmed; a cashier line with
            // no name leaves the first cashier.
            r = s.Obradi("PRODAJA-2.txt", "KASIR\n1001 2 Jogurt 1L 89.99 1\nCASH 100");
            Assert.Equal("PRODAJA-2.ok", r[0]);
            Assert.Contains("KASIR: 1\n", r[2]);
            Assert.Contains("Jogurt 1L  1 x 89.99 = 89.99 Д", r[2]);
            Assert.DoesNotContain("PROGRAMIRAN", r[2]);
            Assert.Equal(plu, Database.GetPLU("Jogurt 1L", 2, 89.99m));
        }

        [Fact]
        public void ProdajaSaPantheonPopustimaMenjaCene()
        {
            // The last field is a percent change on the price: Sir at 100.00 with -10 sells at
            // 90.00, and Kajmak at 200.00 with +5 at 210.00. USER_NAME gives the cashier, and
            // PAY_CHEQUE prints as CEK.
            string[] r = s.Obradi("PANTHEON-1.txt", "USER_ID 3\nUSER_NAME Marko\n2001 2 Sir 100.00 1 -10\n2002 2 Kajmak 200.00 1 +5\nPAY_CHEQUE 300");
            Assert.Equal("PANTHEON-1.ok", r[0]);
            Assert.Contains("KASIR: Marko\nARTIKAL ", r[2]);
            Assert.Contains(" PROGRAMIRAN: Sir\nSir  1 x 90.00 = 90.00 Д\nARTIKAL ", r[2]);
            Assert.Contains(" PROGRAMIRAN: Kajmak\nKajmak  1 x 210.00 = 210.00 Д\nCEK 300.00", r[2]);
        }

        [Fact]
        public void GreskaUProdajiDajeErrINistaNeStampa()
        {
            // Group 7 is Ј, which is not defined, so the whole file fails: even the valid Jogurt
            // line before it is not printed.
            string[] r = s.Obradi("PRODAJA-los.txt", "1001 2 Jogurt 1L 89.99 2\n1003 7 Sok 100 1\nCASH 500");
            Assert.Equal("PRODAJA-los.err", r[0]);
            Assert.Contains("Nedefinisana poreska stopa: 1003 7 Sok 100 1", r[1]);
            Assert.Equal("", r[2]);

            // The new articles of a file that failed take no PLUs from the next receipt.
            string stavke = string.Concat(Enumerable.Range(1, 100).Select(i => (6000 + i) + " 2 Artikal " + i + " 10 1\n"));
            // A hundred new articles, as many as the capacity the fixture started the printer
            // with, come before the failing line; the next file must still get a PLU for its new
            // article.
            Assert.Equal("PRODAJA-los2.err", s.Obradi("PRODAJA-los2.txt", stavke + "6999 7 Sok 100 1")[0]);
            Assert.Equal("PRODAJA-dobar.ok", s.Obradi("PRODAJA-dobar.txt", "6001 2 Artikal 1 10 1\nCASH 10")[0]);
        }

        [Fact]
        public void ArtikalKojiStampacViseNemaDajeErrSaNazivomGreske()
        {
            // PLU 99 exists only in the database, so the sale uses it without programming the
            // article. The printer refuses it, the .err names the status flags set, Program.greska
            // is raised, and the receipt is still closed.
            Database.UpisiArtikal(new Artikal(99, "Stari artikal", 10m, 2));
            string[] r = s.Obradi("PRODAJA-stari.txt", "3001 2 Stari artikal 10 1\nCASH 10");
            Assert.Equal("PRODAJA-stari.err", r[0]);
            Assert.Contains("opstaGreska", r[1]);
            Assert.Contains("izvodjenjeKomandeNijeDozvoljeno", r[1]);
            Assert.True(Program.greska);
            Assert.Contains("=== KRAJ FISKALNOG ISECKA ===", r[2]);
        }

        [Fact]
        public void DnevniIzvestajBriseArtikleIzStampacaIBaze()
        {
            s.Obradi("PRODAJA-dn.txt", "4001 2 Mleko 99.99 1\nCASH 100");
            Assert.True(Program.ukupanIznosUUredjaju > 0);
            // The sale above leaves a total in the device. DNEVNI clears the articles on the
            // printer and in the database and resets that total.
            string[] r = s.Obradi("CMD-dnevni.txt", "DNEVNI");
            Assert.Contains("=== DNEVNI IZVESTAJ ===", r[2]);
            Assert.Contains("ARTIKLI OBRISANI", r[2]);
            Assert.Equal(0, Database.GetPLU("Mleko", 2, 99.99m));
            Assert.Equal(0m, Program.ukupanIznosUUredjaju);

            // PLUs start again from the first free one.
            s.Obradi("PRODAJA-dn2.txt", "4001 2 Mleko 99.99 1\nCASH 100");
            // With the table empty again, the same article gets PLU 1; DEL-ART then removes it
            // from the database.
            Assert.Equal(1, Database.GetPLU("Mleko", 2, 99.99m));
            s.Obradi("CMD-delart.txt", "DEL-ART");
            Assert.Equal(0, Database.GetPLU("Mleko", 2, 99.99m));
        }

        [Fact]
        public void DnevnoPiseOdgovoreStampacaUIzlazniFolder()
        {
            string[] r = s.Obradi("CMD-dnevno.txt", "DNEVNO");
            Assert.Equal("CMD-dnevno.ok", r[0]);
            string[] redovi = File.ReadAllLines(s.Dir + "/out/dnevno.txt");
            // Three answers, one per line, with 5, 11 and 10 comma-separated fields;
            // Program.dnevno is back to false once they are written.
            Assert.Equal(3, redovi.Length);
            Assert.Equal(5, redovi[0].Split(',').Length);
            Assert.Equal(11, redovi[1].Split(',').Length);
            Assert.Equal(10, redovi[2].Split(',').Length);
            Assert.False(Program.dnevno);
        }

        [Fact]
        public void PunaTabelaArtikalaNaDaRadiDnevniPreIsecka()
        {
            // A new printer with room for two articles; the program reconnects and reads
            // bazaArtikala as 2, and the next sale brings up the daily report question.
            s.PonovoPokreni(2);
            try
            {
                // The answering thread starts before Obradi, which blocks until the reply appears;
                // the question is shown during that time.
                Thread da = Odgovori(DialogResult.Yes);
                string[] r = s.Obradi("PRODAJA-pun.txt", "5001 2 Kafa 150 1\n5002 2 Caj 80 1\nCASH 300");
                da.Join();
                Assert.Equal("PRODAJA-pun.ok", r[0]);
                Assert.Contains("=== DNEVNI IZVESTAJ ===", r[2]);
                // Yes runs the daily report first and clears the articles, so Caj is programmed as
                // PLU 2 on the emptied table.
                Assert.True(r[2].IndexOf("ARTIKLI OBRISANI") < r[2].IndexOf("=== FISKALNI ISECAK ==="));
                Assert.Contains("ARTIKAL 2 PROGRAMIRAN: Caj\nCaj  1 x 80.00 = 80.00 Д", r[2]);
                Assert.Equal(2, Program.bazaArtikala);
                Assert.Equal(9, Program.poreskeStope.Count);

                // The table is still full: on No nothing is queued, and the command file gets .err.
                Thread ne = Odgovori(DialogResult.No);
                r = s.Obradi("CMD-pun.txt", "BEEP");
                ne.Join();
                Assert.Equal("CMD-pun.err", r[0]);
                Assert.Equal("", r[2]);
            }
            finally
            {
                // Restores capacity 100 and empties the stored articles, so later tests get free
                // PLUs even if this one failed.
                s.PonovoPokreni(100);
                Database.ObrisiArtikle();
            }
        }

        /// <summary>
        /// Answers the daily report question once it is shown.
        /// </summary>
        private static Thread Odgovori(DialogResult odgovor)
        {
            // Polls the open forms for one whose type name contains MessageBox, then sets its
            // DialogResult through Invoke on its owning thread, which closes the modal box; the
            // caller Joins it before asserting.
            Thread t = new Thread(() =>
            {
                Form poruka = Stampac.Cekaj(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox")));
                poruka.Invoke((MethodInvoker)delegate { poruka.DialogResult = odgovor; });
            });
            t.Start();
            return t;
        }

        [Fact]
        public void SettingsTxtPosleSvakogFajla()
        {
            // Deleted first, so the file read below must have been rewritten after CMD-set was
            // handled.
            File.Delete(s.Dir + "/out/settings.txt");
            s.Obradi("CMD-set.txt", "BEEP");
            // Twelve lines: IBFM, PIB and Program.najvisiUpisUfm, then the nine tax rates in
            // order, with **.** for the four undefined ones.
            Assert.Equal(new[] { "АЈ074030", "101234567", Program.najvisiUpisUfm, "0.00", "0.00", "20.00", "20.00", "10.00", "**.**", "**.**", "**.**", "**.**" },
                File.ReadAllLines(s.Dir + "/out/settings.txt"));
        }
    }
}
