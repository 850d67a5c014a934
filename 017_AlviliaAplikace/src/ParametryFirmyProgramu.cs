/*
 * Declares a persistent DevExpress XPO object, created through a Session, that holds one date,
 * Prodejni_den, read and written through the DatovyObjekt member accessors rather than a backing
 * field.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Parametry firmy programu
    /// </summary>
    [DataInfo("Parametry firmy programu"), Ciselnik()]
    public class ParametryFirmyProgramu : DatovyObjekt
    {
        #region Konstruktory

        public ParametryFirmyProgramu(Session session)
            : base(session)
        {
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Datum začátku prodejního dne
        /// </summary>
        [AXBindable("Prodejní den")]
        public DateTime Prodejni_den
        {
            // Both accessors identify the stored member by the lambda, not by a string.
            get { return GetMemberValue(() => Prodejni_den); }
            set { SetMemberValue(() => Prodejni_den, value); }
        }        

        #endregion
    }
}
