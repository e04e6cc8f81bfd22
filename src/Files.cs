/*
 * Reads files dropped into the input folder (Program.podesavanja.In), turns them into printer
 * commands and queues those for the communication thread. A watcher event or Start calls
 * CheckFiles. CheckFiles runs GetFile to read the first waiting .txt or .dat file, then
 * RowsToCommands to parse its rows according to the file-name prefix, then InsertCommands to
 * append the result to Program.komande. After that it may write a .ok or .err reply, deletes the
 * input, clears per-file fields with Anuliraj and waits for Program.allCommandsDone before looking
 * again. Per-file state lives in instance fields, and other threads are coordinated through
 * Program's boolean flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Globalization;
using System.Linq;

namespace AlleTec.src
{
    /// <summary>
    /// Holds the parse state of exactly one input file at a time in its fields. Every parse method
    /// adds to those fields rather than returning values, and Anuliraj clears them between files.
    /// Because of this, the call order GetFile, RowsToCommands, InsertCommands, Anuliraj must not
    /// be interleaved for two files on the same instance.
    /// </summary>
    internal class Files
    {
        /// <summary>
        /// Lines of the current file as read by GetFile. It can be null when the fallback read
        /// finds only one empty line, and RowsToCommands reports that case as an empty file.
        /// </summary>
        private string[] rows;
        /// <summary>
        /// Printer commands for the current file, in the order they will be sent. For sale files
        /// the list is filled only after every row has parsed without error, with the item commands
        /// copied in from prodajaTemp.
        /// </summary>
        private List<Komanda> commands = new List<Komanda>();
        private string filePath;
        /// <summary>
        /// Name of the current file relative to the input folder, with its extension. Its
        /// upper-cased prefix picks the parser in RowsToCommands and the reply kind in CheckFiles.
        /// CreateFile also uses it to name the reply after dropping the last four characters.
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// First error message for the current file; an empty string means no error so far. Once it
        /// is set, RowsToCommands skips every remaining row and the whole file fails, so later rows
        /// cannot clear it.
        /// </summary>
        private string sintaksnaGreska = "";
        /// <summary>
        /// gotovina, kartica and cek are running sums of the cash, card and cheque payment rows.
        /// iznos is the running total of price times quantity for item rows. iznos is added to
        /// before the description, tax and size checks, so it also includes rows that then fail.
        /// </summary>
        private decimal gotovina = 0, kartica = 0, cek = 0, iznos = 0;
        private string kasir = "";
        private string kasirNum = "";
        /// <summary>
        /// Item commands built row by row while a sale file is parsed. They are held apart from
        /// commands because the cashier and receipt-open commands must come first, and those are
        /// only known after the last row.
        /// </summary>
        private List<Komanda> prodajaTemp = new List<Komanda>();
        /// <summary>
        /// Texts of the four footer lines, set by FOOTER, REKLAMA or ADVERT rows numbered 1 to 4.
        /// RowsToCommands sends them as 0x2B commands prefixed with the digits 6 to 9.
        /// </summary>
        private string Red6 = "", Red7 = "", Red8 = "", Red9 = "";
        /// <summary>
        /// Readable summaries that grow as commands are built, with pieces joined by commas or
        /// arrows. In txt the "@" separators are the same marker that CreateFile turns into line
        /// breaks.
        /// </summary>
        private string cmd = "", txt = "", prodaja = "";
        private FileSystemWatcher watcher = null;
        /// <summary>
        /// Upper limit used in two places: for a single item's price times quantity, and for the
        /// device total (Program.ukupanIznosUUredjaju) plus this receipt's iznos in InsertCommands.
        /// </summary>
        private decimal maxValue = 999999999.99m;
        /// <summary>
        /// True for the whole parse of a sale file when any row contains USER_ID. In that mode the
        /// last token of each item row is taken as a discount, and a leading digit in the cashier
        /// name is kept as text. It is cleared right after the row loop.
        /// </summary>
        private bool pantheonFile = false;
        /// <summary>
        /// rabat is the discount fraction (percent divided by 100), and rabatSign is "-" or "+".
        /// Both are set by ChangePantheonFile for each item row and applied to that row's price
        /// straight after.
        /// </summary>
        private decimal rabat = 0m;
        private string rabatSign = "";
        /// <summary>
        /// Set by InsertCommands: true when this file's commands were actually queued, false when
        /// the user declined the daily report prompt. CheckFiles reads it to choose between a .ok
        /// and a .err reply.
        /// </summary>
        bool uradjenDnevni = false;
        /// <summary>
        /// Number of items in this file that had no existing PLU and so each need a new PLU slot.
        /// InsertCommands adds it to Program.nextPLU and compares the sum with
        /// Program.bazaArtikala.
        /// </summary>
        int brojStavkiNaRacunu = 0;
        //----------------------------------------SRC-----------------------------------------
        private bool HaveFile()
        {
            // True when the input folder holds at least one file of any kind; subfolders are not
            // counted.
            return (Directory.GetFiles(Program.podesavanja.In).Length == 0 ? false : true);
        }

        /// <summary>
        /// Reads the first waiting file into rows and sets filePath and fileName, returning true on
        /// success. A file without a .txt or .dat extension is deleted and false is returned. Every
        /// exception is logged and also returns false, so CheckFiles simply stops scanning.
        /// </summary>
        private bool GetFile()
        {
            bool ok = false;
            if (HaveFile())
            {
                try
                {
                    // Only files[0] is handled per call. Directory.GetFiles does not guarantee any
                    // order, so when several files wait, which one is handled first is not fixed.
                    string[] files = Directory.GetFiles(Program.podesavanja.In);
                    if (files != null)
                    {
                        if (files.Length > 0)
                        {
                            string file = files[0];

                            // The extension test compares the last four characters in lower case.
                            // For example "CMD1.TXT" gives ".txt" and is read, while "sale.xml"
                            // gives ".xml" and the file is deleted.
                            if (!(file.Substring(file.Length - 4, 4).ToLower().Equals(".txt") || file.Substring(file.Length - 4, 4).ToLower().Equals(".dat")))
                            {
                                Debug.WriteLine(file.Substring(file.Length - 4, 4).ToLower());
                                try
                                {
                                    // After the delete GetFile still returns false, so CheckFiles
                                    // processes nothing for this call; the next watcher event
                                    // triggers a new scan.
                                    File.Delete(file);
                                    Program.WriteToLogFile("obrisao fajl: " + file);
                                }
                                catch (Exception ex2)
                                {
                                    Program.WriteToLogFile("greska prilikom brisanja: " + ex2.Message);
                                }
                            }

                            else
                            {
                                try
                                {
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                    filePath = file;
                                    // The read starts 650 ms after the watcher event, and the
                                    // garbage collection with pending finalizers runs before the
                                    // file is opened.
                                    Thread.Sleep(650);
                                    // Only the second read's result is kept in rows. It decodes
                                    // the file as UTF-8.
                                    rows = new string[File.ReadAllLines(filePath, System.Text.Encoding.UTF8).Length];
                                    rows = File.ReadAllLines(filePath, System.Text.Encoding.UTF8);
                                    
                                    // When the UTF-8 read finds no lines, the file is read again
                                    // with Encoding.Default. If that is also empty, the code waits
                                    // 2 seconds and reads line by line with a StreamReader,
                                    // logging each line index it reads.
                                    if (rows == null || rows.Length == 0)
                                    {
                                        Program.WriteToLogFile("Rows empty.");
                                        rows = new string[File.ReadAllLines(filePath, System.Text.Encoding.Default).Length];
                                        rows = File.ReadAllLines(filePath, System.Text.Encoding.Default);
                                        if (rows == null || rows.Length == 0)
                                        {
                                            Program.WriteToLogFile("Rows empty again." + filePath);
                                            Thread.Sleep(2000);
                                            List<string> roww = new List<string>();
                                            string line = "";
                                            int i = 0;
                                            StreamReader sr = new StreamReader(filePath);

                                            while ((line = sr.ReadLine()) != null)
                                            {
                                                roww.Add(line);
                                                Program.WriteToLogFile("Rows empty again." + i);
                                                ++i;
                                            }
                                            
                                            rows = roww.ToArray();

                                            // A file whose only line is empty becomes rows ==
                                            // null, which every branch of RowsToCommands reports
                                            // as "prazan file".
                                            if (rows != null)
                                                if (rows.Length == 1)
                                                    if (rows[0] == "")
                                                        rows = null;
                                            
                                            sr.Close();
                                        }
                                    }
                                    // Removes the folder path and one separator character. For
                                    // example, In "C:\in" and file "C:\in\CMD1.txt" give fileName
                                    // "CMD1.txt".
                                    fileName = filePath.Substring(Program.podesavanja.In.Length + 1);
                                    // Success is reported even when rows is null or empty;
                                    // deciding whether the content is usable is left to
                                    // RowsToCommands.
                                    ok = true;
                                }
                                catch (Exception ex)
                                {
                                    Program.WriteToLogFile("greska prilikom citanja fajla! " + ex.Message);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Program.WriteToLogFile("Greska, GetFile: " + ex.Message);
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads the whole file with Encoding.Default while letting StreamReader detect a byte
        /// order mark. If the encoding after reading is Encoding.UTF8 the text is returned as read.
        /// Otherwise the string is turned back into bytes in the detected encoding, converted to
        /// UTF-8 bytes and decoded again.
        /// </summary>
        public static string readFileAsUtf8(string fileName)
        {
            // Detect the encoding
            Encoding encoding = Encoding.Default;
            string result = String.Empty;

            using (StreamReader reader = new StreamReader(fileName, Encoding.Default, true))
            {
                result = reader.ReadToEnd();
                // CurrentEncoding is read only after ReadToEnd, because StreamReader decides on
                // byte-order-mark detection during the first read.
                encoding = reader.CurrentEncoding;
                reader.Close();
            }

            if (encoding == Encoding.UTF8)
                return result;

            byte[] encoded = encoding.GetBytes(result);
            byte[] converted = Encoding.Convert(encoding, Encoding.UTF8, encoded);
            return Encoding.UTF8.GetString(converted);
        }

        /// <summary>
        /// Chooses the parser by the upper-cased file-name prefix: COMMAND or CMD gives command
        /// rows, TXT or TEXT gives a non-fiscal text receipt, and anything else is a sale. It
        /// returns true only when rows exist and sintaksnaGreska stayed empty. An exception is
        /// logged and returns false with whatever message was set up to that point.
        /// </summary>
        private bool RowsToCommands()
        {
            bool ok = false;
            try
            {
                if (fileName.ToUpper().StartsWith("COMMAND") || fileName.ToUpper().StartsWith("CMD") || fileName.ToUpper().StartsWith("Command"))
                {
                    Program.WriteToLogFile("");
                    Program.WriteToLogFile("komandni file");
                    if (rows != null)
                    {
                        if (rows.Length > 0)
                        {
                            // Each row has its tabs turned into spaces, and rows after the first
                            // error are skipped. CommRowToCommand's return value is ignored
                            // because errors travel only through sintaksnaGreska. Blank rows
                            // return false without setting an error, so a file of blank lines ends
                            // with ok true and no commands.
                            for (int i = 0; i < rows.Length; ++i)
                            {
                                string row = rows[i];
                                row = row.Replace("\t", " ");
                                if (sintaksnaGreska == "")
                                    CommRowToCommand(row);
                            }

                            if (sintaksnaGreska != "")
                                Program.WriteToLogFile("greska: " + sintaksnaGreska);
                            else
                                ok = true;
                        }
                        else
                        {
                            // Reached when the read produced an array with no lines; the message
                            // is appended so the .err reply shows it.
                            sintaksnaGreska += "prazan file";
                            Program.WriteToLogFile("greska if 1: " + sintaksnaGreska);
                        }
                    }
                    else
                    {
                        sintaksnaGreska += "prazan file";
                        Program.WriteToLogFile("greska if 1: " + sintaksnaGreska);
                    }
                }
                else if (fileName.ToUpper().StartsWith("TXT") || fileName.ToUpper().StartsWith("TEXT"))
                {
                    Program.WriteToLogFile("");
                    Program.WriteToLogFile("text file");
                    if (rows != null)
                    {
                        if (rows.Length > 0)
                        {
                            //OPEN FISCAL RECEIPT FOR NOT FISCAL TEXT---------------------------------------
                            Komanda command = new Komanda("0x26");
                            // Every text file is wrapped in 0x26 and 0x27 whatever its rows
                            // contain, and each row in between becomes one 0x2A line.
                            commands.Add(command);
                            txt += "otvaranje nefiskalnog => ";
                            for (int i = 0; i < rows.Length; ++i)
                            {
                                string row = rows[i];
                                row = row.Replace("\t", " ");
                                if (sintaksnaGreska == "")
                                    TextRowToCommand(row);
                            }

                            //CLOSE FISCAL RECEIPT FOR NOT FISCAL TEXT--------------------------------------
                            Komanda command1 = new Komanda("0x27");
                            commands.Add(command1);
                            txt += "=> zatvaranje nefiskalnog";

                            if (sintaksnaGreska != "")
                                Program.WriteToLogFile("greska: " + sintaksnaGreska);
                            else
                                ok = true;
                        }
                        else
                        {
                            sintaksnaGreska += "prazan file";
                            Program.WriteToLogFile("greska if 2: " + sintaksnaGreska);
                        }
                    }
                    else
                    {
                        sintaksnaGreska += "prazan file";
                        Program.WriteToLogFile("greska if 2: " + sintaksnaGreska);
                    }
                }
                //PRODAJA---------------------------------------         
                else
                {
                    Program.WriteToLogFile("");
                    Program.WriteToLogFile("file za prodaju");
                    if (rows != null)
                    {
                        if (rows.Length > 0)
                        {
                            // A file holding one empty line counts as empty even though rows has
                            // one element.
                            if (rows.Length == 1 && rows[0] == "")
                            {
                                sintaksnaGreska += "prazan file";
                                Program.WriteToLogFile("greska: " + sintaksnaGreska);
                            }
                            else
                            {
                                // The USER_ID scan runs over all rows before any row is parsed.
                                // The mode therefore also applies to item and cashier rows that
                                // appear above the USER_ID row, and Contains matches USER_ID
                                // anywhere in a row.
                                for (int i = 0; i < rows.Length; ++i)
                                {
                                    if (rows[i].Contains("USER_ID"))
                                        pantheonFile = true;
                                }

                                for (int i = 0; i < rows.Length; ++i)
                                {
                                    string row = rows[i];
                                    row = row.Replace("\t", " ");
                                    // Rows are parsed strictly in file order. Payment, cashier and
                                    // footer rows only set fields, so their position relative to
                                    // item rows does not change the command order.
                                    if (sintaksnaGreska == "")
                                        ProdajaRowToCommand(row);
                                }

                                pantheonFile = false;

                                // Assembly order of the finished receipt: footer lines, optional
                                // cashier name, receipt open, items, payments, an empty 0x35,
                                // close (0x38) and 0x71.
                                if (sintaksnaGreska == "")
                                {
                                    // When any footer line is set, all four are sent and each
                                    // empty one is replaced by a single space. For example, with
                                    // only Red7 = "ABC" the data become "6 ", "7ABC", "8 " and "9
                                    // ".
                                    if (Red6 != "" || Red7 != "" || Red8 != "" || Red9 != "")
                                    {
                                        if (Red6 == "")
                                            Red6 = " ";
                                        if (Red7 == "")
                                            Red7 = " ";
                                        if (Red8 == "")
                                            Red8 = " ";
                                        if (Red9 == "")
                                            Red9 = " ";
                                        // This local cmd hides the field of the same name only
                                        // inside this block; the field summary is not changed
                                        // here.
                                        string cmd = "0x2B";
                                        Komanda com = new Komanda(cmd, "6" + Red6);
                                        commands.Add(com);
                                        Komanda com1 = new Komanda(cmd, "7" + Red7);
                                        commands.Add(com1);
                                        Komanda com2 = new Komanda(cmd, "8" + Red8);
                                        commands.Add(com2);
                                        Komanda com3 = new Komanda(cmd, "9" + Red9);
                                        commands.Add(com3);
                                        prodaja += ", red6: " + Red6;
                                        prodaja += ", red7: " + Red7;
                                        prodaja += ", red8: " + Red8;
                                        prodaja += ", red9: " + Red9;
                                    }

                                    // The cashier command carries "<number>,0000,<name>", and the
                                    // number falls back to 1 when kasirNum is empty or "0". For
                                    // example, kasirNum "3" and kasir "ABC" give "3,0000,ABC".
                                    if (kasir != "")
                                    {
                                        if (kasir.Length > 24)
                                            kasir = kasir.Substring(0, 24);

                                        Komanda com = (kasirNum == "0" || kasirNum == "") ? new Komanda("0x66", "1,0000," + kasir) : new Komanda("0x66", kasirNum + ",0000," + kasir);

                                        commands.Add(com);
                                    }

                                    // The receipt-open command uses the same fallback in the form
                                    // "<number>;0000,1". For example, with no cashier number the
                                    // data are "1;0000,1".
                                    string kasirNumm = (kasirNum == "0" || kasirNum == "") ? "1;0000,1" : kasirNum + ";0000,1";
                                    Komanda command = new Komanda("0x30", kasirNumm);
                                    commands.Add(command);

                                    prodaja += "otvaranje fiskalnog => ";
                                    prodaja += ", kasir: " + kasir;
                                    prodaja += ", kasirNum: " + kasirNum;

                                    // Item commands are copied in after the open so each 0x34 sale
                                    // falls inside the receipt.
                                    for (int i = 0; i < prodajaTemp.Count; ++i)
                                        commands.Add(prodajaTemp[i]);

                                    // Payment selection: if card alone exceeds iznos, one card
                                    // payment for iznos is sent. Otherwise, if cheque alone
                                    // exceeds iznos, one cheque payment for iznos is sent.
                                    // Otherwise, if both are positive and together exceed iznos,
                                    // the card goes in full and the cheque covers the rest.
                                    // Otherwise every positive sum is sent as given, card then
                                    // cheque then cash. For example, iznos 100 with card 60 and
                                    // cheque 50 gives D60 and C40.
                                    if (kartica > iznos)
                                    {
                                        // Math.Round uses banker's rounding by default, so 10.125
                                        // becomes 10.12. The decimal is concatenated with the
                                        // current culture, so its separator follows
                                        // NumberDecimalSeparator.
                                        string cmd = "D" + Math.Round(iznos, 2);
                                        Komanda com = new Komanda("0x35", cmd);
                                        commands.Add(com);
                                        prodaja += ", kartica: " + Math.Round(kartica, 2);
                                    }
                                    else if (cek > iznos)
                                    {
                                        string cmd = "C" + Math.Round(iznos, 2);
                                        Komanda com = new Komanda("0x35", cmd);
                                        commands.Add(com);
                                        prodaja += ", cek: " + Math.Round(cek, 2);
                                    }
                                    else if ((kartica + cek) > iznos && (kartica > 0m && cek > 0m))
                                    {
                                        string cmd = "D" + Math.Round(kartica, 2);
                                        Komanda com = new Komanda("0x35", cmd);
                                        commands.Add(com);
                                        prodaja += ", kartica: " + Math.Round(kartica, 2);

                                        string cmd1 = "C" + Math.Round((iznos - kartica), 2);
                                        Komanda com1 = new Komanda("0x35", cmd1);
                                        commands.Add(com1);
                                        prodaja += ", cek: " + Math.Round(cek, 2);
                                    }
                                    else
                                    {
                                        // In this branch the amounts are sent as entered, without
                                        // comparison to iznos. For example, iznos 100 with card 30
                                        // and cash 100 gives D30 followed by P100.
                                        if (kartica > 0m)
                                        {
                                            string cmd = "D" + Math.Round(kartica, 2);
                                            Komanda com = new Komanda("0x35", cmd);
                                            commands.Add(com);
                                            prodaja += ", kartica: " + Math.Round(kartica, 2);
                                        }

                                        if (cek > 0m)
                                        {
                                            string cmd = "C" + Math.Round(cek, 2);
                                            Komanda com = new Komanda("0x35", cmd);
                                            commands.Add(com);
                                            prodaja += ", cek: " + Math.Round(cek, 2);
                                        }

                                        if (gotovina > 0m)
                                        {
                                            string cmd = "P" + Math.Round(gotovina, 2);
                                            Komanda com = new Komanda("0x35", cmd);
                                            commands.Add(com);
                                            prodaja += ", gotovina: " + Math.Round(gotovina, 2);
                                        }
                                    }

                                    // The summary shows the rounded item total, not the sum of the
                                    // payments.
                                    prodaja += ", iznos: " + Math.Round(iznos, 2);
                                    //clear
                                    Komanda command1 = new Komanda("0x35");
                                    commands.Add(command1);
                                    //close
                                    Komanda command2 = new Komanda("0x38");
                                    // InsertCommands looks for this 0x38 code to decide whether to
                                    // record the file name in Program.nazivi.
                                    commands.Add(command2);
                                    //enable keyboard
                                    Komanda command3 = new Komanda("0x71");
                                    commands.Add(command3);

                                    prodaja += " => zatvaranje fiskalnog";
                                    ok = true;
                                }
                                else
                                    Program.WriteToLogFile("greska: " + sintaksnaGreska);
                            }
                        }
                        else
                        {
                            sintaksnaGreska += "prazan file";
                            Program.WriteToLogFile("greska if 3: " + sintaksnaGreska);
                        }
                    }
                    else
                    {
                        sintaksnaGreska += "prazan file";
                        Program.WriteToLogFile("greska if 3: " + sintaksnaGreska);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves ok false. If no message was set before the exception,
                // the .err reply CheckFiles writes will be empty.
                Program.WriteToLogFile("Greska, RowsToCommand: " + ex.Message);
            }
            return ok;
        }

        /// <summary>
        /// Maps one command-file row to printer commands by its upper-cased leading keyword. The
        /// first matching keyword wins, so the order of the tests matters for prefixes that share
        /// letters. It returns true for a recognized row and false for a blank or unknown one; only
        /// an unknown or malformed row also sets sintaksnaGreska.
        /// </summary>
        private bool CommRowToCommand(string row)
        {
            bool ok = false;
            if (row != null && row != "" && row.Trim() != "")
            {
                row = row.Trim();
                // DNEVNI and REP-Z both queue the 0x45 report with data "0A" followed by the 0x6B
                // "D" delete. The row only has to start with the keyword, so text after it is
                // ignored.
                if (row.ToUpper().StartsWith("DNEVNI") || row.ToUpper().StartsWith("REP-Z"))
                {
                    Komanda command = new Komanda("0x45", "0A");//PRINT
                    commands.Add(command);

                    Komanda command1 = new Komanda("0x6B", "D");//DELETE ARTIKLE
                    commands.Add(command1);
                    
                    ok = true;
                    cmd += ", dnevni, brisanje baze";
                }
                else if (row.ToUpper().StartsWith("PRESEK") || row.ToUpper().StartsWith("REP-X"))
                {
                    // PRESEK and REP-X queue 0x45 with data "2". This shares the report code with
                    // DNEVNI but not the follow-up delete.
                    Komanda command = new Komanda("0x45", "2");
                    commands.Add(command);

                    ok = true;
                    cmd += ", presek";
                }
                else if (row.ToUpper().StartsWith("REP79") || row.ToUpper().StartsWith("PERIOD"))
                {
                    string tmp = "";
                    // The prefix is cut by length, five characters for REP79 and six for PERIOD,
                    // before the remaining text is cleaned of spaces and dashes.
                    if (row.StartsWith("REP79"))
                        tmp = row.Substring(5);
                    else
                        tmp = row.Substring(6);

                    tmp = tmp.Trim();
                    tmp = tmp.Replace(" ", "");
                    tmp = tmp.Replace("-", "");
                    // After spaces and dashes are removed, exactly 12 characters must remain. They
                    // are sent as two six-character parts, e.g. "111111-222222" becomes
                    // "111111,222222". Any other length is a syntax error.
                    if (tmp.Length == 12)
                    {
                        string date1 = tmp.Substring(0, 6);
                        string date2 = tmp.Substring(6);
                        string dates = date1 + "," + date2;
                        Komanda command = new Komanda("0x4F", dates);
                        commands.Add(command);

                        ok = true;
                        cmd += ", periodicni " + date1 + "-" + date2;
                    }
                    else
                    {
                        sintaksnaGreska = "Sintaksna greška: " + row;
                        ok = false;
                    }
                }
                else if (row.ToUpper().StartsWith("ART") || row.ToUpper().StartsWith("REP111"))
                {
                    // ART and REP111 send 0x6F with data "0". Note that any row starting with ART,
                    // for example ARTIKLI, also matches.
                    Komanda command = new Komanda("0x6F", "0");
                    commands.Add(command);

                    ok = true;
                    cmd += ", artikli";
                }
                else if (row.ToUpper().StartsWith("BEEP"))
                {
                    // BEEP sends 0x50 with no data.
                    Komanda command = new Komanda("0x50");
                    commands.Add(command);

                    ok = true;
                    cmd += ", zvucni";
                }
                else if (row.ToUpper().StartsWith("DRAW") || row.ToUpper().StartsWith("CMD106"))
                {
                    // DRAW and CMD106 send 0x6A with data "15".
                    Komanda command = new Komanda("0x6A", "15");
                    commands.Add(command);

                    ok = true;
                    cmd += ", fioka";
                }
                else if (row.ToUpper().StartsWith("DSP47") || row.ToUpper().StartsWith("ROWD1"))
                {
                    // Both DSP47 and ROWD1 are five characters long, so the text starts right
                    // after either one. It is trimmed and cut to 20 characters; for example "DSP47
                    // Hello" sends "Hello".
                    string tmp = row.Substring(5);
                    tmp = tmp.Trim();
                    if (tmp.Length > 20)
                        tmp = tmp.Substring(0, 20);

                    string text = tmp;
                    Komanda command = new Komanda("0x2F", text);
                    commands.Add(command);

                    ok = true;
                    cmd = cmd + ", displej gornji: " + text;
                }
                else if (row.ToUpper().StartsWith("DSP35") || row.ToUpper().StartsWith("ROWD2"))
                {
                    // The same text rule as the 0x2F branch above, but the text is sent with code
                    // 0x23.
                    string tmp = row.Substring(5);

                    tmp = tmp.Trim();
                    if (tmp.Length > 20)
                        tmp = tmp.Substring(0, 20);

                    string text = tmp;
                    Komanda command = new Komanda("0x23", text);
                    commands.Add(command);

                    ok = true;
                    cmd = cmd + ", displej gornji: " + text;
                }
                else if (row.ToUpper().StartsWith("DEL-ART"))
                {
                    // DEL-ART sends only the 0x6B "D" delete that DNEVNI also queues, without the
                    // report.
                    Komanda command = new Komanda("0x6B", "D");
                    commands.Add(command);

                    ok = true;
                    cmd += ", brisanje baze";
                }
                else if (row.ToUpper().StartsWith("FISCAL"))
                {
                    // FISCAL sends 0x63 with no data.
                    Komanda command = new Komanda("0x63");
                    commands.Add(command);

                    ok = true;
                    cmd += ", FISCAL";
                }
                else if (row.ToUpper().StartsWith("DNEVNO"))
                {
                    // DNEVNO queues 0x6E, 0x40 and 0x41 in that order. It also sets the global
                    // Program.dnevno, which this class only writes and never reads.
                    Komanda command1 = new Komanda("0x6E");
                    commands.Add(command1);

                    Komanda command = new Komanda("0x40");
                    commands.Add(command);

                    Komanda command2 = new Komanda("0x41");
                    commands.Add(command2);

                    ok = true;
                    cmd += ", DNEVNO";
                    Program.dnevno = true;
                }
                else
                {
                    // An unknown keyword stores the whole row in the message, and the caller then
                    // skips every later row of the file.
                    sintaksnaGreska = "Sintaksna greška: " + row;
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Adds one 0x2A print-line command per text row, cut to Program.brojKaraktera characters.
        /// An empty row still produces a 0x2A with empty text, so blank lines keep their place on
        /// the receipt.
        /// </summary>
        private void TextRowToCommand(string row)
        {
            if (row != null)
            {
                string newRow = row;
                if (newRow.Length > Program.brojKaraktera)
                    newRow = newRow.Substring(0, Program.brojKaraktera);

                string text = newRow;
                Komanda command = new Komanda("0x2A", text);
                commands.Add(command);

                txt += "@" + text;
            }
        }

        /// <summary>
        /// Parses one sale-file row into fields or into item commands in prodajaTemp. Errors are
        /// reported only by setting sintaksnaGreska. Row kinds are tested in this order: payments,
        /// cashier name, USER_ID, footer, and otherwise an item line.
        /// </summary>
        private bool ProdajaRowToCommand(string row)
        {
            Program.WriteToLogFile("row: " + row);
            bool ok = false;
            // The decimal symbol is refreshed from the current culture for every row. Each number
            // is then normalised by swapping ',' and '.' to that symbol before decimal.TryParse,
            // which also uses the current culture. For example, with ',' as the separator, "12.50"
            // becomes "12,50" and parses as 12.5.
            Program.decimalSymbol = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // END_OF_SALE and END_OF_PAY marker rows are skipped just like blank rows.
            if (row != null && row != "" && row.Trim() != "" && !row.ToUpper().StartsWith("END_OF_SALE") && !row.ToUpper().StartsWith("END_OF_PAY"))
            {
                // For prefixed payment rows the amount is the last space-separated token, and
                // repeated rows of one kind add up. For example, "CARD 10" and "PAY_DEBIT 5" give
                // kartica 15. A row that only ends in CASH has its amount in front of the word
                // instead.
                if (row.ToUpper().StartsWith("KARTICA") || row.ToUpper().StartsWith("CARD") || row.ToUpper().StartsWith("PAY_DEBIT") || row.ToUpper().StartsWith("CHEK") || row.ToUpper().StartsWith("CHEQUE") || row.ToUpper().StartsWith("PAY_CHEQUE") || row.ToUpper().StartsWith("GOTOVINA") || row.ToUpper().StartsWith("CASH") || row.ToUpper().StartsWith("PAY_CASH") || row.ToUpper().EndsWith("CASH"))
                {
                    string value = row.Trim();
                    string[] tmp = value.Split(new char[] { ' ' });
                    value = tmp[tmp.Length - 1];
                    if (Program.decimalSymbol == '.')
                        value = value.Replace(',', '.');
                    else
                        value = value.Replace('.', ',');

                    if (row.ToUpper().StartsWith("KARTICA") || row.ToUpper().StartsWith("CARD") || row.ToUpper().StartsWith("PAY_DEBIT"))
                    {
                        decimal vrednost = 0;
                        bool parsed = decimal.TryParse(value, out vrednost);
                        if (parsed)
                            kartica = kartica + vrednost;
                        else
                            sintaksnaGreska = "Pogrešno definisana komanda plaćanja: " + row;
                    }

                    else if (row.ToUpper().StartsWith("CHEK") || row.ToUpper().StartsWith("CHEQUE") || row.ToUpper().StartsWith("PAY_CHEQUE"))
                    {
                        decimal vrednost = 0;
                        bool parsed = decimal.TryParse(value, out vrednost);
                        if (parsed)
                            cek = cek + vrednost;
                        else
                            sintaksnaGreska = "Pogrešno definisana komanda plaćanja: " + row;
                    }

                    else if (row.ToUpper().StartsWith("GOTOVINA") || row.ToUpper().StartsWith("CASH") || row.ToUpper().StartsWith("PAY_CASH"))
                    {
                        decimal vrednost = 0;
                        bool parsed = decimal.TryParse(value, out vrednost);
                        if (parsed)
                            gotovina = gotovina + vrednost;
                        else
                            sintaksnaGreska = "Pogrešno definisana komanda plaćanja: " + row;
                    }

                    else if (row.ToUpper().EndsWith("CASH"))
                    {
                        value = row.Trim();
                        value = value.Replace("CASH", "");
                        if (Program.decimalSymbol == '.')
                            value = value.Replace(',', '.');
                        else
                            value = value.Replace('.', ',');

                        decimal vrednost = 0;
                        bool parsed = decimal.TryParse(value, out vrednost);
                        if (parsed)
                            gotovina = gotovina + vrednost;
                        else
                            sintaksnaGreska = "Pogrešno definisana komanda plaćanja: " + row;
                    }
                }
                else if (row.ToUpper().StartsWith("USER_NAME") || row.ToUpper().StartsWith("KASIR"))
                {
                    string name = "";
                    row = row.Trim();
                    if (row.ToUpper().StartsWith("KASIR"))
                        name = row.Substring(5);
                    else
                        name = row.Substring(9);

                    name = name.Trim();
                    if (!pantheonFile && name != "")
                    {
                        string prvi = name.Substring(0, 1);
                        int prvii;
                        if (int.TryParse(prvi, out prvii))
                        {
                            name = name.Substring(1, name.Length - 1);
                            kasirNum = prvii.ToString();
                        }
                    }

                    if (name.Length > 18)
                        name = name.Substring(0, 18);

                    kasir = name;
                }
                else if (row.ToUpper().StartsWith("USER_ID"))
                {
                    row = row.Trim();
                    string name = row.Substring(7);//user_id
                    name = name.Trim();
                    int prvii;
                    if (int.TryParse(name, out prvii))
                    {
                        kasirNum = prvii.ToString();
                    }
                }
                else if (row.ToUpper().StartsWith("FOOTER") || row.ToUpper().StartsWith("REKLAMA") || row.ToUpper().StartsWith("ADVERT"))
                {
                    try
                    {
                        row = row.Trim();
                        string temp = "";
                        if (row.ToUpper().StartsWith("FOOTER") || row.ToUpper().StartsWith("ADVERT"))
                            temp = row.Substring(6);

                        else
                            temp = row.Substring(7);

                        // TrimStart with an empty array trims white space. The following
                        // TrimStart('_') removes only underscores, so the digit must follow the
                        // underscores directly.
                        temp = temp.TrimStart(new char[] { });
                        temp = temp.TrimStart('_');
                        string prvi = temp.Substring(0, 1);
                        int prvii, drugii;
                        if (int.TryParse(prvi, out prvii))
                        {
                            temp = temp.Substring(1, temp.Length - 1);
                            temp = temp.TrimStart(new char[] { });
                            string drugi = temp.Substring(0, 1);
                            if (int.TryParse(drugi, out drugii))
                            {
                                temp = temp.Substring(1, temp.Length - 1);
                                temp = temp.TrimStart(new char[] { });
                            }

                            // The digit 0, any digit from 5 to 9, or a first character that is not
                            // a digit all set an error. Empty text after the prefix makes
                            // Substring throw, which the catch below turns into the same
                            // "undefined line" message.
                            switch (prvii)
                            {
                                case 1:
                                    if (temp.Length > Program.brojKaraktera)
                                        Red6 = temp.Substring(0, Program.brojKaraktera);
                                    else
                                        Red6 = temp;
                                    break;

                                case 2:
                                    if (temp.Length > Program.brojKaraktera)
                                        Red7 = temp.Substring(0, Program.brojKaraktera);
                                    else
                                        Red7 = temp;
                                    break;

                                case 3:
                                    if (temp.Length > Program.brojKaraktera)
                                        Red8 = temp.Substring(0, Program.brojKaraktera);
                                    else
                                        Red8 = temp;
                                    break;

                                case 4:
                                    if (temp.Length > Program.brojKaraktera)
                                        Red9 = temp.Substring(0, Program.brojKaraktera);
                                    else
                                        Red9 = temp;
                                    break;

                                default:
                                    sintaksnaGreska = "Pogrešno definisan red reklame: " + row;
                                    break;
                            }
                        }

                        else
                            sintaksnaGreska = "Nedefinisan red za reklamu: " + row;
                    }
                    catch (Exception ex)
                    {
                        sintaksnaGreska = "Nedefinisan red za reklamu: " + row;
                        Program.WriteToLogFile("Nedefinisan red za reklamu: " + row + " | exception: " + ex.Message);
                    }
                }
                else//poreska, barkod/plu, naziv, cena i kolicina
                {
                    try
                    {
                        string temp = row.Trim();
                        temp = temp.Trim();
                        // A row without any space has no barkod field, so it falls to the barkod
                        // error at the end of this branch.
                        int space = temp.IndexOf(' ');
                        if (space > -1)
                        {
                            string barkod = temp.Substring(0, space);
                            temp = temp.Substring(space);
                            temp = temp.TrimStart(new char[] { });
                            string poreskaS = temp.Substring(0, 1);
                            int poreska = -1;
                            // The tax digit must be from 0 to 8 and is also an index into
                            // Program.poreskeStope. An index past the end of that list throws, and
                            // the catch at the end of this branch only logs it. Because TrimStart
                            // runs after the digit is taken, "2Milk" and "2 Milk" parse the same
                            // way.
                            if (int.TryParse(poreskaS, out poreska) && poreska < 9)
                            {
                                temp = temp.Substring(1, temp.Length - 1);
                                temp = temp.TrimStart(new char[] { });
                                // In USER_ID files the last token is the discount and is removed
                                // here, so the quantity is found next.
                                if (pantheonFile)
                                    temp = ChangePantheonFile(temp);

                                temp = temp.TrimEnd(new char[] { });
                                // Reversing makes the last token (the quantity) come first, so
                                // IndexOf(' ') can split it off. Each part is reversed back before
                                // use.
                                string data = Reverse(temp);


                                int space1 = data.IndexOf(' ');
                                // A row with only one token left after the tax digit has no
                                // quantity, and is rejected as a malformed item.
                                if (space1 > -1)
                                {
                                    string part = data.Substring(0, space1);
                                    string kolicina = Reverse(part);
                                    if (Program.decimalSymbol == '.')
                                        kolicina = kolicina.Replace(',', '.');
                                    else
                                        kolicina = kolicina.Replace('.', ',');

                                    // A quantity with a separator may have at most three decimals.
                                    // In "1,2345" the separator is at index 1 and the length 6 is
                                    // more than 5, so it is rejected. Quantities without a
                                    // separator take the whole-number branch further down, which
                                    // repeats the price and item logic below.
                                    if (kolicina.Contains(Program.decimalSymbol))
                                    {
                                        int dec1 = kolicina.IndexOf(Program.decimalSymbol);

                                        if (kolicina.Length <= (dec1 + 4))
                                        {
                                            decimal kolicinaVrednost = 0;

                                            if (decimal.TryParse(kolicina, out kolicinaVrednost))
                                            {
                                                // Limits depend on whether the quantity has a
                                                // fraction: a fractional quantity must be below
                                                // 99999.999 and a whole one below 999999. For
                                                // example, 1.5 passes, 100000.5 fails and 999999
                                                // fails.
                                                decimal decimala = kolicinaVrednost % 1;
                                                bool ok1 = false;
                                                if (decimala > 0)
                                                {
                                                    if (kolicinaVrednost < 99999.999m)
                                                        ok1 = true;
                                                }
                                                else
                                                {
                                                    if (kolicinaVrednost < 999999)
                                                        ok1 = true;
                                                }

                                                if (ok1)
                                                {
                                                    // What remains is the reversed price and
                                                    // description; the first token is the reversed
                                                    // price.
                                                    data = data.Substring(space1);//cena IOpis
                                                    data = data.Trim();
                                                    int space2 = data.IndexOf(' ');
                                                    string cena = "";
                                                    // With no further space there is no description. The
                                                    // price is still parsed, and the description error
                                                    // is set after the price checks.
                                                    if (space2 > -1)
                                                        cena = data.Substring(0, space2);//cena
                                                    else
                                                        cena = data;

                                                    string revCena = Reverse(cena);
                                                    if (Program.decimalSymbol == '.')
                                                        revCena = revCena.Replace(',', '.');
                                                    else
                                                        revCena = revCena.Replace('.', ',');

                                                    // A price with a separator may have at most two
                                                    // decimals. "12,345" has the separator at index 2
                                                    // and length 6, which is more than 5, so it is
                                                    // rejected. A price without a separator takes the
                                                    // else branch below, which has no decimal check.
                                                    if (revCena.Contains(Program.decimalSymbol))
                                                    {
                                                        int dec = revCena.IndexOf(Program.decimalSymbol);

                                                        //provera za broj karaktera posle decimalnog zareza
                                                        if (revCena.Length <= (dec + 3))
                                                        {
                                                            decimal cena1 = 0m;
                                                            if (decimal.TryParse(revCena, out cena1))
                                                            {
                                                                // The discount from ChangePantheonFile is applied
                                                                // before the limits. A "-" sign gives price × (1 −
                                                                // rabat) and "+" gives price × (1 + rabat); for
                                                                // example, price 100 with "-10" becomes 90 and with
                                                                // "+5" becomes 105.
                                                                if (pantheonFile)
                                                                {
                                                                    if (rabatSign == "-")
                                                                        cena1 = cena1 * (1 - rabat);
                                                                    else
                                                                        cena1 = cena1 * (1 + rabat);
                                                                }

                                                                // The price limit and the zero check only set the
                                                                // message. The checks that follow can replace it or
                                                                // go on to build the row's commands, but any
                                                                // non-empty message still fails the whole file in
                                                                // RowsToCommands.
                                                                if (cena1 > 21000000)
                                                                    sintaksnaGreska = "Prevelika cena artikla: " + row;
                                                                else if (cena1 == 0)
                                                                    sintaksnaGreska = "Pogrešno definisana cena (vrednost cene mora biti veća od 0): " + row;

                                                                // iznos grows before the description, tax and size
                                                                // checks, so it is the sum over every row that got
                                                                // this far.
                                                                iznos = iznos + (cena1 * kolicinaVrednost);

                                                                if (space2 < 0)
                                                                    sintaksnaGreska = "Pogrešno definisan opis: " + row;
                                                                else if (!Program.poreskeStope[poreska].Definisana)
                                                                    sintaksnaGreska = "Nedefinisana poreska stopa: " + row;
                                                                else if (kolicinaVrednost * cena1 > maxValue)
                                                                    sintaksnaGreska = "Prevelik iznos (iznos * količina = " + Math.Round((cena1 * kolicinaVrednost), 2) + "): " + row;
                                                                else
                                                                {
                                                                    data = data.Substring(space2);
                                                                    data = data.Trim();
                                                                    // The reversed remainder is turned back into the
                                                                    // description and cut to the printer line length,
                                                                    // Program.brojKaraktera.
                                                                    string opis = Reverse(data);

                                                                    if (opis.Length > Program.brojKaraktera)
                                                                        opis = opis.Substring(0, Program.brojKaraktera);

                                                                    //PLU-----------------------------
                                                                    int plu = Database.GetPLU(opis, poreska, cena1);
                                                                    
                                                                    if (plu > 0)
                                                                    {
                                                                        // The quantity is written with '.' whatever the
                                                                        // culture, and the decimal keeps its scale. For
                                                                        // example, PLU 17 with quantity "2,000" gives
                                                                        // "S+17*2.000".
                                                                        string cmd = "S+" + plu + "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                        Komanda com = new Komanda("0x34", cmd);
                                                                        prodajaTemp.Add(com);
                                                                    }
                                                                    else
                                                                    {
                                                                        //PLU does not exist, so we need to insert that one to plu table and to get new plu
                                                                        //CLEAR
                                                                        Komanda com = new Komanda("0x6B", "X");
                                                                        prodajaTemp.Add(com);

                                                                        //Insert into DB--------------
                                                                        string cmd = "P" + Program.poreskeStope[poreska].Oznaka;
                                                                        string param = "," + cena1.ToString().Replace(',', '.') + "," + opis;
                                                                        Komanda com1 = new Komanda("0x6B", cmd, param);
                                                                        prodajaTemp.Add(com1);

                                                                        //Sales article by PLU----------
                                                                        cmd = "S+";
                                                                        string param1 = "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                        com = new Komanda("0x34", cmd, param1);
                                                                        prodajaTemp.Add(com);

                                                                        brojStavkiNaRacunu += 1;
                                                                    }

                                                                    prodaja += ", barkod: " + barkod;
                                                                    prodaja += ", poreska: " + poreska;
                                                                    prodaja += ", opis: " + opis;
                                                                    prodaja += ", cena: " + cena1;
                                                                    prodaja += ", kolicina: " + kolicinaVrednost;
                                                                }
                                                            }
                                                            else
                                                                sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                        }
                                                        else
                                                            sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                    }
                                                    else
                                                    {
                                                        // Price without a separator, for example "90". This
                                                        // is the same sequence as the branch above except
                                                        // that there is no check on the number of decimals.
                                                        decimal cena1 = 0m;
                                                        if (decimal.TryParse(revCena, out cena1))
                                                        {
                                                            if (pantheonFile)
                                                            {
                                                                if (rabatSign == "-")
                                                                    cena1 = cena1 * (1 - rabat);
                                                                else
                                                                    cena1 = cena1 * (1 + rabat);
                                                            }

                                                            if (cena1 > 21000000)
                                                                sintaksnaGreska = "Prevelika cena artikla: " + row;
                                                            else if (cena1 == 0)
                                                                sintaksnaGreska = "Pogrešno definisana cena (vrednost cene mora biti veća od 0): " + row;

                                                            iznos = iznos + (cena1 * kolicinaVrednost);

                                                            if (space2 < 0)
                                                                sintaksnaGreska = "Pogrešno definisan opis: " + row;
                                                            else if (!Program.poreskeStope[poreska].Definisana)
                                                                sintaksnaGreska = "Nedefinisana poreska stopa: " + row;
                                                            else if (kolicinaVrednost * cena1 > maxValue)
                                                                sintaksnaGreska = "Prevelik iznos (iznos * količina = " + Math.Round((cena1 * kolicinaVrednost), 2) + "): " + row;
                                                            else
                                                            {
                                                                data = data.Substring(space2);
                                                                data = data.Trim();
                                                                string opis = Reverse(data);

                                                                if (opis.Length > Program.brojKaraktera)
                                                                    opis = opis.Substring(0, Program.brojKaraktera);

                                                                //PLU-----------------------------
                                                                int plu = Database.GetPLU(opis, poreska, cena1);
                                                                if (plu > 0)
                                                                {
                                                                    string cmd = "S+" + plu + "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                    Komanda com = new Komanda("0x34", cmd);
                                                                    prodajaTemp.Add(com);
                                                                }
                                                                else
                                                                {
                                                                    //PLU does not exist, so we need to insert that one to plu table and to get new plu
                                                                    //CLEAR
                                                                    Komanda com = new Komanda("0x6B", "X");
                                                                    prodajaTemp.Add(com);

                                                                    //Insert into DB--------------
                                                                    string cmd = "P" + Program.poreskeStope[poreska].Oznaka;
                                                                    string param = "," + cena1.ToString().Replace(',', '.') + "," + opis;
                                                                    Komanda com1 = new Komanda("0x6B", cmd, param);
                                                                    prodajaTemp.Add(com1);

                                                                    //Sales article by PLU----------
                                                                    cmd = "S+";
                                                                    string param1 = "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                    com = new Komanda("0x34", cmd, param1);
                                                                    prodajaTemp.Add(com);

                                                                    brojStavkiNaRacunu += 1;
                                                                }

                                                                prodaja += ", barkod: " + barkod;
                                                                prodaja += ", poreska: " + poreska;
                                                                prodaja += ", opis: " + opis;
                                                                prodaja += ", cena: " + cena1;
                                                                prodaja += ", kolicina: " + kolicinaVrednost;
                                                            }
                                                        }
                                                        else
                                                            sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                    }
                                                }
                                                else
                                                    sintaksnaGreska = "Prevelika vrednost količine: " + row;
                                            }
                                            else
                                                sintaksnaGreska = "Pogrešno definisana količina: " + row;
                                        }
                                        else
                                            sintaksnaGreska = "Pogrešno definisana količina: " + row;
                                    }
                                    else
                                    {
                                        // Whole-number quantity, for example "3". This branch
                                        // repeats the price and item handling of the
                                        // fractional-quantity branch above.
                                        decimal kolicinaVrednost = 0;

                                        if (decimal.TryParse(kolicina, out kolicinaVrednost))
                                        {
                                            decimal decimala = kolicinaVrednost % 1;
                                            bool ok1 = false;
                                            if (decimala > 0)
                                            {
                                                if (kolicinaVrednost < 99999.999m)
                                                    ok1 = true;
                                            }
                                            else
                                            {
                                                if (kolicinaVrednost < 999999)
                                                    ok1 = true;
                                            }

                                            if (ok1)
                                            {
                                                // As in the fractional branch, the reversed price
                                                // comes first in what remains.
                                                data = data.Substring(space1);//cena IOpis
                                                data = data.Trim();
                                                int space2 = data.IndexOf(' ');
                                                string cena = "";
                                                if (space2 > -1)
                                                    cena = data.Substring(0, space2);//cena
                                                else
                                                    cena = data;

                                                string revCena = Reverse(cena);
                                                if (Program.decimalSymbol == '.')
                                                    revCena = revCena.Replace(',', '.');
                                                else
                                                    revCena = revCena.Replace('.', ',');

                                                if (revCena.Contains(Program.decimalSymbol))
                                                {
                                                    int dec = revCena.IndexOf(Program.decimalSymbol);

                                                    //provera za broj karaktera posle decimalnog zareza
                                                    if (revCena.Length <= (dec + 3))
                                                    {
                                                        decimal cena1 = 0m;
                                                        if (decimal.TryParse(revCena, out cena1))
                                                        {
                                                            // Same discount rule as above: the sign decides
                                                            // between subtracting and adding rabat.
                                                            if (pantheonFile)
                                                            {
                                                                if (rabatSign == "-")
                                                                    cena1 = cena1 * (1 - rabat);
                                                                else
                                                                    cena1 = cena1 * (1 + rabat);
                                                            }

                                                            if (cena1 > 21000000)
                                                                sintaksnaGreska = "Prevelika cena artikla: " + row;
                                                            else if (cena1 == 0)
                                                                sintaksnaGreska = "Pogrešno definisana cena (vrednost cene mora biti veća od 0): " + row;

                                                            iznos = iznos + (cena1 * kolicinaVrednost);

                                                            if (space2 < 0)
                                                                sintaksnaGreska = "Pogrešno definisan opis: " + row;
                                                            else if (!Program.poreskeStope[poreska].Definisana)
                                                                sintaksnaGreska = "Nedefinisana poreska stopa: " + row;
                                                            else if (kolicinaVrednost * cena1 > maxValue)
                                                                sintaksnaGreska = "Prevelik iznos (iznos * količina = " + Math.Round((cena1 * kolicinaVrednost), 2) + "): " + row;
                                                            else
                                                            {
                                                                data = data.Substring(space2);
                                                                data = data.Trim();
                                                                string opis = Reverse(data);

                                                                if (opis.Length > Program.brojKaraktera)
                                                                    opis = opis.Substring(0, Program.brojKaraktera);

                                                                //PLU-----------------------------
                                                                int plu = Database.GetPLU(opis, poreska, cena1);
                                                                // Existing PLU: one 0x34 sale line.
                                                                if (plu > 0)
                                                                {
                                                                    string cmd = "S+" + plu + "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                    Komanda com = new Komanda("0x34", cmd);
                                                                    prodajaTemp.Add(com);
                                                                }
                                                                else
                                                                {
                                                                    //PLU does not exist, so we need to insert that one to plu table and to get new plu
                                                                    //CLEAR
                                                                    Komanda com = new Komanda("0x6B", "X");
                                                                    prodajaTemp.Add(com);

                                                                    //Insert into DB--------------
                                                                    string cmd = "P" + Program.poreskeStope[poreska].Oznaka;
                                                                    string param = "," + cena1.ToString().Replace(',', '.') + "," + opis;
                                                                    Komanda com1 = new Komanda("0x6B", cmd, param);
                                                                    prodajaTemp.Add(com1);

                                                                    //Sales article by PLU----------
                                                                    cmd = "S+";
                                                                    string param1 = "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                    com = new Komanda("0x34", cmd, param1);
                                                                    prodajaTemp.Add(com);

                                                                    brojStavkiNaRacunu += 1;
                                                                }

                                                                prodaja += ", barkod: " + barkod;
                                                                prodaja += ", poreska: " + poreska;
                                                                prodaja += ", opis: " + opis;
                                                                prodaja += ", cena: " + cena1;
                                                                prodaja += ", kolicina: " + kolicinaVrednost;
                                                            }
                                                        }
                                                        else
                                                            sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                    }
                                                    else
                                                        sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                }
                                                else
                                                {
                                                    // Whole quantity with a price that has no separator,
                                                    // which is the last of the four quantity and price
                                                    // combinations.
                                                    decimal cena1 = 0m;
                                                    if (decimal.TryParse(revCena, out cena1))
                                                    {
                                                        if (pantheonFile)
                                                        {
                                                            if (rabatSign == "-")
                                                                cena1 = cena1 * (1 - rabat);
                                                            else
                                                                cena1 = cena1 * (1 + rabat);
                                                        }
                                                        if (cena1 > 21000000)
                                                            sintaksnaGreska = "Prevelika cena artikla: " + row;
                                                        else if (cena1 == 0)
                                                            sintaksnaGreska = "Pogrešno definisana cena (vrednost cene mora biti veća od 0): " + row;

                                                        iznos = iznos + (cena1 * kolicinaVrednost);

                                                        if (space2 < 0)
                                                            sintaksnaGreska = "Pogrešno definisan opis: " + row;
                                                        else if (!Program.poreskeStope[poreska].Definisana)
                                                            sintaksnaGreska = "Nedefinisana poreska stopa: " + row;
                                                        else if (kolicinaVrednost * cena1 > maxValue)
                                                            sintaksnaGreska = "Prevelik iznos (iznos * količina = " + Math.Round((cena1 * kolicinaVrednost), 2) + "): " + row;
                                                        else
                                                        {
                                                            data = data.Substring(space2);
                                                            data = data.Trim();
                                                            string opis = Reverse(data);

                                                            if (opis.Length > Program.brojKaraktera)
                                                                opis = opis.Substring(0, Program.brojKaraktera);

                                                            //PLU-----------------------------
                                                            int plu = Database.GetPLU(opis, poreska, cena1);
                                                            // Existing PLU: one 0x34 line with the quantity
                                                            // written using '.'.
                                                            if (plu > 0)
                                                            {
                                                                string cmd = "S+" + plu + "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                Komanda com = new Komanda("0x34", cmd);
                                                                prodajaTemp.Add(com);
                                                            }
                                                            else
                                                            {
                                                                //PLU does not exist, so we need to insert that one to plu table and to get new plu
                                                                //CLEAR
                                                                Komanda com = new Komanda("0x6B", "X");
                                                                prodajaTemp.Add(com);

                                                                //Insert into DB--------------
                                                                string cmd = "P" + Program.poreskeStope[poreska].Oznaka;
                                                                string param = "," + cena1.ToString().Replace(',', '.') + "," + opis;
                                                                Komanda com1 = new Komanda("0x6B", cmd, param);
                                                                prodajaTemp.Add(com1);

                                                                //Sales article by PLU----------
                                                                cmd = "S+";
                                                                string param1 = "*" + kolicinaVrednost.ToString().Replace(',', '.');
                                                                com = new Komanda("0x34", cmd, param1);
                                                                prodajaTemp.Add(com);

                                                                brojStavkiNaRacunu += 1;
                                                            }

                                                            prodaja += ", barkod: " + barkod;
                                                            prodaja += ", poreska: " + poreska;
                                                            prodaja += ", opis: " + opis;
                                                            prodaja += ", cena: " + cena1;
                                                            prodaja += ", kolicina: " + kolicinaVrednost;
                                                        }
                                                    }
                                                    else
                                                        sintaksnaGreska = "Pogrešno definisana cena: " + row;
                                                }
                                            }
                                            else
                                                sintaksnaGreska = "Prevelika vrednost količine: " + row;
                                        }
                                        else
                                            sintaksnaGreska = "Pogrešno definisana količina: " + row;
                                    }
                                }
                                else
                                    sintaksnaGreska = "Pogrešno definisana stavka: " + row;
                            }
                            else
                                sintaksnaGreska = "Pogrešno definisana poreska stopa: " + row;
                        }
                        else
                        {
                            if (row.Trim() != "")//if readed row is empty screw it! 
                                sintaksnaGreska = "Pogrešno definisan barkod: " + row;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from any step of item parsing end up here and are only
                        // logged; sintaksnaGreska is left as it was.
                        Program.WriteToLogFile("Greska prilikom citanja fajla (poreske null ?): " + ex.Message);
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Writes the reply into the output folder, named after the input minus its last four
        /// characters, with ".ok" or ".err" added. For example "CMD1.txt" gives "CMD1.ok". Each "@"
        /// in the text becomes a line break, and an existing reply of the same name is overwritten.
        /// </summary>
        private void CreateFile(string txt , bool ok)
        {
            string rowss = txt.Replace("@", Environment.NewLine);
            string fn = fileName.Substring(0, fileName.Length - 4);
            string extensa = (ok)? ".ok" : ".err";
            StreamWriter sw = new StreamWriter(Program.podesavanja.Out + "\\" + fn + extensa, false);
            sw.WriteLine(rowss);
            sw.Close();
        }

        /// <summary>
        /// Deletes the current input file and then rewrites settings.txt. If the delete throws, the
        /// settings file is not written and only the log records the failure.
        /// </summary>
        private void DeleteFile()
        {
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();

                File.Delete(Program.podesavanja.In + "\\" + fileName);
                Program.WriteToLogFile("Obrisao file!");
                MakeSettingsFile();

            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("greska prilikom brisanja: " + ex.Message);
            }
        }

        /// <summary>
        /// Queues this file's commands into Program.komande and makes sure the communication thread
        /// runs. It busy-waits until Program.listCommandsLocked is false, then holds the flag while
        /// it adds commands. If the device total would pass maxValue, or the new articles would use
        /// up the PLU slots, it first asks whether to queue a daily report sequence ahead of the
        /// file. A "No" answer queues nothing.
        /// </summary>
        private void InsertCommands()
        {
            while (Program.listCommandsLocked)
            { }
            Program.listCommandsLocked = true;

            // For example, a device total of 999999990 with an iznos of 20 exceeds maxValue.
            // MessageBox.Show blocks the calling thread until the user answers.
            if ((Program.ukupanIznosUUredjaju + iznos) > maxValue)
            {
                DialogResult res = MessageBox.Show("Potrebno je uraditi dnevni izveštaj pre nastavka! Promet prelazi 1 000 000 000 dinara. Da li želite da uradite dnevni izveštaj?", "Brarilor GP-Driver", MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    // On "Yes", the fixed sequence 0x45 "0A", 0x6B "D", 0x40, 0x41, 0x5A, 0x63,
                    // 0x6B "I", 0x53 and 0x77 is queued ahead of the file's own commands.
                    Komanda command = new Komanda("0x45", "0A");//PRINT
                    Program.komande.Add(command);

                    Komanda command1 = new Komanda("0x6B", "D");//DELETE ARTIKLE
                    Program.komande.Add(command1);

                    Komanda command2 = new Komanda("0x40");
                    Program.komande.Add(command2);
                    Komanda command3 = new Komanda("0x41");
                    Program.komande.Add(command3);

                    Komanda command4 = new Komanda("0x5A");//RECALCULATE COMMAND
                    Program.komande.Add(command4);

                    Komanda command5 = new Komanda("0x63");//fiscal
                    Program.komande.Add(command5);

                    Komanda command6 = new Komanda("0x6B", "I");//INSERT ARTIKLI
                    Program.komande.Add(command6);

                    Komanda command7 = new Komanda("0x53");//COPY SETUP BETWEEN PRINTERS
                    Program.komande.Add(command7);

                    Komanda command8 = new Komanda("0x77");//KOMANDA ZA UPIS PODATAKA U NVRAM
                    Program.komande.Add(command8);

                    for (int i = 0; i < commands.Count; ++i)
                        Program.komande.Add(commands[i]);

                    uradjenDnevni = true;
                }
                else
                    uradjenDnevni = false;
            }
            else if ((Program.nextPLU + brojStavkiNaRacunu) >= Program.bazaArtikala)
            {
                DialogResult res = MessageBox.Show("Potrebno je uraditi dnevni izveštaj pre nastavka! Popunjeni svi slobodni PLU-ovi. Da li želite da uradite dnevni izveštaj?", "Brarilor GP-Driver", MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    // The same report sequence as the total-amount case, followed by this file's
                    // commands.
                    Komanda command = new Komanda("0x45", "0A");//PRINT
                    Program.komande.Add(command);

                    Komanda command1 = new Komanda("0x6B", "D");//DELETE ARTIKLE
                    Program.komande.Add(command1);

                    Komanda command2 = new Komanda("0x40");
                    Program.komande.Add(command2);
                    Komanda command3 = new Komanda("0x41");
                    Program.komande.Add(command3);

                    Komanda command4 = new Komanda("0x5A");//RECALCULATE COMMAND
                    Program.komande.Add(command4);

                    Komanda command5 = new Komanda("0x63");//fiscal
                    Program.komande.Add(command5);

                    Komanda command6 = new Komanda("0x6B", "I");//INSERT ARTIKLI
                    Program.komande.Add(command6);

                    Komanda command7 = new Komanda("0x53");//COPY SETUP BETWEEN PRINTERS
                    Program.komande.Add(command7);

                    Komanda command8 = new Komanda("0x77");//KOMANDA ZA UPIS PODATAKA U NVRAM
                    Program.komande.Add(command8);

                    for (int i = 0; i < commands.Count; ++i)
                        Program.komande.Add(commands[i]);

                    uradjenDnevni = true;
                }
                else
                    uradjenDnevni = false;
            }
            else
            {
                // In the normal path the receipt is queued at once. The new-article counter is
                // reset here and again after each file.
                uradjenDnevni = true;
                for (int i = 0; i < commands.Count; ++i)
                    Program.komande.Add(commands[i]);

                brojStavkiNaRacunu = 0;
            }

            // A sale is named before the printer thread can send it: the reply to its receipt's
            // close takes the name.
            if (uradjenDnevni && commands.Exists(k => k.Kod == "0x38"))
                Program.nazivi.Add(fileName);
            // The list lock is released only after commands and, when needed, the file name have
            // been added, so the communication thread sees them together.
            Program.listCommandsLocked = false;

            // Cleared here so that CheckFiles waits for the queued commands to finish before
            // taking the next file.
            Program.allCommandsDone = false;
            if (!Program.commIsAlive)
            {
                //START THREAD
                // Marked alive before it starts: a thread that finishes first clears the mark.
                Program.commIsAlive = true;
                // The thread runs Program.pc.Start, and a new one is created only when commIsAlive
                // is false.
                Program.communication = new Thread(new ThreadStart(Program.pc.Start));
                Program.communication.Start();
            }
        }

        /// <summary>
        /// Starts watching the input folder. Changed, Created and Renamed events all go to
        /// ReadFile; the Renamed handler type fits because RenamedEventArgs derives from
        /// FileSystemEventArgs. Files already waiting are handled at once by a scan under the same
        /// lock the events use.
        /// </summary>
        public void Start()
        {
            watcher = new FileSystemWatcher();
            watcher.Changed += new System.IO.FileSystemEventHandler(ReadFile);
            watcher.Created += new System.IO.FileSystemEventHandler(ReadFile);
            watcher.Renamed += new System.IO.RenamedEventHandler(ReadFile);
            watcher.Path = Program.podesavanja.In;
            // With this many filters, one dropped file can raise several events; the lock and
            // GetFile's empty-folder check make the extra scans find nothing to do.
            watcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime;
            watcher.EnableRaisingEvents = true;

            if (!Program.wasStarted)
                Program.wasStarted = true;

            // CheckFiles processes files only while Started is true.
            Program.podesavanja.Started = true;
            Program.WriteToLogFile("Files start.");
            lock (watcher)
                CheckFiles();
        }

        /// <summary>
        /// Stops event handling, clears Started and then blocks in two-second sleeps until
        /// something sets Started true again. After that it turns events back on and scans.
        /// CheckFiles calls this when Started is false, so that thread stays inside End for the
        /// whole pause.
        /// </summary>
        public void End()
        {
            try
            {
                watcher.EnableRaisingEvents = false;
                Program.podesavanja.Started = false;
                Program.WriteToLogFile("Files end.");
                while (!Program.podesavanja.Started)
                {
                    Thread.Sleep(2000);
                }
                watcher.EnableRaisingEvents = true;
                CheckFiles();
            }
            catch (ArgumentException)
            {
                Program.WriteToLogFile("Greska prilikom zaustavljanja!");
            }
        }

        /// <summary>
        /// Mono raises each watcher event on a thread of its own; the lock lets one scan run at a
        /// time, as the events come one after another on Windows.
        /// </summary>
        private void ReadFile(object sender, FileSystemEventArgs e)
        {
            lock (watcher)
                CheckFiles();
        }

        /// <summary>
        /// Handles at most one file per call and then calls itself to look for the next one, so a
        /// run of files nests one call per file until GetFile finds none. The steps are: wait for
        /// readingFileLocked, read, parse, queue or reply, delete, reset, then wait for
        /// Program.allCommandsDone.
        /// </summary>
        private void CheckFiles()
        {
            if (Program.podesavanja.Started)
            {
                //another thread is reading file, so we need to wait
                while (Program.readingFileLocked)
                { }

                // When GetFile returns false (no file, a non-.txt or .dat file, or a read error),
                // the scan ends here without a reply file.
                bool ok1 = GetFile();

                if (ok1)
                {
                    Thread.Sleep(500);
                    Program.readingFileLocked = true;
                    bool ok = RowsToCommands();

                    // Any parse failure gives a .err reply holding the error text, whatever the
                    // file type.
                    if (!ok)
                    {
                        Program.WriteToLogFile("Odgovor korisniku => " + SintaksnaGreska);
                        CreateFile(sintaksnaGreska , ok);
                    }
                    else
                    {
                        // A file that parsed without error but produced no commands, for example a
                        // command file of blank lines, is not queued, gets no reply and is only
                        // deleted.
                        if (commands.Count > 0)
                        {
                            InsertCommands();
                            // Command and text files always get a reply. It is .ok with empty text
                            // when the commands were queued, and .err when the daily report prompt
                            // was declined.
                            if (fileName.ToUpper().StartsWith("COMMAND") || fileName.ToUpper().StartsWith("CMD") || fileName.ToUpper().StartsWith("TXT") || fileName.ToUpper().StartsWith("TEXT"))
                            {
                                // A file declined at the daily report question was not queued.
                                if (sintaksnaGreska == "" && uradjenDnevni)
                                    CreateFile(sintaksnaGreska , true);
                                else
                                    CreateFile(sintaksnaGreska , false);
                            }

                            else
                            {
                                // Sale files get no reply on success; uradjenDnevni is cleared so
                                // it does not carry over.
                                if (fileName != "" && fileName != " ")
                                {
                                    // A sale file name was recorded in InsertCommands when its
                                    // commands were queued.
                                    uradjenDnevni = false;
                                }
                            }
                        }
                    }

                    Program.WriteToLogFile("Brisanje fajla: " + fileName);
                    // The input is deleted whenever GetFile succeeded, whether or not parsing
                    // worked.
                    DeleteFile();
                    
                    // Per-file state is cleared before the next file. pantheonFile and the discount
                    // fields are not reset here.
                    Anuliraj();
                    // The file lock is released before the wait, so another caller may start
                    // reading while this one waits for the queued commands to be sent.
                    Program.readingFileLocked = false;
                    // Polls every 250 ms until Program.allCommandsDone becomes true. Until then
                    // this thread handles no new file, which keeps one file's commands apart from
                    // the next.
                    while (true)
                    {
                        if (Program.allCommandsDone)
                        {
                            //we can read another file
                            break;
                        }
                        Thread.Sleep(250);
                    }

                    // The next scan starts only after the previous file's commands are reported
                    // done.
                    CheckFiles();
                }
            }
            else
            {
                // When watching has been stopped, the scan becomes the pause in End.
                End();
            }
        }

        /// <summary>
        /// Writes settings.txt to the output folder, one value per line: Program.ibfm, Program.pib,
        /// Program.najvisiUpisUfm, then one line per tax rate. A defined rate is written as its
        /// Procenat with "N2", which follows the current culture (for example 20 gives "20.00" or
        /// "20,00"); an undefined one is written as "**.**".
        /// </summary>
        private void MakeSettingsFile()
        {
            string sett = Program.ibfm + "@";
            sett = sett + Program.pib + "@";
            sett = sett + Program.najvisiUpisUfm + "@";
            for (int i = 0; i < Program.poreskeStope.Count; ++i)
            {
                if (Program.poreskeStope[i].Definisana)
                    sett = sett + Program.poreskeStope[i].Procenat.ToString("N2") + "@";
                else
                    sett += "**.**" + "@";
            }
            // Removes the trailing "@" so the file does not end with an empty line. With no tax
            // rates it removes the one after najvisiUpisUfm.
            sett = sett.Substring(0, sett.Length - 1);

            string rowss = sett.Replace("@", Environment.NewLine);
            string fn = "settings.txt";
            StreamWriter sw = new StreamWriter(Program.podesavanja.Out + "\\" + fn, false);
            sw.WriteLine(rowss);
            sw.Close();
        }

        /// <summary>
        /// Reverses the string character by character. Item parsing uses it to split tokens from
        /// the end of a row with IndexOf.
        /// </summary>
        private string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Resets all per-file fields before the next file. Array.Clear sets each element of rows
        /// to null rather than shortening the array. The summaries cmd, txt and prodaja and the
        /// flag uradjenDnevni are not part of this reset.
        /// </summary>
        private void Anuliraj()
        {
            if (rows != null)
                Array.Clear(rows, 0, rows.Length);
            filePath = "";
            commands.Clear();
            fileName = "";
            sintaksnaGreska = "";
            gotovina = 0;
            kartica = 0;
            cek = 0;
            iznos = 0;
            kasir = "";
            kasirNum = "";
            prodajaTemp.Clear();
            Red6 = "";
            Red7 = "";
            Red8 = "";
            Red9 = "";
            brojStavkiNaRacunu = 0;
        }

        /// <summary>
        /// Takes the last space-separated token of an item row in a USER_ID file as a discount
        /// percent with an optional sign; the sign defaults to "-". A value from 0 up to but not
        /// including 100 is stored as a fraction, and the rest of the row is returned with the
        /// token removed. For example, "Milk 89.99 2 +5" sets rabatSign "+" and rabat 0.05 and
        /// returns "Milk 89.99 2 ".
        /// </summary>
        private string ChangePantheonFile(string temp)
        {
            string ok = temp;
            Program.decimalSymbol = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            try
            {
                string[] kom = ok.Split(new char[] { ' ' });
                string poslednji = kom[kom.Length - 1];
                if (poslednji.StartsWith("+") || poslednji.StartsWith("-"))
                {
                    rabatSign = poslednji.Substring(0, 1);
                    poslednji = poslednji.Substring(1);
                }
                else
                    rabatSign = "-";

                if (Program.decimalSymbol == '.')
                    poslednji = poslednji.Replace(',', '.');
                else
                    poslednji = poslednji.Replace('.', ',');

                // When parsing fails rabat becomes 0, so the token is still removed and the row
                // gets no discount.
                decimal.TryParse(poslednji, out rabat);

                if (rabat >= 0 && rabat < 100)
                {
                    rabat = rabat / 100;
                    ok = "";
                    for (int i = 0; i < kom.Length - 1; ++i)
                        ok = ok + kom[i] + " ";
                }
                else
                    sintaksnaGreska = "Pogrešno definisan procenat: " + temp;
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, ChangePantheonFile: " + ex.Message);
            }
            return ok;
        }

        public string SintaksnaGreska
        {
            get { return sintaksnaGreska; }
            set { sintaksnaGreska = value; }
        }

        private int ShuffleList()
        {
            List<int> item = new List<int>() { 5000, 7000, 12000 }; ;
            List<int> results = new List<int>();
            Random rnd = new Random();
            int rndNumber = 0;

            while (item.Count > 0)
            {
                rndNumber = rnd.Next(0, item.Count);
                results.Add(item[rndNumber]);
                item.RemoveAt(rndNumber);
            }

            return results[0];
        }
    }
}
