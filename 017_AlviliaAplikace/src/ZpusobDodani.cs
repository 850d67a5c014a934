/*
 * Defines ZpusobDodani, a persistent XPO object created through a Session and stored through the
 * DatovyObjekt member accessors. New objects start valid because AfterConstruction sets JePlatny,
 * and the database column defaults to true as well. DejKratkyPopis and DejKlicovaSlova build
 * display text from Kod and Nazev, and the static DejZpusobDodaniProKod looks a record up by its
 * code.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.WMS;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Zpusob dodani
    /// </summary>
    [DataInfo("Způsob dodání"), Ciselnik()]
    public class ZpusobDodani : DatovyObjekt
    {
        #region Konstruktory a inicializace

        public ZpusobDodani(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction for objects newly created in code, not when loading stored
        /// rows, so the assignment applies to fresh items and leaves loaded values alone.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            //vychozi nastaveni
            JePlatny = true;
        }

        #endregion

        #region Public property

        /// <summary>
        /// Je polozka nabirana pro dalsi pouziti
        /// </summary>
        [AXBindable("Je platný?")]
        [Nullable(false), ColumnDefaultValue(true)]
        public bool JePlatny
        {
            // Nullable(false) makes the column NOT NULL and ColumnDefaultValue(true) gives it a
            // database default of true, which matches the value set in AfterConstruction.
            get { return GetMemberValue(() => JePlatny); }
            set { SetMemberValue(() => JePlatny, value); }
        }

	    /// <summary>
        /// Identifikacni kod polozky
        /// </summary>
        [AXBindable("Kód")]
        [Indexed()]
        public string Kod
        {
            // Indexed adds a non-unique database index on Kod, so two items can share a code;
            // DejZpusobDodaniProKod then returns just one of them.
            get { return GetMemberValue(() => Kod); }
            set { SetMemberValue(() => Kod, value); }
        }

	    /// <summary>
        /// Kod typu prepravy na strane API
        /// </summary>
        [AXBindable("API kód typu balíku")]
        public string KodTypuPrepravy
        {
            get { return GetMemberValue(() => KodTypuPrepravy); }
            set { SetMemberValue(() => KodTypuPrepravy, value); }
        }

	    /// <summary>
        /// Nazevpolozky
        /// </summary>
        [AXBindable("Název")]
        [Indexed()]
        public string Nazev
        {
            get { return GetMemberValue(() => Nazev); }
            set { SetMemberValue(() => Nazev, value); }
        }

	    /// <summary>
        /// Produkt jednot. zobrazeni informac.
        /// </summary>
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue(() => Produkt); }
            set { SetMemberValue(() => Produkt, value); }
        }

        /// <summary>
        /// Typ prepravce
        /// </summary>
        [AXBindable("Typ přepravce")]
        public TypPrepravceEnum? TypPrepravce
        {
            get { return GetMemberValue(() => TypPrepravce); }
            set { SetMemberValue(() => TypPrepravce, value); }
        }

        /// <summary>
        /// Typ
        /// </summary>
        [AXBindable("Typ")]
        public TypDodaniEnum Typ
        {
            // Typ is not nullable, so an item always has some TypDodaniEnum value.
            get { return GetMemberValue(() => Typ); }
            set { SetMemberValue(() => Typ, value); }
        }


        /// <summary>
        /// Odkaz na sledování zásilky
        /// </summary>
        [AXBindable("Odkaz na sledováni zásilky")]
        public string OdkazNaSledovaniZasilky
        {
            get { return GetMemberValue(() => OdkazNaSledovaniZasilky); }
            set { SetMemberValue(() => OdkazNaSledovaniZasilky, value); }
        }


        /// <summary>
        /// Odkaz na sledování zásilky postfix
        /// </summary>
        [AXBindable("Odkaz na sledováni zásilky postfix")]
        public string OdkazNaSledovaniZasilkyPostfix
        {
            get { return GetMemberValue(() => OdkazNaSledovaniZasilkyPostfix); }
            set { SetMemberValue(() => OdkazNaSledovaniZasilkyPostfix, value); }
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
        /// Vychozi vaha
        /// </summary>
        [AXBindable("Vychozí váha")]
        public double? VychoziVaha
        {
            // Nullable, so a missing default weight stays null instead of reading as 0.
            get { return GetMemberValue(() => VychoziVaha); }
            set { SetMemberValue(() => VychoziVaha, value); }
        }

        /// <summary>
        /// Vychozi doprava pro kontrolu objednávek
        /// </summary>
        [AXBindable("Vychozi doprava pro kontrolu objednávek")]
        public bool VychoziDopravaProKontroluObjednavek
        {
            get { return GetMemberValue(() => VychoziDopravaProKontroluObjednavek); }
            set { SetMemberValue(() => VychoziDopravaProKontroluObjednavek, value); }
        }

        /// <summary>
        /// Vychozi typ prepravy
        /// </summary>
        [AXBindable("Vychozí typ přepravy")]
        public TypPrepravy VychoziTypPrepravy
        {
            // Points to a TypPrepravy, whose own ZpusobDodani property points back here; the two
            // references are separate columns and are set separately.
            get { return GetMemberValue(() => VychoziTypPrepravy); }
            set { SetMemberValue(() => VychoziTypPrepravy, value); }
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

        /// <summary>
        /// Adresa odběrného místa
        /// </summary>
        [AXBindable("Adresa odběrného místa")]
        public string AdresaOdbernehoMista
        {
            // These two use the string-keyed overloads; nameof keeps the key in step with the
            // property name if it is renamed.
            get { return GetMemberValue<string>(nameof(AdresaOdbernehoMista)); }
            set { SetMemberValue(value, nameof(AdresaOdbernehoMista)); }
        }

        /// <summary>
        /// URL Adresy odběrného místa
        /// </summary>
        [AXBindable("URL Adresy odběrného místa")]
        public string UrlAdresyOdbernehoMista
        {
            get { return GetMemberValue<string>(nameof(UrlAdresyOdbernehoMista)); }
            set { SetMemberValue(value, nameof(UrlAdresyOdbernehoMista)); }
        }

        #endregion     

        #region Public method

        public override string DejKratkyPopis()
        {
            // string.Format("{0}", null) yields an empty string, so an unnamed item is described
            // as "" rather than null.
            return string.Format("{0}", Nazev);
        }

        public override string DejKlicovaSlova()
        {
            // Joins code and name with one space; for Kod "A1" and Nazev "Box" the result is "A1
            // Box", and a missing Kod leaves a leading space, " Box".
            return string.Format("{0} {1}", Kod, Nazev);
        }

        #endregion

        #region Static method

        public static ZpusobDodani DejZpusobDodaniProKod(Session session, string kod)
        {
            // Runs a LINQ query over ZpusobDodani through the session for an exact Kod match and
            // returns the first hit, or null when none matches. JePlatny is not checked, so
            // invalid items can be returned, and with duplicate codes and no ordering it is not
            // fixed which one comes back.
            return session.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == kod);
        }

        #endregion
    }
}
