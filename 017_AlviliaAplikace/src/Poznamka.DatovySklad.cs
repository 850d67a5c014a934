using System;
using System.Drawing;
using System.Security.Cryptography;

using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Shared;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    #region DS_TypPolozky1

    /// <summary>
    /// Datový objekt typu položky.
    /// </summary>
    [DataInfo(@"DS typ položky 1")]
    public class DS_TypPolozky1 : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu typu položky.
        /// </summary>
        public DS_TypPolozky1(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            // Overridden to return false. DS_UctovaSkupina, DS_UctovaTrida and the income
            // statement types do not override it and keep the base behaviour.
            get { return false; }
        }

        private String _Typ;
        /// <summary>
        /// Typ položky.
        /// </summary>
        [AXBindable(@"Typ")]
        [Indexed]
        public String Typ
        {
            // The string key is the property name. It has to change together with the property, or
            // the value is read and written under a different member.
            get { return GetMemberValue("Typ", ref _Typ); }
            set { SetMemberValue("Typ", value, ref _Typ); }
        }

        private String _Nazev;
        /// <summary>
        /// Název položky.
        /// </summary>
        [AXBindable(@"Nazev")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // Joins type and name with a single space. For example, "A" and "Material" give "A
            // Material", and a null part becomes an empty string.
            return string.Format("{0} {1}", Typ, Nazev);
        }
    }

    #endregion DS_TypPolozky1

    #region DS_Ucet

    /// <summary>
    /// Datový objekt účtu.
    /// </summary>
    [DataInfo(@"DS účet")]
    public class DS_Ucet : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účtu.
        /// </summary>
        public DS_Ucet(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private String _Ucet;
        /// <summary>
        /// Zkratka účtu.
        /// </summary>
        [AXBindable(@"Účet")]
        [Indexed]
        public String Ucet
        {
            get { return GetMemberValue("Ucet", ref _Ucet); }
            set { SetMemberValue("Ucet", value, ref _Ucet); }
        }

        private String _Nazev;
        /// <summary>
        /// Název účtu.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        private DS_VysledovkaDetail _Vysledovka;
        /// <summary>
        /// Vazba na detail výsledovky.
        /// </summary>
        [AXBindable(@"Výsledovka")]
        public DS_VysledovkaDetail Vysledovka
        {
            // Links the account to a detail line of the income statement. The chain goes detail,
            // then group through Skupina, then total through Celkem.
            get { return GetMemberValue("Vysledovka", ref _Vysledovka); }
            set { SetMemberValue("Vysledovka", value, ref _Vysledovka); }
        }

        private DS_UctovaSkupina _Skupina;
        /// <summary>
        /// Skupina, do které účet patří.
        /// </summary>
        [AXBindable(@"Skupina")]
        public DS_UctovaSkupina Skupina
        {
            // The account group in turn points to its account class through Trida, which gives
            // account, group, class.
            get { return GetMemberValue("Skupina", ref _Skupina); }
            set { SetMemberValue("Skupina", value, ref _Skupina); }
        }

        public override string DejKratkyPopis()
        {
            // Returns the name only. A null Nazev gives a null description.
            return Nazev;
        }
    }

    #endregion DS_Ucet

    #region DS_UcetniDatum

    /// <summary>
    /// Datový objekt účetní datum.
    /// </summary>
    [DataInfo(@"DS účetní datum")]
    public class DS_UcetniDatum : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účetního datumu.
        /// </summary>
        public DS_UcetniDatum(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private String _Kod;
        /// <summary>
        /// Kód účetního data.
        /// </summary>
        [AXBindable(@"Kod")]
        [Indexed]
        public String Kod
        {
            get { return GetMemberValue("Kod", ref _Kod); }
            set { SetMemberValue("Kod", value, ref _Kod); }
        }

        private DS_UcetniRok _UcetniRok;
        /// <summary>
        /// Účetní rok.
        /// </summary>
        [AXBindable(@"Účetní rok")]
        public DS_UcetniRok UcetniRok
        {
            // Stored independently of KalendarniRok. Nothing in this class keeps the two
            // consistent with each other.
            get { return GetMemberValue("UcetniRok", ref _UcetniRok); }
            set { SetMemberValue("UcetniRok", value, ref _UcetniRok); }
        }

        /// <summary>
        /// Účtení datum jako komputovaná hodnota.
        /// </summary>
        [PersistentAlias("AddMonths(AddYears(#1/1/2000#, KalendarniRok - 2000), KalendarniMesic - 1)")]
        public DateTime Datum
        {
            get
            {
                // Builds the first day of the stored year and month. A month outside 1 to 12 or a
                // year outside 1 to 9999, including the default 0, makes the DateTime constructor
                // throw ArgumentOutOfRangeException. For example, year 2024 and month 3 give 1
                // March 2024.
                return new DateTime(KalendarniRok, KalendarniMesic, 1);
            }
        }

        /// <summary>
        /// Průběžný rok od posledního kalendářního roku.
        /// </summary>
        [PersistentAlias("Floor(DateDiffMonth(LocalDateTimeToday(), Datum) / 12)")]
        [AXBindable(@"Rok průběžný")]
        public int RokPrubezny
        {
            // This value is recalculated from the alias expression rather than stored, so it
            // changes with the current date. For example, a difference of 25 months gives Floor(25
            // / 12) = 2.
            get { return AXEvaluateAlias<int>("RokPrubezny", true, false); }
        }

        private DS_UcetniMesic _UcetniMesic;
        /// <summary>
        /// Účtení měsíc.
        /// </summary>
        [AXBindable(@"Účetní měsíc")]
        public DS_UcetniMesic UcetniMesic
        {
            get { return GetMemberValue("UcetniMesic", ref _UcetniMesic); }
            set { SetMemberValue("UcetniMesic", value, ref _UcetniMesic); }
        }

        private DS_TypUcetnihoObdobiEnum _TypObdobi;
        /// <summary>
        /// Typ účtního období.
        /// </summary>
        [AXBindable(@"TypObdobi")]
        [Indexed]
        public DS_TypUcetnihoObdobiEnum TypObdobi
        {
            // Indexed together with the calendar fields so that periods can be filtered by type.
            get { return GetMemberValue("TypObdobi", ref _TypObdobi); }
            set { SetMemberValue("TypObdobi", value, ref _TypObdobi); }
        }

        private int _KalendarniRok;
        /// <summary>
        /// Kalendářní rok.
        /// </summary>
        [AXBindable(@"Rok")]
        [Indexed]
        public int KalendarniRok
        {
            get { return GetMemberValue("KalendarniRok", ref _KalendarniRok); }
            set { SetMemberValue("KalendarniRok", value, ref _KalendarniRok); }
        }

        private String _KalendarniKvartal;
        /// <summary>
        /// Kalendářní kvartál.
        /// </summary>
        [AXBindable(@"Kvartál")]
        [Indexed]
        public String KalendarniKvartal
        {
            // Stored as text rather than computed from KalendarniMesic, so the quarter is whatever
            // value was written.
            get { return GetMemberValue("KalendarniKvartal", ref _KalendarniKvartal); }
            set { SetMemberValue("KalendarniKvartal", value, ref _KalendarniKvartal); }
        }

        private int _KalendarniMesic;
        /// <summary>
        /// Kalendářní měsíc.
        /// </summary>
        [AXBindable(@"Měsíc")]
        [Indexed]
        public int KalendarniMesic
        {
            get { return GetMemberValue("KalendarniMesic", ref _KalendarniMesic); }
            set { SetMemberValue("KalendarniMesic", value, ref _KalendarniMesic); }
        }
    }

    #endregion DS_UcetniDatum

    #region DS_UcetniMesic

    /// <summary>
    /// Datový objekt účetní mesíc.
    /// </summary>
    [DataInfo(@"DS účetní měsíc")]
    public class DS_UcetniMesic : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účetní měsíc.
        /// </summary>
        public DS_UcetniMesic(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private Int32 _Cislo;
        /// <summary>
        /// Číslo účetního měsíce.
        /// </summary>
        [AXBindable(@"Číslo")]
        [Indexed]
        public Int32 Cislo
        {
            // Indexed so that months can be looked up by their number.
            get { return GetMemberValue("Cislo", ref _Cislo); }
            set { SetMemberValue("Cislo", value, ref _Cislo); }
        }

        private String _Nazev;
        /// <summary>
        /// Název účetního měsíce.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }
    }

    #endregion DS_UcetniMesic

    #region DS_UcetniRok

    /// <summary>
    /// Datový objekt účetní rok.
    /// </summary>
    [DataInfo(@"DS účetní rok")]
    public class DS_UcetniRok : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účetního roku.
        /// </summary>
        public DS_UcetniRok(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private String _Oznaceni;
        /// <summary>
        /// Označení roku.
        /// </summary>
        [AXBindable(@"Označení")]
        [Indexed]
        public String Oznaceni
        {
            get { return GetMemberValue("Oznaceni", ref _Oznaceni); }
            set { SetMemberValue("Oznaceni", value, ref _Oznaceni); }
        }

        private String _Nazev;
        /// <summary>
        /// Název roku.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        private DateTime _DatumOd;
        /// <summary>
        /// Datum od účetního roku.
        /// </summary>
        [AXBindable(@"Datum od")]
        [Indexed]
        public DateTime DatumOd
        {
            // DatumOd and DatumDo are independent values. Nothing here checks that DatumOd is not
            // later than DatumDo.
            get { return GetMemberValue("DatumOd", ref _DatumOd); }
            set { SetMemberValue("DatumOd", value, ref _DatumOd); }
        }

        private DateTime _DatumDo;
        /// <summary>
        /// Datum do účetního roku.
        /// </summary>
        [AXBindable(@"Datum do")]
        [Indexed]
        public DateTime DatumDo
        {
            get { return GetMemberValue("DatumDo", ref _DatumDo); }
            set { SetMemberValue("DatumDo", value, ref _DatumDo); }
        }
    }

    #endregion DS_UcetniRok

    #region DS_UctovaSkupina

    /// <summary>
    /// Datový objekt účtová skupina.
    /// </summary>
    [DataInfo(@"DS účtová skupina")]
    public class DS_UctovaSkupina : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účtové skupiny.
        /// </summary>
        public DS_UctovaSkupina(Session session)
            : base(session)
        {
        }

        private String _Kod;
        /// <summary>
        /// Kód účetní skupiny.
        /// </summary>
        [AXBindable(@"Kód")]
        [Size(2)]
        [Indexed]
        public String Kod
        {
            get { return GetMemberValue("Kod", ref _Kod); }
            set { SetMemberValue("Kod", value, ref _Kod); }
        }

        private String _Nazev;
        /// <summary>
        /// Název účetní skupiny.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        private DS_UctovaTrida _Trida;
        /// <summary>
        /// Číslo třídy, do které tato skupna patří.
        /// </summary>
        [AXBindable(@"Třída")]
        public DS_UctovaTrida Trida
        {
            get { return GetMemberValue("Trida", ref _Trida); }
            set { SetMemberValue("Trida", value, ref _Trida); }
        }

        public override string DejKratkyPopis()
        {
            // For example, code "01" and name "Cash" give "01 - Cash".
            return string.Format("{0} - {1}", Kod, Nazev);
        }
    }

    #endregion DS_UctovaSkupina

    #region DS_UctovaTrida

    /// <summary>
    /// Datový objekt účtová třída.
    /// </summary>
    [DataInfo(@"DS účtová třída")]
    public class DS_UctovaTrida : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu účtové třídy.
        /// </summary>
        public DS_UctovaTrida(Session session)
            : base(session)
        {
        }

        private String _Kod;
        /// <summary>
        /// Kód účtové třídy.
        /// </summary>
        [AXBindable(@"Kód")]
        [Size(1)]
        [Indexed]
        public String Kod
        {
            get { return GetMemberValue("Kod", ref _Kod); }
            set { SetMemberValue("Kod", value, ref _Kod); }
        }

        private String _Nazev;
        /// <summary>
        /// Název účetní třídy.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // For example, code "5" and name "Costs" give "5 - Costs".
            return string.Format("{0} - {1}", Kod, Nazev);
        }
    }

    #endregion DS_UctovaTrida

    #region DS_Vyrobce

    /// <summary>
    /// Datový objekt výrobce.
    /// </summary>
    [DataInfo(@"DS výrobce")]
    public class DS_Vyrobce : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu výrobce.
        /// </summary>
        public DS_Vyrobce(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private String _Kod;
        /// <summary>
        /// Kód výrobce.
        /// </summary>
        [AXBindable(@"Kod")]
        [Indexed]
        public String Kod
        {
            get { return GetMemberValue("Kod", ref _Kod); }
            set { SetMemberValue("Kod", value, ref _Kod); }
        }

        private String _Nazev;
        /// <summary>
        /// Název výrobce.
        /// </summary>
        [AXBindable(@"Nazev")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // Always returns null, so this type never supplies a short description of its own.
            return null;
        }
    }

    #endregion DS_Vyrobce

    #region DS_VysledovkaCelkem

    /// <summary>
    /// Datový objekt výsledovky celkem.
    /// </summary>
    [DataInfo(@"DS výsledovka celkem")]
    public class DS_VysledovkaCelkem : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu výsledovky celkem.
        /// </summary>
        public DS_VysledovkaCelkem(Session session)
            : base(session)
        {
        }

        private String _Oznaceni;
        /// <summary>
        /// Libovolné označení účtového celku.
        /// </summary>
        [AXBindable(@"Označení")]
        [Indexed]
        public String Oznaceni
        {
            get { return GetMemberValue("Oznaceni", ref _Oznaceni); }
            set { SetMemberValue("Oznaceni", value, ref _Oznaceni); }
        }

        private String _Nazev;
        /// <summary>
        /// Název účtového celku.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // The total, group and detail types all describe themselves by name only, so Oznaceni
            // does not appear in their short description.
            return Nazev;
        }
    }

    #endregion DS_VysledovkaCelkem

    #region DS_VysledovkaDetail

    /// <summary>
    /// Datový objekt detailu výsledovky.
    /// </summary>
    [DataInfo(@"DS výsledovka detail")]
    public class DS_VysledovkaDetail : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu detailu výsledovky.
        /// </summary>
        public DS_VysledovkaDetail(Session session)
            : base(session)
        {
        }

        private String _Oznaceni;
        /// <summary>
        /// Libovolné označení detailu výsledovky.
        /// </summary>
        [AXBindable(@"Označení")]
        [Indexed]
        public String Oznaceni
        {
            get { return GetMemberValue("Oznaceni", ref _Oznaceni); }
            set { SetMemberValue("Oznaceni", value, ref _Oznaceni); }
        }

        private String _Nazev;
        /// <summary>
        /// Název detailu výsledovky.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// Links a detail to its group. Accounts point to details through their Vysledovka
        /// property.
        /// </summary>
        private DS_VysledovkaSkupina _Skupina;
        /// <summary>
        /// Skupina výsledovky.
        /// </summary>
        [AXBindable(@"Skupina")]
        public DS_VysledovkaSkupina Skupina
        {
            get { return GetMemberValue("Skupina", ref _Skupina); }
            set { SetMemberValue("Skupina", value, ref _Skupina); }
        }

        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }

    #endregion DS_VysledovkaDetail

    #region DS_VysledovkaSkupina

    /// <summary>
    /// Datový objekt skupiny výsledovky.
    /// </summary>
    [DataInfo(@"DS výsledovka skupina")]
    public class DS_VysledovkaSkupina : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu skupiny výsledovky.
        /// </summary>
        public DS_VysledovkaSkupina(Session session)
            : base(session)
        {
        }

        private String _Oznaceni;
        /// <summary>
        /// Libovolné označení skupiny výsledovky.
        /// </summary>
        [AXBindable(@"Označení")]
        [Indexed]
        public String Oznaceni
        {
            get { return GetMemberValue("Oznaceni", ref _Oznaceni); }
            set { SetMemberValue("Oznaceni", value, ref _Oznaceni); }
        }

        private String _Nazev;
        /// <summary>
        /// Název skupiny výsledovky.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// Links a group to its total, which forms the top level of the income statement hierarchy.
        /// </summary>
        private DS_VysledovkaCelkem _Celkem;
        /// <summary>
        /// Výsledovka celkem, do které tato skupina patří.
        /// </summary>
        [AXBindable(@"Celkem")]
        public DS_VysledovkaCelkem Celkem
        {
            get { return GetMemberValue("Celkem", ref _Celkem); }
            set { SetMemberValue("Celkem", value, ref _Celkem); }
        }

        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }

    #endregion DS_VysledovkaSkupina

    #region DS_Zeme

    /// <summary>
    /// Datový objekt země.
    /// </summary>
    [DataInfo(@"DS země")]
    public class DS_Zeme : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor datového objektu země.
        /// </summary>
        public DS_Zeme(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Informace o generování GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private String _Kod;
        /// <summary>
        /// Kód země.
        /// </summary>
        [AXBindable(@"Kod")]
        [Indexed]
        public String Kod
        {
            get { return GetMemberValue("Kod", ref _Kod); }
            set { SetMemberValue("Kod", value, ref _Kod); }
        }

        private String _Nazev;
        /// <summary>
        /// Název země.
        /// </summary>
        [AXBindable(@"Název")]
        [Indexed]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        private TypZemeDSEnum _Typ;
        /// <summary>
        /// Typ země.
        /// </summary>
        [AXBindable(@"Typ")]
        [Indexed]
        public TypZemeDSEnum Typ
        {
            // Stored as the enum's numeric value, see TypZemeDSEnum.
            get { return GetMemberValue("Typ", ref _Typ); }
            set { SetMemberValue("Typ", value, ref _Typ); }
        }

        /// <summary>
        /// Typ země.
        /// </summary>
        public enum TypZemeDSEnum
        {
            /// <summary>
            /// Tuzemsko.
            /// </summary>
            Tuzemsko = 1,

            /// <summary>
            /// Evropská unie.
            /// </summary>
            EvropskáUnie = 2,

            /// <summary>
            /// Třetí země.
            /// </summary>
            TřetíZemě = 3
        }
    }

    #endregion DS_Zeme

    #region PravaDS

    #region PravaDS_PohybProduktu

    /// <summary>
    /// Proxy objekt práv na DS_PohybProduktu.
    /// </summary>
    [AXProxy(typeof(DS_PohybProduktu))]
    public class PravaDS_PohybProduktu : PravaKDatum
    {
        /// <summary>
        /// Konstruktor proxy objektu práv na DS_PohybProduktu.
        /// </summary>
        public PravaDS_PohybProduktu(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
    }

    #endregion PravaDS_PohybProduktu

    #endregion PravaDS

    #region DS_PopisObjektu

    /// <summary>
    /// Definice popisu objektu.
    /// </summary>
    [DataInfo("Definice popisu objektu")]
    public class DefinicePopisuObjektu : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor definice popisu objektu.
        /// </summary>
        public DefinicePopisuObjektu(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Popisek objektu.
        /// </summary>
        public override string DejKratkyPopis()
        {
            // Returns the name only. The long form adds the data type name in front of it.
            return Nazev;
        }

        /// <summary>
        /// Popisek objektu.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            // Throws NullReferenceException while Info is unset. A null Nazev leaves the text
            // ending in " - ".
            return Info.Name + " - " + Nazev;
        }

        /// <summary>
        /// Vrací reálný datový typ dle informace informace.
        /// </summary>
        [NonPersistent]
        public Type InfoDataType
        {
            // Like DejDlouhyPopis, this needs Info to be set, otherwise it throws
            // NullReferenceException.
            get { return Info.ObjectDataType; }
        }

        private DataInfo _DataInfo;
        /// <summary>
        /// Informace o datové typu objektu.
        /// </summary>
        [Association("DataInfo-Popisy")]
        [AXBindable("Info")]
        public DataInfo Info
        {
            // The association name must match the one declared on the DataInfo side, otherwise XPO
            // cannot pair the two ends of the relation.
            get { return GetMemberValue("Info", ref _DataInfo); }
            set { SetMemberValue("Info", value, ref _DataInfo); }
        }

        private TypPopisuObjektuEnum _Typ;
        /// <summary>
        /// Typ popisu objektu - titulek, zpráva.
        /// </summary>
        [AXBindable("Typ")]
        public TypPopisuObjektuEnum Typ
        {
            // Distinguishes how the definition is used, for example as a title or as a message.
            get { return GetMemberValue("Typ", ref _Typ); }
            set { SetMemberValue("Typ", value, ref _Typ); }
        }

        private String _Nazev;
        /// <summary>
        /// Název definice uživatelského vzorce.
        /// </summary>
        [AXBindable("Název")]
        public String Nazev
        {
            get { return GetMemberValue("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// Holds the expression evaluated by DejPopisObjektu. An empty value means no description
        /// is produced.
        /// </summary>
        private String _Vzorec;
        /// <summary>
        /// Vzorec definice uživatelského vzorce.
        /// </summary>
        [AXBindable("Vzorec")]
        [Size(SizeAttribute.Unlimited)]
        public String Vzorec
        {
            get { return GetMemberValue("Vzorec", ref _Vzorec); }
            set { SetMemberValue("Vzorec", value, ref _Vzorec); }
        }

        /// <summary>
        /// Vrátí uživatelský popis objektu pomocí vzorce.
        /// </summary>
        /// <param name="data">Objekt k danému typu, pro které lze popis použít.</param>
        /// <returns>Text popisu nebo Null.</returns>
        public String DejPopisObjektu(object data)
        {
            XPBaseObject x = data as XPBaseObject;
            // Returns null when the data is not an XPBaseObject, including when it is null, and
            // when the formula is null, empty or whitespace, so no evaluation is attempted in
            // those cases.
            if ((x != null) && (!String.IsNullOrWhiteSpace(Vzorec)))
            {
                // Evaluate runs the formula against the passed object, not against this
                // definition. A result that is not a string, including a number or a date, comes
                // back as null because of the "as" cast.
                return x.Evaluate(Vzorec) as String;
            }
            return null;
        }
    }

    #endregion DS_PopisObjektu
}
