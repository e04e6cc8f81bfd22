/*
 * Exchanges frames with the fiscal printer over the serial port. Commands queued in
 * Program.komande are sent one at a time from Program.tempKomanda, under the busy-wait flag
 * Program.listCommandsLocked shared with the threads that add commands. Each send builds its frame
 * just then and retries on NAK or silence. An answer is cut by its LEN byte, its status bits are
 * copied into Program's bool fields by reflection, and its comma-separated data are parsed by
 * command code into Program fields and the article table. Closing a receipt with 0x38 writes the
 * .ok or .err reply for the next sale file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;

namespace AlleTec.src
{
    /// <summary>
    /// Sends the queued commands to the printer on the serial port and reads its answers into the
    /// Program fields, as ../shared/PROTOCOL.md describes the printer.
    /// </summary>
    class PortCommunication
    {
        /// <summary>
        /// Made on the first send and reused while Program.portOpened is true; ZatvoriPort clears
        /// that flag, so the next send opens a new one.
        /// </summary>
        private SerialPort port;
        /// <summary>
        /// Error flags set by the answers since the receipt was opened; a sale reply is .err when
        /// any is listed.
        /// </summary>
        private string greskeRacuna = "";
        /// <summary>
        /// Nine tax group letters, where position i is group i. They label the rates read by 0x53
        /// and turn the letter in a 0x6B P text back into the index stored with the article.
        /// </summary>
        private string oznakePoreskih = "АГДЂЕЖИЈК";
        /// <summary>
        /// The status flags that set opstaGreska or greskeSa4i5bajta with them.
        /// </summary>
        private string[] greske = { "opstaGreska", "neispravanMehanizamSklopaZaStampu", "kodPrimljeneKomandeNijeIspravan", "dobijeniPodaciSadrzeSintaksnuGresku", "promenaSadrzajaOperativneMemorije", "nuliranjeOperativneMemorije", "izvodjenjeKomandeNijeDozvoljeno", "veciBrojZnakovaOdDozvoljenog", "nemaPapira", "greskeSa4i5bajta", "fiskalnaMemorijaPopunjena", "greskaPrilikomUpisaUFM", "neuspeliPoslednjiDnevni", "FMRO" };

        /// <summary>
        /// Sends Program.komande in order from Program.tempKomanda until none is left, then empties
        /// the queue and reports that all commands are done.
        /// </summary>
        public void Start()
        {
            while (true)
            {
                while (Program.listCommandsLocked)
                { }
                Program.listCommandsLocked = true;
                // The end is rechecked on every turn, so commands appended while earlier ones were
                // being sent go out in the same run. The eight commands of StartWithDateTime are
                // sent at indexes 0 to 7, and at 8 the list is cleared and the index reset to 0.
                if (Program.tempKomanda >= Program.komande.Count)
                {
                    Program.komande.Clear();
                    Program.tempKomanda = 0;
                    Program.allCommandsDone = true;
                    Program.commIsAlive = false;
                    Program.listCommandsLocked = false;
                    break;
                }
                Komanda komanda = Program.komande[Program.tempKomanda];
                // Released before the slow serial exchange so other threads can append commands
                // meanwhile.
                Program.listCommandsLocked = false;

                Posalji(komanda);
                // The index moves on even when the printer never answered, so the command is not
                // tried again after Posalji's own attempts.
                Program.tempKomanda++;
            }
        }

        /// <summary>
        /// Sets the printer's clock from the PC and reads its data before any file is read.
        /// </summary>
        public void StartWithDateTime()
        {
            while (Program.listCommandsLocked)
            { }
            Program.listCommandsLocked = true;
            // The clock is set first, as two-digit day, month and year with the time to the
            // second. Then come tax rates, version, PIB, line width and article limits, next free
            // PLU, last fiscal memory entry and device total.
            Program.komande.Add(new Komanda("0x3D", DateTime.Now.ToString("dd-MM-yy HH:mm:ss")));
            Program.komande.Add(new Komanda("0x53"));
            Program.komande.Add(new Komanda("0x5A"));
            Program.komande.Add(new Komanda("0x63"));
            Program.komande.Add(new Komanda("0x6B", "I"));
            Program.komande.Add(new Komanda("0x6B", "X"));
            Program.komande.Add(new Komanda("0x40"));
            Program.komande.Add(new Komanda("0x41"));
            Program.listCommandsLocked = false;
            Start();
            // connectionOK tells only whether the last command sent got an answer, since Posalji
            // overwrites it on every command.
            Program.WriteToLogFile("Stampac povezan: " + Program.connectionOK);
            if (Program.currentForm != null)
                Program.currentForm.PrikaziPodatke();
        }

        public void ZatvoriPort()
        {
            if (Program.portOpened)
                port.Close();
            Program.portOpened = false;
        }

        /// <summary>
        /// Builds the frame now and sends it; a NAK or no answer in time sends the same frame again,
        /// three times at most.
        /// </summary>
        private void Posalji(Komanda komanda)
        {
            // Opening a receipt with 0x30 starts a new error list, so a sale reply lists only
            // errors gathered since then.
            if (komanda.Kod == "0x30")
                greskeRacuna = "";
            byte[] odgovor = null;
            try
            {
                if (!Program.portOpened)
                {
                    // An empty or wrong port name makes the constructor or Open throw; the catch
                    // logs it and the command counts as unanswered.
                    port = new SerialPort(Program.podesavanja.COM, Program.podesavanja.Brzina, Parity.None, 8, StopBits.One);
                    port.ReadTimeout = 500;
                    port.Open();
                    Program.portOpened = true;
                }
                // Built once, so every resend carries identical bytes with the same sequence
                // number.
                byte[] poruka = komanda.ToCommand().Message;
                for (int i = 0; i < 4 && odgovor == null; ++i)
                {
                    port.DiscardInBuffer();
                    port.Write(poruka, 0, poruka.Length);
                    odgovor = Procitaj();
                }
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, Posalji: " + ex.Message);
            }

            Program.connectionOK = odgovor != null;
            if (odgovor != null)
                Obradi(komanda, odgovor);
            else
            {
                Program.WriteToLogFile("Stampac ne odgovara na " + komanda.Kod);
                greskeRacuna += "Stampac ne odgovara" + Environment.NewLine;
            }

            // The reply file is written for 0x38 even when the printer did not answer, and it is
            // then an .err file.
            if (komanda.Kod == "0x38")
                OdgovorNaProdaju();
        }

        /// <summary>
        /// Reads one answer frame; SYN keeps waiting, NAK or 500 ms without a byte give null.
        /// </summary>
        private byte[] Procitaj()
        {
            List<byte> okvir = new List<byte>();
            try
            {
                while (true)
                {
                    int b = port.ReadByte();
                    // A NAK as the first byte means the frame was refused; any other byte before
                    // 0x01 is dropped, and the 500 ms timeout starts again with each byte.
                    if (okvir.Count == 0 && b == 0x15)
                        return null;
                    // With two data bytes LEN is 0x2D, so the frame ends at 0x2D - 0x1A = 19
                    // bytes: 4 header, 2 data, 04, six status, 05, four BCC and 03. If byte 19 is
                    // not 0x03, the result is null and the frame is sent again.
                    if (okvir.Count > 0 || b == 0x01)
                        okvir.Add((byte)b);
                    // 01 LEN SEQ CMD data 04 S0..S5 05 BCC 03: the data are LEN - 0x2B bytes.
                    if (okvir.Count > 1 && okvir.Count == okvir[1] - 0x1A)
                        return (b == 0x03) ? okvir.ToArray() : null;
                }
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        private bool Bit(byte[] odgovor, int bajt, int bit)
        {
            // The six status bytes sit just before 05, the four BCC bytes and 03, so S0 is at
            // Length - 12. In a 17-byte frame without data that is index 5, right after 04.
            return (odgovor[odgovor.Length - 12 + bajt] & (1 << bit)) != 0;
        }

        private void Obradi(Komanda komanda, byte[] odgovor)
        {
            try
            {
                Program.data = Encoding.GetEncoding(1251).GetString(odgovor, 4, odgovor[1] - 0x2B);
                Response r = new Response(Bit(odgovor, 0, 5), Bit(odgovor, 0, 4), Bit(odgovor, 0, 3), Bit(odgovor, 0, 2), Bit(odgovor, 0, 1), Bit(odgovor, 0, 0),
                    Bit(odgovor, 1, 5), Bit(odgovor, 1, 4), Bit(odgovor, 1, 2), Bit(odgovor, 1, 1), Bit(odgovor, 1, 0),
                    Bit(odgovor, 2, 5), Bit(odgovor, 2, 4), Bit(odgovor, 2, 3), Bit(odgovor, 2, 2), Bit(odgovor, 2, 1), Bit(odgovor, 2, 0),
                    Bit(odgovor, 3, 3), Bit(odgovor, 3, 2), Bit(odgovor, 3, 0),
                    Bit(odgovor, 4, 5), Bit(odgovor, 4, 4), Bit(odgovor, 4, 3), Bit(odgovor, 4, 2), Bit(odgovor, 4, 0),
                    Bit(odgovor, 5, 5), Bit(odgovor, 5, 4), Bit(odgovor, 5, 3), Bit(odgovor, 5, 2), Bit(odgovor, 5, 1), Bit(odgovor, 5, 0),
                    Program.data);
                // Each bool property of Response is copied to the Program field of the same name,
                // case ignored. A property with no such field makes GetField return null, and the
                // exception skips the rest of Obradi.
                foreach (PropertyInfo p in typeof(Response).GetProperties())
                {
                    if (p.PropertyType == typeof(bool))
                        typeof(Program).GetField(p.Name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).SetValue(null, p.GetValue(r));
                }
                // Every answer rewrites the flags, and each answer that still shows a flag adds
                // its name to the list again.
                foreach (string g in greske)
                {
                    if ((bool)typeof(Program).GetField(g).GetValue(null))
                        greskeRacuna += g + Environment.NewLine;
                }
                if (r.OpstaGreska)
                {
                    Program.greska = true;
                    Program.WriteToLogFile("Greska stampaca na " + komanda.Kod + " " + komanda.Tekst);
                }

                string[] polja = r.Data.Split(',');
                if (!r.OpstaGreska)
                {
                    switch (komanda.Kod)
                    {
                        case "0x53":
                            Program.poreskeStope.Clear();
                            // Field 1 holds one '1' or '0' per group and fields 2 to 10 hold the
                            // rates; for example, '110000000' marks only the first two groups as
                            // defined.
                            for (int i = 0; i < 9; ++i)
                                Program.poreskeStope.Add(new PoreskaStopa(oznakePoreskih[i].ToString(), Iznos(polja[i + 2]), oznakePoreskih[i], polja[1][i] == '1'));
                            break;
                        case "0x5A":
                            Program.verzijaSoftvera = polja[0];
                            Program.ibfm = polja[4];
                            break;
                        case "0x63":
                            Program.pib = r.Data;
                            break;
                        case "0x40":
                            Program.najvisiUpisUfm = polja[0];
                            break;
                        case "0x41":
                            Program.ukupanIznosUUredjaju = Iznos(polja[0]);
                            break;
                        case "0x38":
                            // A closed receipt adds its total, field 2, to the device total read
                            // by 0x41, keeping that total current without asking again.
                            Program.ukupanIznosUUredjaju += Iznos(polja[2]);
                            break;
                        case "0x45":
                            if (komanda.Tekst.StartsWith("0"))
                                Program.ukupanIznosUUredjaju = 0;
                            break;
                        case "0x6B":
                            if (komanda.Tekst == "I")
                            {
                                // Field 1 is the line width; field 2 is kept both as a number and
                                // as the text shown on the form.
                                Program.brojKaraktera = int.Parse(polja[1]);
                                Program.bazaArtikala = int.Parse(polja[2]);
                                Program.maxBrojArtikala = polja[2];
                                Program.brojArtikalaUUredjaju = polja[3];
                            }
                            else if (komanda.Tekst == "X")
                                Program.nextPLU = int.Parse(polja[1]);
                            else if (komanda.Tekst == "D" && polja[0] == "P")
                                Database.ObrisiArtikle();
                            else if (komanda.Tekst.StartsWith("P") && polja[0] == "P")
                            {
                                // "PЂ" then ",89.99,Mleko": the article now stands under the PLU
                                // that the frame was built with.
                                string[] cenaIOpis = komanda.TekstPosle.Split(new char[] { ',' }, 3);
                                int poreska = oznakePoreskih.IndexOf(komanda.Tekst[1]);
                                // The PLU is the nextPLU read before this frame was built. The
                                // group is the position of the second character of the text in
                                // oznakePoreskih. Splitting into at most three parts keeps commas
                                // inside the description.
                                Database.UpisiArtikal(new Artikal(Program.nextPLU, cenaIOpis[2], Iznos(cenaIOpis[1]), poreska));
                            }
                            break;
                    }
                }

                // While Program.dnevno is set, the data of 0x6E, 0x40 and 0x41 are gathered even
                // after a general error. 0x41 writes the file and ends the gathering, so it must
                // be queued last.
                if (Program.dnevno && (komanda.Kod == "0x6E" || komanda.Kod == "0x40" || komanda.Kod == "0x41"))
                {
                    Program.dnevnoText += r.Data + Environment.NewLine;
                    if (komanda.Kod == "0x41")
                    {
                        File.WriteAllText(Program.podesavanja.Out + "\\dnevno.txt", Program.dnevnoText);
                        Program.dnevnoText = "";
                        Program.dnevno = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, Obradi " + komanda.Kod + ": " + ex.Message);
            }
        }

        private decimal Iznos(string tekst)
        {
            return decimal.Parse(tekst, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The reply to the sale file whose receipt was just closed, named as Files.CreateFile names
        /// replies.
        /// </summary>
        private void OdgovorNaProdaju()
        {
            try
            {
                // Sale file names are taken in order, one per 0x38; when closes outnumber names,
                // nothing is written.
                if (Program.tempNaziv < Program.nazivi.Count)
                {
                    string naziv = Program.nazivi[Program.tempNaziv];
                    Program.tempNaziv++;
                    // The last four characters are dropped, so a name such as 'racun12.txt' gives
                    // 'racun12'.
                    string fn = naziv.Substring(0, naziv.Length - 4);
                    if (greskeRacuna == "")
                        File.WriteAllText(Program.podesavanja.Out + "\\" + fn + ".ok", Program.data + Environment.NewLine);
                    else
                        File.WriteAllText(Program.podesavanja.Out + "\\" + fn + ".err", greskeRacuna);
                }
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, OdgovorNaProdaju: " + ex.Message);
            }
        }
    }
}
