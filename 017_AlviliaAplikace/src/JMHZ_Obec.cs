/*
 * XPO code-list entry for a municipality, holding Kod, Nazev and Okres. Kod has a unique index and
 * is limited to 6 characters, while the name and district are limited to 100 characters each.
 * Getters read through GetMemberValue, and setters go through XPO's SetPropertyValue, which stores
 * the value and raises change notification. Descriptions and search keywords are built from these
 * fields.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ Kód Obce pro JMHZ
    /// </summary>
    [DataInfo("Kód Obce pro JMHZ")]
    [Ciselnik]
    public class JMHZ_Obec : DatovyObjekt
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public JMHZ_Obec(Session session)
            : base(session)
        {
        }
        #endregion

        #region ///////////////// PERZISTENTNÍ ///////////////////


        #region Kod

        /// <summary>
        /// Kod
        /// </summary>
        private string _kod;

        /// <summary>
        /// Kod
        /// </summary>
        [Indexed(Unique = true), Size(6)]
        public string Kod { get => GetMemberValue("Kod", ref _kod); set => SetPropertyValue("Kod", ref _kod, value); }

        #endregion Kod

        #region Nazev

        /// <summary>
        /// Nazev obce
        /// </summary>
        private string _nazev;

        /// <summary>
        /// Nazev obce
        /// </summary>
        [Size(100)]
        public string Nazev { get => GetMemberValue("Nazev", ref _nazev); set => SetPropertyValue("Nazev", ref _nazev, value); }

        #endregion Nazev

        #region Okres

        /// <summary>
        /// Okres
        /// </summary>
        private string _okres;

        /// <summary>
        /// Okres
        /// </summary>
        [Size(100)]
        public string Okres { get => GetMemberValue("Okres", ref _okres); set => SetPropertyValue("Okres", ref _okres, value); }

        #endregion Okres

        #endregion

        #region //////////////////// NEPERZISTENTNÍ ///////////////////

        #region DejKratkyPopis
        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // A null part concatenates as empty text, so Nazev "A" with Okres null gives "A - ".
            return Nazev + " - " + Okres;
        }
        #endregion

        #region DejObjektyKlicovychSlov
        /// <inheritdoc />
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // Only Kod and Nazev are offered as keywords, so searching by district does not match;
            // the detailni argument does not change the result.
            return new List<object>() { Kod, Nazev };
        }
        #endregion

        #endregion
    }
}
