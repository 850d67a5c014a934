/*
 * Persistent object that pairs one KategorieSubjektu with one Subjekt, each end joined through its
 * own association.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Kategorie subjektu")]
    public class VazbaSubjektKategorie : DatovyObjekt
    {

        public VazbaSubjektKategorie(Session session) : base(session)
        { }


        #region Object
     

        /// <summary>
        /// Backing field for Kategorie, one end of the KategorieSubjektu-VazbyNaSubjekt
        /// association.
        /// </summary>
        KategorieSubjektu _Kategorie;
        /// <summary>
        /// Kategorie
        /// </summary>
        [AXBindable("Kategorie")]
        [Association("KategorieSubjektu-VazbyNaSubjekt")]
        public KategorieSubjektu Kategorie
        {
            get
            {
                return GetMemberValue(ref _Kategorie);
            }
            set
            {
                SetMemberValue(ref _Kategorie, value);
            }
        }

        /// <summary>
        /// Backing field for Subjekt, one end of the Subjekt-Kategorie association.
        /// </summary>
        Subjekt _Subjekt;
        /// <summary>
        /// Subjekt
        /// </summary>
        [AXBindable("Subjekt")]
        [Association("Subjekt-Kategorie")]
        public Subjekt Subjekt
        {
            get
            {
                return GetMemberValue(ref _Subjekt);
            }
            set
            {
                SetMemberValue(ref _Subjekt, value);
            }
        }
        #endregion
      
        /// <summary>
        /// The short description comes from base.ToString(), not from the category or subject.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return base.ToString();
        }
    }
}
