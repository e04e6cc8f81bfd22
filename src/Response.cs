/*
 * Plain container of 31 boolean flags and one text value. It is filled either all at once by the
 * long positional constructor or piecemeal through setters, and read back through matching
 * getters. The class holds no parsing logic and no dependencies between flags; whatever builds a
 * Response decides every value itself.
 */
namespace AlleTec.src
{
   class Response
    {
        #region Fields

        /// <summary>
        /// Each flag has exactly one matching constructor parameter and one property, in the same
        /// order. Flags left unset stay false.
        /// </summary>
        bool _opstaGreska;
        bool _neispravanMehanizamSklopaZaStampu;
        bool _nijePovezanSaDisplejem;
        bool _datumIVremeNisuZadati;
        bool _kodPrimljeneKomandeNijeIspravan;
        bool _dobijeniPodaciSadrzeSintaksnuGresku;
        bool _poklopacStampacaOtvoren;
        bool _promenaSadrzajaOperativneMemorije;
        bool _nuliranjeOperativneMemorije;
        bool _izvodjenjeKomandeNijeDozvoljeno;
        bool _veciBrojZnakovaOdDozvoljenog;
        bool _otvorenNefiskalniIsecak;
        bool _papirKontrolnePriKraju;
        bool _otvorenFiskalniIsecak;
        bool _nemaPapiraNaKontrolnoj;
        bool _preostaloMaloPapira;
        bool _nemaPapira;
        bool _brzinaPrenosaNaSerijskiZadata;
        bool _zadajeRezimTransparentniDisplej;
        bool _dozvoljavaAutomatskoSecenje;
        bool _greskeSa4i5bajta;
        bool _fiskalnaMemorijaPopunjena;
        bool _mestaZaManjeOd50Upisa;
        bool _nePostojiModulFM;
        bool _greskaPrilikomUpisaUFM;
        bool _programiraniSerijskiIBrojFM;
        bool _barJednomZadatePoreske;
        bool _stampacUFiskalnomModu;
        bool _neuspeliPoslednjiDnevni;
        bool _FMFormatirana;
        bool _FMRO;
        /// <summary>
        /// Text carried alongside the flags; null unless the full constructor or the Data setter
        /// supplies it.
        /// </summary>
        string _data;
        #endregion

        /// <summary>
        /// Leaves every flag false and _data null, for callers that set only the properties they
        /// need.
        /// </summary>
        public Response()
        {
        }
        /// <summary>
        /// Takes 32 positional arguments: 31 bools in field order, then data. Because all but the
        /// last share one type, swapping two arguments still compiles and silently stores each
        /// value in the wrong flag, so keep call sites aligned with this order.
        /// </summary>
        public Response(
            bool opstaGreska,
            bool neispravanMehanizamSklopaZaStampu,
            bool nijePovezanSaDisplejem,
            bool datumIVremeNisuZadati,
            bool kodPrimljeneKomandeNijeIspravan,
            bool dobijeniPodaciSadrzeSintaksnuGresku,
            bool poklopacStampacaOtvoren,
            bool promenaSadrzajaOperativneMemorije,
            bool nuliranjeOperativneMemorije,
            bool izvodjenjeKomandeNijeDozvoljeno,
            bool veciBrojZnakovaOdDozvoljenog,
            bool otvorenNefiskalniIsecak,
            bool papirKontrolnePriKraju,
            bool otvorenFiskalniIsecak,
            bool nemaPapiraNaKontrolnoj,
            bool preostaloMaloPapira,
            bool nemaPapira,
            bool brzinaPrenosaNaSerijskiZadata,
            bool zadajeRezimTransparentniDisplej,
            bool dozvoljavaAutomatskoSecenje,
            bool greskeSa4i5bajta,
            bool fiskalnaMemorijaPopunjena,
            bool mestaZaManjeOd50Upisa,
            bool nePostojiModulFM,
            bool greskaPrilikomUpisaUFM,
            bool programiraniSerijskiIBrojFM,
            bool barJednomZadatePoreske,
            bool stampacUFiskalnomModu,
            bool neuspeliPoslednjiDnevni,
            bool FMFormatirana,
            bool FMRO,
            string data
            )
        {
            // Each parameter is copied to its same-named field with no validation or
            // cross-checking; any combination of values is accepted.
            _opstaGreska = opstaGreska;
            _neispravanMehanizamSklopaZaStampu = neispravanMehanizamSklopaZaStampu;
            _nijePovezanSaDisplejem = nijePovezanSaDisplejem;
            _datumIVremeNisuZadati = datumIVremeNisuZadati;
            _kodPrimljeneKomandeNijeIspravan = kodPrimljeneKomandeNijeIspravan;
            _dobijeniPodaciSadrzeSintaksnuGresku = dobijeniPodaciSadrzeSintaksnuGresku;
            _poklopacStampacaOtvoren = poklopacStampacaOtvoren;
            _promenaSadrzajaOperativneMemorije = promenaSadrzajaOperativneMemorije;
            _nuliranjeOperativneMemorije = nuliranjeOperativneMemorije;
            _izvodjenjeKomandeNijeDozvoljeno = izvodjenjeKomandeNijeDozvoljeno;
            _veciBrojZnakovaOdDozvoljenog = veciBrojZnakovaOdDozvoljenog;
            _otvorenNefiskalniIsecak = otvorenNefiskalniIsecak;
            _papirKontrolnePriKraju = papirKontrolnePriKraju;
            _otvorenFiskalniIsecak = otvorenFiskalniIsecak;
            _nemaPapiraNaKontrolnoj = nemaPapiraNaKontrolnoj;
            _preostaloMaloPapira = preostaloMaloPapira;
            _nemaPapira = nemaPapira;
            _brzinaPrenosaNaSerijskiZadata = brzinaPrenosaNaSerijskiZadata;
            _zadajeRezimTransparentniDisplej = zadajeRezimTransparentniDisplej;
            _dozvoljavaAutomatskoSecenje = dozvoljavaAutomatskoSecenje;
            _greskeSa4i5bajta = greskeSa4i5bajta;
            _fiskalnaMemorijaPopunjena = fiskalnaMemorijaPopunjena;
            _mestaZaManjeOd50Upisa = mestaZaManjeOd50Upisa;
            _nePostojiModulFM = nePostojiModulFM;
            _greskaPrilikomUpisaUFM = greskaPrilikomUpisaUFM;
            _programiraniSerijskiIBrojFM = programiraniSerijskiIBrojFM;
            _barJednomZadatePoreske = barJednomZadatePoreske;
            _stampacUFiskalnomModu = stampacUFiskalnomModu;
            _neuspeliPoslednjiDnevni = neuspeliPoslednjiDnevni;
            _FMFormatirana = FMFormatirana;
            _FMRO = FMRO;
            // The string is stored as given; null is accepted.
            _data = data;
        }

        #region Properties

        /// <summary>
        /// This and each following property simply reads or writes its backing field, with no side
        /// effects. Setting one flag never changes another, so setters can run in any order.
        /// </summary>
        public bool OpstaGreska
        {
            set { _opstaGreska = value; }
            get { return this._opstaGreska; }
        }
        public bool NeispravanMehanizamSklopaZaStampu
        {
            set { _neispravanMehanizamSklopaZaStampu = value; }
            get { return _neispravanMehanizamSklopaZaStampu; }
        }
        public bool NijePovezanSaDisplejem
        {
            set { _nijePovezanSaDisplejem = value; }
            get { return _nijePovezanSaDisplejem; }
        }
        public bool DatumIVremeNisuZadati
        {
            set { _datumIVremeNisuZadati = value; }
            get { return _datumIVremeNisuZadati; }
        }
        public bool KodPrimljeneKomandeNijeIspravan
        {
            set { _kodPrimljeneKomandeNijeIspravan = value; }
            get { return _kodPrimljeneKomandeNijeIspravan; }
        }
        public bool DobijeniPodaciSadrzeSintaksnuGresku
        {
            set { _dobijeniPodaciSadrzeSintaksnuGresku = value; }
            get { return _dobijeniPodaciSadrzeSintaksnuGresku; }
        }
        public bool PoklopacStampacaOtvoren
        {
            set { _poklopacStampacaOtvoren = value; }
            get { return _poklopacStampacaOtvoren; }
        }
        public bool PromenaSadrzajaOperativneMemorije
        {
            set { _promenaSadrzajaOperativneMemorije = value; }
            get { return _promenaSadrzajaOperativneMemorije; }
        }
        public bool NuliranjeOperativneMemorije
        {
            set { _nuliranjeOperativneMemorije = value; }
            get { return _nuliranjeOperativneMemorije; }
        }
        public bool IzvodjenjeKomandeNijeDozvoljeno
        {
            set { _izvodjenjeKomandeNijeDozvoljeno = value; }
            get { return _izvodjenjeKomandeNijeDozvoljeno; }
        }
        public bool VeciBrojZnakovaOdDozvoljenog
        {
            set { _veciBrojZnakovaOdDozvoljenog = value; }
            get { return _veciBrojZnakovaOdDozvoljenog; }
        }
        public bool OtvorenNefiskalniIsecak
        {
            set { _otvorenNefiskalniIsecak = value; }
            get { return _otvorenNefiskalniIsecak; }
        }
        public bool PapirKontrolnePriKraju
        {
            set { _papirKontrolnePriKraju = value; }
            get { return _papirKontrolnePriKraju; }
        }
        public bool OtvorenFiskalniIsecak
        {
            set { _otvorenFiskalniIsecak = value; }
            get { return _otvorenFiskalniIsecak; }
        }
        public bool NemaPapiraNaKontrolnoj
        {
            set { _nemaPapiraNaKontrolnoj = value; }
            get { return _nemaPapiraNaKontrolnoj; }
        }
        public bool PreostaloMaloPapira
        {
            set { _preostaloMaloPapira = value; }
            get { return _preostaloMaloPapira; }
        }
        public bool NemaPapira
        {
            set { _nemaPapira = value; }
            get { return _nemaPapira; }
        }
        public bool BrzinaPrenosaNaSerijskiZadata
        {
            set { _brzinaPrenosaNaSerijskiZadata = value; }
            get { return _brzinaPrenosaNaSerijskiZadata; }
        }
        public bool ZadajeRezimTransparentniDisplej
        {
            set { _zadajeRezimTransparentniDisplej = value; }
            get { return _zadajeRezimTransparentniDisplej; }
        }
        public bool DozvoljavaAutomatskoSecenje
        {
            set { _dozvoljavaAutomatskoSecenje = value; }
            get { return _dozvoljavaAutomatskoSecenje; }
        }
        public bool GreskeSa4i5bajta
        {
            set { _greskeSa4i5bajta = value; }
            get { return _greskeSa4i5bajta; }
        }
        public bool FiskalnaMemorijaPopunjena
        {
            set { _fiskalnaMemorijaPopunjena = value; }
            get { return _fiskalnaMemorijaPopunjena; }
        }
        public bool MestaZaManjeOd50Upisa
        {
            set { _mestaZaManjeOd50Upisa = value; }
            get { return _mestaZaManjeOd50Upisa; }
        }
        public bool NePostojiModulFM
        {
            set { _nePostojiModulFM = value; }
            get { return _nePostojiModulFM; }
        }
        public bool GreskaPrilikomUpisaUFM
        {
            set { _greskaPrilikomUpisaUFM = value; }
            get { return _greskaPrilikomUpisaUFM; }
        }
        public bool ProgramiraniSerijskiIBrojFM
        {
            set { _programiraniSerijskiIBrojFM = value; }
            get { return _programiraniSerijskiIBrojFM; }
        }
        public bool BarJednomZadatePoreske
        {
            set { _barJednomZadatePoreske = value; }
            get { return _barJednomZadatePoreske; }
        }
        public bool StampacUFiskalnomModu
        {
            set { _stampacUFiskalnomModu = value; }
            get { return _stampacUFiskalnomModu; }
        }
        public bool NeuspeliPoslednjiDnevni
        {
            set { _neuspeliPoslednjiDnevni = value; }
            get { return _neuspeliPoslednjiDnevni; }
        }
        public bool FMFormatirana
        {
            set { _FMFormatirana = value; }
            get { return _FMFormatirana; }
        }
        public bool FMRO
        {
            set { _FMRO = value; }
            get { return _FMRO; }
        }
        /// <summary>
        /// Like the flags, Data has no validation and may be set to null or empty.
        /// </summary>
        public string Data
        {
            set { _data = value; }
            get { return _data; }
        }
        #endregion
    }
}
