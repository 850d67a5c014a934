using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ DatovaZprava
    /// </summary>
    [DataInfo("Datová zpráva")]
    public class DatovaZprava : DatovyObjekt
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public DatovaZprava(Session session)
            : base(session)
        {
        }
        #endregion

        #region Identifikacni atributy

        #region ID

        /// <summary>
        /// ID datové zprávy
        /// </summary>
        private string _ID;

        /// <summary>
        /// ID datové zprávy
        /// </summary>
        [AXBindable("ID datové zprávy")]
        public string ID
        {
            // Message ID, also used as the short description.
            get
            { return GetMemberValue<string>("ID", ref _ID); }

            set
            { SetMemberValue<string>("ID", value, ref _ID); }
        }

        #endregion ID

        #region OdesilatelNazev

        /// <summary>
        /// Název odesílatele
        /// </summary>
        private string _OdesilatelNazev;

        /// <summary>
        /// Název odesílatele
        /// </summary>
        [AXBindable("Odesílatel název")]
        public string OdesilatelNazev
        {
            get
            { return GetMemberValue<string>("OdesilatelNazev", ref _OdesilatelNazev); }

            set
            { SetMemberValue<string>("OdesilatelNazev", value, ref _OdesilatelNazev); }
        }

        #endregion OdesilatelNazev

        #region OdesilatelID

        /// <summary>
        /// ID schránky odesílatele
        /// </summary>
        private string _OdesilatelID;

        /// <summary>
        /// ID schránky odesílatele
        /// </summary>
        [AXBindable("Odesílatel ID schránky")]
        public string OdesilatelID
        {
            get
            { return GetMemberValue<string>("OdesilatelID", ref _OdesilatelID); }

            set
            { SetMemberValue<string>("OdesilatelID", value, ref _OdesilatelID); }
        }

        #endregion OdesilatelID

        #region PrijemceNazev

        /// <summary>
        /// Název příjemce
        /// </summary>
        private string _PrijemceNazev;

        /// <summary>
        /// Název příjemce
        /// </summary>
        [AXBindable("Příjemce název")]
        public string PrijemceNazev
        {
            get
            { return GetMemberValue<string>("PrijemceNazev", ref _PrijemceNazev); }

            set
            { SetMemberValue<string>("PrijemceNazev", value, ref _PrijemceNazev); }
        }

        #endregion PrijemceNazev

        #region PrijemceID

        /// <summary>
        /// ID schránky příjemce
        /// </summary>
        private string _PrijemceID;

        /// <summary>
        /// ID schránky příjemce
        /// </summary>
        [AXBindable("Příjemce ID schránky")]
        public string PrijemceID
        {
            get
            { return GetMemberValue<string>("PrijemceID", ref _PrijemceID); }

            set
            { SetMemberValue<string>("PrijemceID", value, ref _PrijemceID); }
        }

        #endregion PrijemceID

        #endregion Identifikacni atributy

        /// <summary>
        /// Stav zpravy
        /// </summary>
        private string _StavZpravy;

        /// <summary>
        /// Stav zpravy
        /// </summary>
        [AXBindable("Stav zprávy")]
        public string StavZpravy
        {
            get
            { return GetMemberValue<string>("StavZpravy", ref _StavZpravy); }

            set
            { SetMemberValue<string>("StavZpravy", value, ref _StavZpravy); }
        }

        /// <summary>
        /// okamžik přijetí zprávy do „Schránky“ odesílatele
        /// </summary>
        private DateTime? _Dodano;

        /// <summary>
        /// okamžik přijetí zprávy do „Schránky“ odesílatele
        /// </summary>
        [AXBindable("Dodáno")]
        public DateTime? Dodano
        {
            get
            { return GetMemberValue<DateTime?>("Dodano", ref _Dodano); }

            set
            { SetMemberValue<DateTime?>("Dodano", value, ref _Dodano); }
        }

        /// <summary>
        /// okamžik doručení zprávy do „Schránky“ příjemce
        /// </summary>
        private DateTime? _Doruceno;

        /// <summary>
        /// okamžik doručení zprávy do „Schránky“ příjemce
        /// </summary>
        [AXBindable("Doručeno")]
        public DateTime? Doruceno
        {
            get
            { return GetMemberValue<DateTime?>("Doruceno", ref _Doruceno); }

            set
            { SetMemberValue<DateTime?>("Doruceno", value, ref _Doruceno); }
        }

        /// <summary>
        /// Poznamka
        /// </summary>
        private string _Poznamka;

        /// <summary>
        /// Poznamka
        /// </summary>
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get
            { return GetMemberValue<string>("Poznamka", ref _Poznamka); }

            set
            { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        #region SmerPosty

        /// <summary>
        /// SmerPosty
        /// </summary>
        private SmerPostyEnum _SmerPosty;

        /// <summary>
        /// SmerPosty
        /// </summary>
        [AXBindable("Směr pošty")]
        public SmerPostyEnum SmerPosty
        {
            get
            { return GetMemberValue<SmerPostyEnum>("SmerPosty", ref _SmerPosty); }

            set
            { SetMemberValue<SmerPostyEnum>("SmerPosty", value, ref _SmerPosty); }
        }

        #endregion SmerPosty

        #region JeOdeslano

        /// <summary>
        /// JeOdeslano
        /// </summary>
        private bool _JeOdeslano;

        /// <summary>
        /// JeOdeslano
        /// </summary>
        [AXBindable("Je odesláno")]
        public bool JeOdeslano
        {
            get
            { return GetMemberValue<bool>("JeOdeslano", ref _JeOdeslano); }

            set
            { SetMemberValue<bool>("JeOdeslano", value, ref _JeOdeslano); }
        }
        #endregion JeOdeslano

        #region //////////////////// NEPERZISTENTNÍ ///////////////////

        #region DejKratkyPopis
        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // Shown by ID only; a message with no ID gives an empty description.
            return string.Format("{0}", ID);
        }
        #endregion

        #endregion
    }
}
