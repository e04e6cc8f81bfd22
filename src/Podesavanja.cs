/*
 * Holds one settings record (an integer ID, a COM string, a Brzina integer, In and Out strings and
 * a Started flag), each behind a read-write property with no checks.
 */
namespace AlleTec.src
{
    class Podesavanja
    {
        private int _id;
        private string _com;
        private int _brzina;
        private string _in;
        private string _out;
        private bool _started;

        /// <summary>
        /// Leaves every field at its default: zero for the integers, null for the strings and false
        /// for Started.
        /// </summary>
        public Podesavanja() { }

        /// <summary>
        /// Stores all six arguments unchanged, so null strings or negative numbers are kept as
        /// given.
        /// </summary>
        public Podesavanja(int id, string com, int brzina, string In, string Out, bool started)
        {
            _id = id;
            _com = com;
            _brzina = brzina;
            _in = In;
            _out = Out;
            _started = started;
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string COM
        {
            get { return _com; }
            set { _com = value; }
        }

        public int Brzina
        {
            get { return _brzina; }
            set { _brzina = value; }
        }

        public string In
        {
            get { return _in; }
            set { _in = value; }
        }

        public string Out
        {
            get { return _out; }
            set { _out = value; }
        }

        public bool Started
        {
            get { return _started; }
            set { _started = value; }
        }

    }
}
