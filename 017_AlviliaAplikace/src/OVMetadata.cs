/*
 * Supplies display metadata for the ObjednavkaVystavena document. It overrides the captions of
 * three of its properties and hands every other property name to DokladMetadataBase. It also
 * limits the assignable data types to that one type.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.WMS;
using DevExpress.Xpo.Metadata;
using Alvilia.Komunikace.Core;
using DevExpress.XtraRichEdit;

namespace Alvilia.Aplikace
{
    #region OVMetadata
    /// <summary>
    /// Metadata pro OV
    /// </summary>
    [AXProxy(typeof(ObjednavkaVystavena))]
    public class OVMetadata : DokladMetadataBase<ObjednavkaVystavena>
    {
        /// <summary>
        /// Vratime pojmenovani
        /// </summary>
        /// <param name="propertyName">jmeno vlastnosti</param>
        /// <returns>jmeno</returns>
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
               
            // The names are compared exactly against nameof values, so the first match returns and
            // later checks are not reached.
            if (propertyName == nameof(ObjednavkaVystavena.PravniSubjektJmeno))
            { return (PopisNazvu)"Název dodavatele"; }
            if (propertyName == nameof(ObjednavkaVystavena.Datum))
            { return (PopisNazvu)"Datum dodání"; }
            if (propertyName == nameof(ObjednavkaVystavena.DatumPorizeni))
            { return (PopisNazvu)"Datum"; }

            // Any property not matched above keeps the caption the base metadata gives it.
            return base.DejNazvyClenuDat(propertyName);
        }

        /// <summary>
        /// Vrátí seznam dostupných datových typů pro dokumenty
        /// </summary>
        /// <param name="propertyName">Název property</param>
        /// <returns></returns>
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // propertyName is ignored, and every call returns a new one-element list.
            return new List<Type>() { typeof(ObjednavkaVystavena) };
        }
    }
    #endregion
}
