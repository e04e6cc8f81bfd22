/*
 * Holds six values with no checks: an integer id, an integer PLU, a barkod and an opis string, a
 * decimal cena and an integer poreskaStopaId, each exposed through a read-write property. Three
 * constructors set none of them, all six, or all but id and barkod.
 */
namespace AlleTec.src
{
    class Artikal
    {
        private int _id;
        private int _plu;
        private string _barkod;
        private string _opis;
        private decimal _cena;
        private int _poreskaStopaId;

        /// <summary>
        /// Leaves every field at its default: 0 for the integers and cena, null for both strings.
        /// </summary>
        public Artikal() {}

        public Artikal(int id, int plu,string barkod, string opis, decimal cena, int poreskaStopaId)
        {
            this._id = id;
            this._plu = plu;
            this._barkod = barkod;
            this._opis = opis;
            this._cena = cena;
            this._poreskaStopaId = poreskaStopaId;
        }
        
        /// <summary>
        /// _id stays 0 and _barkod stays null until ID and Barkod are assigned.
        /// </summary>
        public Artikal(int plu, string opis, decimal cena, int poreskaStopaId)
        {
            this._plu = plu;
            this._opis = opis;
            this._cena = cena;
            this._poreskaStopaId = poreskaStopaId;
        }

        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public int PLU
        {
            get
            {
                return this._plu;
            }
            set
            {
                this._plu = value;
            }
        }

        public string Barkod
        {
            get
            {
                return this._barkod;
            }
            set
            {
                this._barkod = value;
            }
        }

        public string Opis
        {
            get
            {
                return this._opis;
            }
            set
            {
                this._opis = value;
            }
        }

        /// <summary>
        /// Decimal keeps amounts such as 0.10 exact, so sums avoid binary floating-point rounding;
        /// any value is accepted, negatives included.
        /// </summary>
        public decimal Cena
        {
            get
            {
                return this._cena;
            }
            set
            {
                this._cena = value;
            }
        }
        
        /// <summary>
        /// Holds a plain integer rather than a PoreskaStopa object, and nothing here checks what it
        /// refers to.
        /// </summary>
        public int PoreskaStopaId
        {
            get
            {
                return this._poreskaStopaId;
            }
            set
            {
                this._poreskaStopaId = value;
            }
        }
    }
}
