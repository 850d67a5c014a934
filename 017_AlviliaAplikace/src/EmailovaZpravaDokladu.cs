/*
 * Persistent XPO record of an email tied to a Doklad. It stores the message ID, sender name and
 * address, delivery time, subject and body, plus two flags: JeZpracovano and JeVytvorenDoklad.
 * Each property reads and writes its backing field through GetMemberValue and SetMemberValue,
 * keyed by the property name. DejKratkyPopis describes the record by its ID.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ EmailovaZpravaDokladu
    /// </summary>
    [DataInfo("Emailová zpráva dokladu")]
    public class EmailovaZpravaDokladu : DatovyObjekt
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public EmailovaZpravaDokladu(Session session)
            : base(session)
        {
        }
        #endregion

        #region Doklad

        /// <summary>
        /// Doklad
        /// </summary>
        private Doklad _Doklad;
        /// <summary>
        /// Doklad
        /// </summary>
        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            // The key "Doklad" must stay identical in the getter and the setter.
            get
            { return GetMemberValue<Doklad>("Doklad", ref _Doklad); }

            set
            { SetMemberValue<Doklad>("Doklad", value, ref _Doklad); }
        }

        #endregion Doklad

        #region ID

        /// <summary>
        /// ID zprávy
        /// </summary>
        private string _ID;

        /// <summary>
        /// ID zprávy
        /// </summary>
        [AXBindable("ID emailové zprávy"), Size(256)]
        public string ID
        {
            // Size(256) limits the ID column to 256 characters.
            get
            { return GetMemberValue<string>("ID", ref _ID); }

            set
            { SetMemberValue<string>("ID", value, ref _ID); }
        }

        #endregion ID

        #region OdesilatelNazev

        /// <summary>
        /// Název odesílatele emailu
        /// </summary>
        private string _OdesilatelNazev;

        /// <summary>
        /// Název odesílatele emailu
        /// </summary>
        [AXBindable("Název odesílatele")]
        public string OdesilatelNazev
        {
            // No Size attribute is set, so XPO's default string length applies to the sender name.
            get
            { return GetMemberValue<string>("OdesilatelNazev", ref _OdesilatelNazev); }

            set
            { SetMemberValue<string>("OdesilatelNazev", value, ref _OdesilatelNazev); }
        }

        #endregion OdesilatelNazev

        #region EmailOdesilatele
        /// <summary>
        /// Emailová adresa odesílatele
        /// </summary>
        private string _EmailOdesilatele;
        /// <summary>
        /// Emailová adresa odesílatele
        /// </summary>
        [AXBindable("Emailová adresa odesilatele")]
        public string EmailOdesilatele
        {
            // The sender address also has no Size attribute and uses the default column length.
            get
            { return GetMemberValue<string>("EmailOdesilatele", ref _EmailOdesilatele); }

            set
            { SetMemberValue<string>("EmailOdesilatele", value, ref _EmailOdesilatele); }
        }

        #endregion EmailOdesilatele

        #region Doruceno
        /// <summary>
        /// Datum doručení
        /// </summary>
        private DateTime _Doruceno;
        /// <summary>
        /// Datum doručení
        /// </summary>
        [AXBindable("Doručeno")]
        public DateTime Doruceno
        {
            // The type is a non-nullable DateTime, so a record with no delivery time set holds
            // DateTime.MinValue rather than null.
            get
            { return GetMemberValue<DateTime>("Doruceno", ref _Doruceno); }

            set
            { SetMemberValue<DateTime>("Doruceno", value, ref _Doruceno); }
        }
        #endregion Doruceno

        #region Predmet
        /// <summary>
        /// Předmět zprávy
        /// </summary>
        private string _Predmet;
        /// <summary>
        /// Předmět zprávy
        /// </summary>
        [AXBindable("Předmět zprávy")]
        [Size(500)]
        public string Predmet
        {
            // The subject column holds up to 500 characters.
            get
            { return GetMemberValue<string>("Predmet", ref _Predmet); }

            set
            { SetMemberValue<string>("Predmet", value, ref _Predmet); }
        }
        #endregion Predmet

        #region TeloMailu

        /// <summary>
        /// TeloMailu
        /// </summary>
        private string _TeloMailu;

        /// <summary>
        /// TeloMailu
        /// </summary>
        [AXBindable("TeloMailu")]
        [Size(-1)]
        public string TeloMailu
        {
            // Size(-1) makes the body an unlimited-length text column.
            get
            { return GetMemberValue<string>("TeloMailu", ref _TeloMailu); }

            set
            { SetMemberValue<string>("TeloMailu", value, ref _TeloMailu); }
        }

        #endregion TeloMailu

        #region JeZpracovano

        /// <summary>
        /// JeZpracovano
        /// </summary>
        private bool _JeZpracovano;

        /// <summary>
        /// JeZpracovano
        /// </summary>
        [AXBindable("Je zpracováno")]
        public bool JeZpracovano
        {
            get
            {
                // A new record starts with false in this flag until it is set.
                return GetMemberValue<bool>("JeZpracovano", ref _JeZpracovano);
            }

            set
            {
                SetMemberValue<bool>("JeZpracovano", value, ref _JeZpracovano);
            }
        }
        #endregion JeZpracovano

        #region JeVytvorenDoklad

        /// <summary>
        /// Je vytvořen doklad
        /// </summary>
        private bool _JeVytvorenDoklad;

        /// <summary>
        /// Je vytvořen doklad
        /// </summary>
        [AXBindable("Je vytvořen doklad")]
        public bool JeVytvorenDoklad
        {
            get
            {
                // Defaults to false, like every bool backing field.
                return GetMemberValue<bool>("JeVytvorenDoklad", ref _JeVytvorenDoklad);
            }

            set
            {
                SetMemberValue<bool>("JeVytvorenDoklad", value, ref _JeVytvorenDoklad);
            }
        }
        #endregion JeVytvorenDoklad


        #region //////////////////// NEPERZISTENTNÍ ///////////////////

        #region DejKratkyPopis
        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // string.Format turns a null ID into an empty description.
            return string.Format("{0}", ID);
        }
        #endregion

        #endregion
    }
}
