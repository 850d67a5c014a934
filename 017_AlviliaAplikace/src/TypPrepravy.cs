/*
 * Defines TypPrepravy, a persistent XPO object marked with DataInfo and Ciselnik, whose values are
 * stored only through the DatovyObjekt GetMemberValue and SetMemberValue accessors. Besides its
 * own codes and defaults, it refers to a ZpusobDodani, which in turn can point back at a
 * TypPrepravy through VychoziTypPrepravy; the two links are separate properties, each set on its
 * own.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.WMS;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typ prepravy
    /// </summary>
    [DataInfo("Typ prepravy"), Ciselnik()]
    public class TypPrepravy : DatovyObjekt
    {
        #region Konstruktory a inicializace

        public TypPrepravy(Session session)
            : base(session)
        {
        }
        
        #endregion

        #region Public property

        /// <summary>
        /// Typ prepravce
        /// </summary>
        [AXBindable("TypPreprace")]
        public TypPrepravceEnum? TypPreprace
        {
            // The enum is nullable, so an object may have no carrier type at all; readers must
            // handle null.
            get { return GetMemberValue(() => TypPreprace); }
            set { SetMemberValue(() => TypPreprace, value); }
        }

        /// <summary>
        /// Kod
        /// </summary>
        [AXBindable("Kod")]
        public string Kod
        {
            get { return GetMemberValue(() => Kod); }
            set { SetMemberValue(() => Kod, value); }
        }

        /// <summary>
        /// Nazev
        /// </summary>
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue(() => Nazev); }
            set { SetMemberValue(() => Nazev, value); }
        }

        /// <summary>
        /// Kod balíku u přepravce
        /// </summary>
        [AXBindable("Kod balíku u přepravce")]
        public string KodBalikuUPrepravce
        {
            get { return GetMemberValue(() => KodBalikuUPrepravce); }
            set { SetMemberValue(() => KodBalikuUPrepravce, value); }
        }

        /// <summary>
        /// Vychozi pocet baliku
        /// </summary>
        [AXBindable("Vychozí počet balíků")]
        public int VychoziPocetBaliku
        {
            get { return GetMemberValue(() => VychoziPocetBaliku); }
            set { SetMemberValue(() => VychoziPocetBaliku, value); }
        }

        /// <summary>
        /// Odkaz
        /// </summary>
        [AXBindable("Způsob dodání")]
        public ZpusobDodani ZpusobDodani
        {
            // A reference to another persistent object; null means no ZpusobDodani is linked.
            get { return GetMemberValue(() => ZpusobDodani); }
            set { SetMemberValue(() => ZpusobDodani, value); }
        }

        /// <summary>
        /// Výchozí manipulační jednotka
        /// </summary>
        [AXBindable("Výchozí manipulační jednotka")]
        public ManipulacniJednotkaBaliku VychoziManimulacniJednotka
        {
            get { return GetMemberValue(() => VychoziManimulacniJednotka); }
            set { SetMemberValue(() => VychoziManimulacniJednotka, value); }
        }
        #endregion

        #region Public method

        public override string DejKratkyPopis()
        {
            // Returns Nazev directly, so an object without a name gives null here, while
            // ZpusobDodani and ZpusobUhrady format their name and give an empty string instead.
            return Nazev;
        }

        #endregion
    }
}
