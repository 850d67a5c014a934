using Torravio.Framework;
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ CZ-ISCO - Kódy hlavních tříd zaměstnání podle platné Klasifikace zaměstnání (CZ-ISCO)
    /// </summary>
    [DataInfo("Kód CZ-ISCO")]
    [Ciselnik]
    public class CZISCO : DatovyObjekt
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public CZISCO(DevExpress.Xpo.Session session)
            : base(session)
        {
        }
        #endregion

        #region ///////////////// PERZISTENTNÍ ///////////////////

        #region Kod
        /// <summary>
        /// Kód CZ-ISCO
        /// </summary>
        string _Kod;
        /// <summary>
        /// Kód CZ-ISCO
        /// </summary>
        [AXBindable("Kód CZ-ISCO")]
        public string Kod
        {
            get
            {
                return GetMemberValue<string>("Kod", ref _Kod);
            }

            set
            {
                SetMemberValue<string>("Kod", value, ref _Kod);
            }
        }
        #endregion

        #region Nazev
        /// <summary>
        /// Nazev
        /// </summary>
        string _Nazev;
        /// <summary>
        /// Nazev
        /// </summary>
        [AXBindable("Název")]
        [DevExpress.Xpo.DisplayName("Název")]
        [DevExpress.Xpo.Size(256)]
        public string Nazev
        {
            get
            {
                return GetMemberValue<string>("Nazev", ref _Nazev);
            }

            set
            {
                SetMemberValue<string>("Nazev", value, ref _Nazev);
            }
        }
        #endregion

        #endregion

        #region //////////////////// NEPERZISTENTNÍ ///////////////////

        #region DejKratkyPopis
        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // Short description is the code and name joined by a space; a null part becomes empty.
            return string.Format("{0} {1}", Kod, Nazev);
        }
        #endregion

        #endregion
    }
}
