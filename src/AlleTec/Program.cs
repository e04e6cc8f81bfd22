/*
 * Makes sure only one copy of the program runs, then opens the main form. Program also holds state
 * shared across the whole process: device status flags, counters, command and article lists, two
 * communication threads, a SQLite connection and device information strings. WriteToLogFile adds
 * timestamped lines to a daily file in a logs folder next to the executable. A lock and a busy
 * flag keep concurrent writers from interleaving.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlleTec.src;
using System.Data.SQLite;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace AlleTec
{
    static class Program
    {
        public static Form1 currentForm;
        public static string ConnectionString;
        public static char decimalSymbol;
        public static List<PoreskaStopa> poreskeStope = new List<PoreskaStopa>();
        public static byte seq = 32; //32 => space

        public static Podesavanja podesavanja = new Podesavanja();
        public static bool opstaGreska = false;
        public static bool neispravanMehanizamSklopaZaStampu = false;
        public static bool nijePovezanSaDisplejem = false;
        public static bool datumIVremeNisuZadati = false;
        public static bool kodPrimljeneKomandeNijeIspravan = false;
        public static bool dobijeniPodaciSadrzeSintaksnuGresku = false;
        public static bool poklopacStampacaOtvoren = false;
        public static bool promenaSadrzajaOperativneMemorije = false;
        public static bool nuliranjeOperativneMemorije = false;
        public static bool izvodjenjeKomandeNijeDozvoljeno = false;
        public static bool veciBrojZnakovaOdDozvoljenog = false;
        public static bool otvorenNefiskalniIsecak = false;
        public static bool papirKontrolnePriKraju = false;
        public static bool otvorenFiskalniIsecak = false;
        public static bool nemaPapiraNaKontrolnoj = false;
        public static bool preostaloMaloPapira = false;
        public static bool nemaPapira = false;
        public static bool brzinaPrenosaNaSerijskiZadata = false;
        public static bool zadajeRezimTransparentniDisplej = false;
        public static bool dozvoljavaAutomatskoSecenje = false;
        public static bool greskeSa4i5bajta = false;
        public static bool fiskalnaMemorijaPopunjena = false;
        public static bool mestaZaManjeOd50Upisa = false;
        public static bool nePostojiModulFM = false;
        public static bool greskaPrilikomUpisaUFM = false;
        public static bool programiraniSerijskiIBrojFM = false;
        public static bool barJednomZadatePoreske = false;
        public static bool stampacUFiskalnomModu = false;
        public static bool neuspeliPoslednjiDnevni = false;
        public static bool FMFormatirana = false;
        public static bool FMRO = false;

        public static string data;
        public static int brojKaraktera = 0;
        public static int bazaArtikala = 0;
        public static int nextPLU = 0;
        public static List<string> nazivi = new List<string>();
        public static int tempNaziv = 0;
        public static List<Komanda> komande = new List<Komanda>();
        public static int tempKomanda = 0;
        public static bool portOpened = false;
        public static bool connectionOK = false;
        public static bool allCommandsDone = false;
        public static bool fiscal = false;
        public static bool dnevno = false;
        public static string dnevnoText = "";
        public static bool komandMonitor = false;

        public static PortCommunication pc = new PortCommunication();
        /// <summary>
        /// Both threads are built during type initialisation around the same PortCommunication
        /// instance but are not started here. A caller must start them, and each Thread object can
        /// be started only once.
        /// </summary>
        public static Thread communication = new Thread(pc.Start);
        public static Thread communicationWithDateTime = new Thread(pc.StartWithDateTime);
        public static bool commIsAlive = false;
        public static bool databaseLocked = false;
        public static bool readingFileLocked = false;
        public static bool listCommandsLocked = false;
        public static bool writeLogLocked = false;
        /// <summary>
        /// WriteToLogFile locks on this object, which serialises the check and set of
        /// writeLogLocked.
        /// </summary>
        public static object writeLogLock = new object();

        public static SQLiteConnection conn = null;
        public static bool connOpened = false;
        public static string version = "v1.31";
        public static string currentServerVersion = "";

        public static List<Artikal> listaArtikala = new List<Artikal>();

        public static bool brisanjeBaze = false;
        public static bool greska = false;
        public static decimal ukupanIznosUUredjaju = 0;
        public static bool wasStarted = false;

        public static string ibfmbytes = "";
        public static string verzijaSoftvera = "";
        public static string tipUredjaja = "";
        public static string pib = "";
        public static string ibfm = "";
        public static string brojArtikalaUUredjaju = "";
        public static string maxBrojArtikala = "";
        public static string brojDnevnihUfm = "";
        public static string najvisiUpisUfm = "";

        [STAThread]
        static void Main()
        {
            // The count includes this process. For example, if the entry assembly is named AlleTec
            // and one copy is already running, two processes match and this new copy stops.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() > 1)
            {
                // Kill ends this process at once, so no form is ever created for the duplicate
                // instance.
                Process.GetCurrentProcess().Kill();
            }
            else
            {
                // These two settings must be applied before any form is created. Application.Run
                // then blocks until Form1 closes.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
            }
        }

        public static void WriteToLogFile(string txt)
        {
            // The lock covers the whole try/catch statement, so only one thread at a time formats,
            // writes and clears the flag.
            lock (writeLogLock)
            try
            {
                // The lock lets one caller at a time pass the check and set the flag below.
                while (writeLogLocked)
                { }
                writeLogLocked = true;
                if (CreatedFolder())
                {
                    // The yyyyMMdd part gives one file per day, so all entries from the same day
                    // append to the same file.
                    string fileName = "Log" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                    // Each line begins with a timestamp down to the millisecond, followed by a
                    // separator and the message.
                    txt = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff") + " | " + txt;
                    var localPath = System.Windows.Forms.Application.ExecutablePath;
                    // This drops the last 17 characters of the path to get the folder.
                    // CreatedFolder makes the same cut to its own path, so both must lead to the
                    // same logs folder.
                    localPath = localPath.Remove(localPath.Length - 17, 17);
                    // With append set to true, the file is created if it is missing and otherwise
                    // added to at the end.
                    StreamWriter writter = new StreamWriter(localPath + "\\logs\\" + fileName, true);
                    writter.WriteLine(txt);
                    writter.Close();
                    Debug.WriteLine(txt);
                }
                // The flag is cleared here and again in the catch block. Without that, a failed
                // write would leave it set and every later caller would spin forever.
                writeLogLocked = false;
            }
            catch (Exception ex)
            {
                // Errors only go to debug output and are never rethrown, so a failed log write
                // cannot break the caller.
                Debug.WriteLine("Greska, WriteToLogFile: " + ex.Message);
                writeLogLocked = false;
            }
        }

        /// <summary>
        /// Returns true when the logs folder already exists or was just created. On any exception
        /// it returns false, and WriteToLogFile then silently skips the line.
        /// </summary>
        private static bool CreatedFolder()
        {
            bool flag = false;
            try
            {
                var localPath = Assembly.GetExecutingAssembly().Location;
                localPath = localPath.Remove(localPath.Length - 17, 17);
                if (!Directory.Exists(localPath + "\\logs"))
                {
                    Directory.CreateDirectory(localPath + "\\logs");
                }
                // This is reached only when neither the path cut nor the directory creation threw
                // an exception.
                flag = true;
            }
            catch (Exception ex)
            {

                Debug.WriteLine("Greska, CreateFolder: " + ex.Message);
            }
            return flag;
        }
    }
}
