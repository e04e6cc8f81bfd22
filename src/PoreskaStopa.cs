/*
 * Holds four values with no validation: a naziv string, a decimal procenat, a single Char oznaka
 * and a bool definisana, each read and written through a matching property. The empty constructor
 * leaves naziv null, procenat 0, oznaka '\0' and definisana false, while the other sets all four
 * at once.
 */
using System;

namespace AlleTec.src
{
    class PoreskaStopa
    {
        private string _naziv;
        private decimal _procenat;
        /// <summary>
        /// A single Char, so an oznaka longer than one character cannot be stored.
        /// </summary>
        private Char _oznaka;
        private bool _definisana;

        public PoreskaStopa() { }

        public PoreskaStopa ( string naziv, decimal procenat, Char oznaka, bool definisana )
        {
            this._naziv = naziv;
            this._procenat = procenat;
            this._oznaka = oznaka;
            this._definisana = definisana;
        }

        public string Naziv
        {
            get 
            { 
                return this._naziv; 
            }
            set
            {
                this._naziv = value;
            }
        }

        /// <summary>
        /// Stored exactly as given; nothing here decides whether 20 or 0.20 stands for twenty
        /// percent.
        /// </summary>
        public decimal Procenat
        {
            get
            {
                return this._procenat;
            }
            set
            {
                this._procenat = value;
            }
        }

        public Char Oznaka
        {
            get
            {
                return this._oznaka;
            }
            set
            {
                this._oznaka = value;
            }
        }

        public bool Definisana
        {
            get
            {
                return this._definisana;
            }
            set
            {
                this._definisana = value;
            }
        }
    }
}
