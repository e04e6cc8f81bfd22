/*
 * Lets the user edit and save the port, baud rate, and input and output folders of the settings
 * row. Once a port is set it starts the printer connection thread, and it starts file watching on
 * a background thread. The connection thread reports back through PrikaziPodatke, which enables
 * Start and Stop only when the printer answered and resumes watching if it was left started. Start
 * and Stop themselves only persist the Started flag.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlleTec.src;

namespace AlleTec
{
    public partial class Form1 : Form
    {
        private Files files = new Files();

        public Form1()
        {
            InitializeComponent();
            // Set in the constructor so that the connection thread, started only later in
            // Form1_Load, finds a form to report to.
            Program.currentForm = this;
            this.Text = "AlleTec " + Program.version;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Must be set before the first Database call, because that call opens the connection
            // and creates the tables.
            Program.ConnectionString = "Data Source=" + Path.Combine(Application.StartupPath, "AlleTec.db");
            Database.UcitajPodesavanja();
            textBoxCOM.Text = Program.podesavanja.COM;
            textBoxBrzina.Text = Program.podesavanja.Brzina.ToString();
            textBoxIn.Text = Program.podesavanja.In;
            textBoxOut.Text = Program.podesavanja.Out;
            Povezi();
        }

        /// <summary>
        /// Connects once a port is set; the printer's data are shown when it has answered.
        /// </summary>
        private void Povezi()
        {
            // A Thread can be started only once, so this check lets every save call Povezi without
            // throwing. A port changed after the first start is not picked up by this thread.
            if (!String.IsNullOrEmpty(Program.podesavanja.COM) && Program.communicationWithDateTime.ThreadState == ThreadState.Unstarted)
            {
                Program.communicationWithDateTime.IsBackground = true;
                Program.communicationWithDateTime.Start();
            }
        }

        /// <summary>
        /// Called by the thread that read the printer's data. Watching can start only now, because
        /// Files cuts texts to the line width and indexes the tax rates.
        /// </summary>
        public void PrikaziPodatke()
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                labelStampac.Text = (Program.connectionOK ? "Štampač povezan" : "Štampač ne odgovara") + Environment.NewLine +
                    "IBFM: " + Program.ibfm + Environment.NewLine +
                    "PIB: " + Program.pib + Environment.NewLine +
                    "Verzija softvera: " + Program.verzijaSoftvera + Environment.NewLine +
                    "Najviši upis u FM: " + Program.najvisiUpisUfm + Environment.NewLine +
                    "Artikli: " + Program.brojArtikalaUUredjaju + " od " + Program.maxBrojArtikala;
                buttonStart.Enabled = buttonStop.Enabled = Program.connectionOK;
                // Resumes watching after a restart when Started was saved as true.
                if (Program.connectionOK && Program.podesavanja.Started)
                    buttonStart_Click(this, EventArgs.Empty);
            });
        }

        private void buttonSacuvaj_Click(object sender, EventArgs e)
        {
            int brzina;
            // Text that is not a number is saved as speed 0.
            int.TryParse(textBoxBrzina.Text, out brzina);
            Program.podesavanja.COM = textBoxCOM.Text;
            Program.podesavanja.Brzina = brzina;
            Program.podesavanja.In = textBoxIn.Text;
            Program.podesavanja.Out = textBoxOut.Text;
            Database.SacuvajPodesavanja();
            Povezi();
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Program.wasStarted is not set here, so while it stays false each click makes another
            // watching thread.
            if (!Program.wasStarted)
            {
                Thread thread = new Thread(files.Start);
                thread.IsBackground = true;
                thread.Start();
            }
            Program.podesavanja.Started = true;
            Database.SacuvajPodesavanja();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            Program.podesavanja.Started = false;
            Database.SacuvajPodesavanja();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            Program.pc.ZatvoriPort();
        }
    }
}
