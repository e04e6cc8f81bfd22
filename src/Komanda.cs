using System;

namespace AlleTec.src
{
    /// <summary>
    /// A printer command waiting in Program.komande. The frame is built only when it is sent,
    /// because Command takes the next Program.seq and the three-part form puts Program.nextPLU
    /// between the two texts, which is known only once the printer answered the 0x6B X before it.
    /// </summary>
    class Komanda
    {
        private string _kod;
        private string _tekst;
        private string _tekstPosle;

        public Komanda(string kod)
        {
            this._kod = kod;
        }

        public Komanda(string kod, string tekst)
        {
            this._kod = kod;
            this._tekst = tekst;
        }

        public Komanda(string kod, string tekst, string tekstPosle)
        {
            this._kod = kod;
            this._tekst = tekst;
            this._tekstPosle = tekstPosle;
        }

        /// <summary>
        /// The command code as a hex string, e.g. "0x6B".
        /// </summary>
        public string Kod
        {
            get
            {
                return this._kod;
            }
        }

        public string Tekst
        {
            get
            {
                return this._tekst;
            }
        }

        public string TekstPosle
        {
            get
            {
                return this._tekstPosle;
            }
        }

        /// <summary>
        /// Builds the frame now, with the form of Command that matches the texts given.
        /// </summary>
        public Command ToCommand()
        {
            byte cmd = Convert.ToByte(_kod, 16);
            if (_tekstPosle != null)
                return new Command(cmd, _tekst, _tekstPosle);
            if (_tekst != null)
                return new Command(cmd, _tekst);
            return new Command(cmd);
        }
    }
}
