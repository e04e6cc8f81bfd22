using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AlleTec;
using AlleTec.src;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlleTec.Tests
{
    /// <summary>
    /// The program as the window joins it: the stand-in printer from stubs/ on the serial line,
    /// the settings in a database of the test's own, the printer's data read, and Files watching
    /// the input folder.
    /// </summary>
    public class Stampac : IDisposable
    {
        public static readonly string Koren = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "alletec-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public Stampac()
        {
            Directory.CreateDirectory(Dir + "/in");
            Directory.CreateDirectory(Dir + "/out");
            Pokreni(Dir, 100);
            Program.ConnectionString = "Data Source=" + Dir + "/test.db";
            Program.podesavanja = new Podesavanja(1, Dir + "/com", 115200, Dir + "/in", Dir + "/out", true);
            Database.SacuvajPodesavanja();
            Program.pc.StartWithDateTime();
            Thread files = new Thread(new Files().Start);
            files.IsBackground = true;
            files.Start();
        }

        /// <summary>
        /// Starts the stand-in in dir with stubs/start-printer.sh, as README does.
        /// </summary>
        public static void Pokreni(string dir, int kapacitet)
        {
            Process.Start(new ProcessStartInfo("bash", Koren + "/stubs/start-printer.sh " + dir + " " + kapacitet) { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>
        /// A new stand-in with an empty memory on a new line: the program reconnects and reads its data.
        /// </summary>
        public void PonovoPokreni(int kapacitet)
        {
            Pokreni(Dir, kapacitet);
            Program.pc.ZatvoriPort();
            Program.pc.StartWithDateTime();
        }

        public string Stampano()
        {
            using (FileStream fs = new FileStream(Dir + "/printer.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(fs, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>
        /// Drops a file into the input folder and waits until it is done: its reply is written and
        /// the printer has answered every command. Returns the reply's name and what the printer
        /// printed meanwhile.
        /// </summary>
        public string[] Obradi(string ime, string sadrzaj)
        {
            int pre = Stampano().Length;
            File.WriteAllText(Dir + "/in/" + ime, sadrzaj);
            string osnova = Dir + "/out/" + ime.Substring(0, ime.Length - 4);
            string odgovor = Cekaj(() => new[] { osnova + ".ok", osnova + ".err" }.FirstOrDefault(File.Exists));
            Cekaj(() => Program.allCommandsDone && !File.Exists(Dir + "/in/" + ime) ? "" : null);
            return new[] { Path.GetFileName(odgovor), File.ReadAllText(odgovor), Stampano().Substring(pre) };
        }

        public static T Cekaj<T>(Func<T> uslov) where T : class
        {
            for (int i = 0; i < 300; i++)
            {
                T rez = uslov();
                if (rez != null)
                    return rez;
                Thread.Sleep(100);
            }
            throw new TimeoutException("the program did not finish in 30 s");
        }

        public void Dispose()
        {
            Process.Start("bash", "-c 'kill $(cat " + Dir + "/pids " + Dir + "-e2e/pids 2>/dev/null)'").WaitForExit();
        }
    }

    [CollectionDefinition("stampac")]
    public class StampacKolekcija : ICollectionFixture<Stampac>
    {
    }
}
