/*
 * Stores the header values of a filing marked "FÚ": the FÚ number and workplace, the payer's DIČ,
 * name, type and address, contact details, the signing person, an authorised person and whoever
 * compiled the filing. It is a persistent object created inside an XPO Session. Each property
 * reads and writes its private field only through the base class's GetMemberValue and
 * SetMemberValue, so any change handling lives in the base and not here. KopirujZ is the only
 * logic: it copies every header value from another instance through those same setters, which lets
 * one object be filled from another.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Hlavičkové údaje pro FÚ")]
    public class HlavickoveUdajeProFU : DatovyObjekt
    {
        /// <summary>
        /// CisloFU and PracovisteFU are plain ints, so a header that was never filled in reads 0
        /// here, not null, and code that checks for a missing value has to test for 0.
        /// </summary>
        private int _CisloFU;
        private int _PracovisteFU;
        private string _DIC;
        private string _ObchodniJmenoPlatce;
        /// <summary>
        /// Both enum fields start at the enum's zero value until something assigns them, so a new
        /// header already carries a subject type and a payer type.
        /// </summary>
        private TypDanovehoSubjektuEnum _TypSubjektu;
        private TypPlatceDPHEnum _TypPlatce;
        private string _PrijmeniPlatce;
        private string _JmenoPlatce;
        /// <summary>
        /// The address parts are separate strings with no combined form in this class; the house
        /// numbers and PSČ are strings too, so they keep any formatting exactly as entered and are
        /// never parsed as numbers.
        /// </summary>
        private string _Ulice;
        private string _CisloPopisne;
        private string _CisloOrientacni;
        private string _PSC;
        private string _Obec;
        private string _Stat;
        private string _Telefon;
        private string _Email;
        private string _IDDatoveSchranky;
        /// <summary>
        /// EkonomickaCinnost is an int code, so an unset value reads 0 and nothing here checks its
        /// range.
        /// </summary>
        private int _EkonomickaCinnost;
        /// <summary>
        /// The signing-person enums also start at their zero value, while the name, date and
        /// identifier fields below it stay null until set.
        /// </summary>
        private TypPodepisujiciOsobyEnum _TypPodepisujiciOsoby;
        private KodPodepisujiciOsobyEnum _KodPodepisujiciOsoby;
        private string _JmenoPodepisujiciOsoby;
        private string _PrijmeniPodepisujiciOsoby;
        /// <summary>
        /// The birth date is nullable, so "no date" is stored as null and kept apart from any real
        /// date, including DateTime.MinValue.
        /// </summary>
        private DateTime? _DatumNarozeniPodepisujiciOsoby;
        private string _EvidencniCisloPodepisujiciOsoby;
        private string _NazevPodepisujiciOsoby;
        private string _ICPodepisujiciOsoby;
        private string _JmenoOpravneneOsoby;
        private string _PrijmeniOpravneneOsoby;
        private string _VztahOpravneneOsoby;
        private string _SestavilJmeno;
        private string _SestavilPrijmeni;
        private string _SestavilTelefon;
        private string _SestaviEmail;

        /// <summary>
        /// Every property follows one pattern: the getter passes its backing field by ref to
        /// GetMemberValue, and the setter passes the new value and the field to SetMemberValue. The
        /// AXBindable text is the property's label. A new header value needs three things to stay
        /// consistent: a field, a property like this one, and a line in KopirujZ.
        /// </summary>
        [AXBindable("Číslo FÚ")]
        public int CisloFU
        {
            get { return GetMemberValue(ref _CisloFU); }
            set { SetMemberValue(value, ref _CisloFU); }
        }

        [AXBindable("Pracoviště FÚ")]
        public int PracovisteFU
        {
            get { return GetMemberValue(ref _PracovisteFU); }
            set { SetMemberValue(value, ref _PracovisteFU); }
        }

        [AXBindable("DIČ")]
        public string DIC
        {
            get { return GetMemberValue(ref _DIC); }
            set { SetMemberValue(value, ref _DIC); }
        }

        [AXBindable("Obchodní jméno")]
        public string ObchodniJmenoPlatce
        {
            get { return GetMemberValue(ref _ObchodniJmenoPlatce); }
            set { SetMemberValue(value, ref _ObchodniJmenoPlatce); }
        }

        [AXBindable("Typ subjektu")]
        public TypDanovehoSubjektuEnum TypSubjektu
        {
            get { return GetMemberValue(ref _TypSubjektu); }
            set { SetMemberValue(value, ref _TypSubjektu); }
        }

        [AXBindable("Typ plátce")]
        public TypPlatceDPHEnum TypPlatce
        {
            get { return GetMemberValue(ref _TypPlatce); }
            set { SetMemberValue(value, ref _TypPlatce); }
        }

        [AXBindable("Příjmení plátce")]
        public string PrijmeniPlatce
        {
            get { return GetMemberValue(ref _PrijmeniPlatce); }
            set { SetMemberValue(value, ref _PrijmeniPlatce); }
        }

        [AXBindable("Jméno plátce")]
        public string JmenoPlatce
        {
            get { return GetMemberValue(ref _JmenoPlatce); }
            set { SetMemberValue(value, ref _JmenoPlatce); }
        }

        [AXBindable("Ulice")]
        public string Ulice
        {
            get { return GetMemberValue(ref _Ulice); }
            set { SetMemberValue(value, ref _Ulice); }
        }

        [AXBindable("Číslo popisné")]
        public string CisloPopisne
        {
            get { return GetMemberValue(ref _CisloPopisne); }
            set { SetMemberValue(value, ref _CisloPopisne); }
        }

        [AXBindable("Číslo orientační")]
        public string CisloOrientacni
        {
            get { return GetMemberValue(ref _CisloOrientacni); }
            set { SetMemberValue(value, ref _CisloOrientacni); }
        }

        [AXBindable("PSČ")]
        public string PSC
        {
            get { return GetMemberValue(ref _PSC); }
            set { SetMemberValue(value, ref _PSC); }
        }

        [AXBindable("Obec")]
        public string Obec
        {
            get { return GetMemberValue(ref _Obec); }
            set { SetMemberValue(value, ref _Obec); }
        }

        [AXBindable("Stát")]
        public string Stat
        {
            get { return GetMemberValue(ref _Stat); }
            set { SetMemberValue(value, ref _Stat); }
        }

        [AXBindable("Telefon")]
        public string Telefon
        {
            get { return GetMemberValue(ref _Telefon); }
            set { SetMemberValue(value, ref _Telefon); }
        }

        [AXBindable("Email")]
        public string Email
        {
            get { return GetMemberValue(ref _Email); }
            set { SetMemberValue(value, ref _Email); }
        }

        [AXBindable("ID datove schránky")]
        public string IDDatoveSchranky
        {
            get { return GetMemberValue(ref _IDDatoveSchranky); }
            set { SetMemberValue(value, ref _IDDatoveSchranky); }
        }

        [AXBindable("Hlavní ekonomická činnost")]
        public int EkonomickaCinnost
        {
            get { return GetMemberValue(ref _EkonomickaCinnost); }
            set { SetMemberValue(value, ref _EkonomickaCinnost); }
        }

        [AXBindable("Typ podepisující osoby")]
        public TypPodepisujiciOsobyEnum TypPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _TypPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _TypPodepisujiciOsoby); }
        }

        [AXBindable("Kód podepisující osoby")]
        public KodPodepisujiciOsobyEnum KodPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _KodPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _KodPodepisujiciOsoby); }
        }

        [AXBindable("Jméno podepisující osoby")]
        public string JmenoPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _JmenoPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _JmenoPodepisujiciOsoby); }
        }

        [AXBindable("Příjmení podepisující osoby")]
        public string PrijmeniPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _PrijmeniPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _PrijmeniPodepisujiciOsoby); }
        }

        /// <summary>
        /// Because the type is DateTime?, this value can be cleared back to null through the
        /// setter. The other date-like data here is free text, which stays null until set.
        /// </summary>
        [AXBindable("Datum narození podepisující osoby")]
        public DateTime? DatumNarozeniPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _DatumNarozeniPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _DatumNarozeniPodepisujiciOsoby); }
        }

        /// <summary>
        /// The fields from here down to ICPodepisujiciOsoby are plain strings with no validation in
        /// this class, so any format rules for them must be enforced by whoever fills them.
        /// </summary>
        [AXBindable("Evidenční číslo osvědčení")]
        public string EvidencniCisloPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _EvidencniCisloPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _EvidencniCisloPodepisujiciOsoby); }
        }

        [AXBindable("Název právnické osoby zástupce")]
        public string NazevPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _NazevPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _NazevPodepisujiciOsoby); }
        }

        [AXBindable("IČ právnické osoby zástupce")]
        public string ICPodepisujiciOsoby
        {
            get { return GetMemberValue(ref _ICPodepisujiciOsoby); }
            set { SetMemberValue(value, ref _ICPodepisujiciOsoby); }
        }

        /// <summary>
        /// The authorised-person fields are independent of the signing-person fields, and nothing
        /// here copies values between the two groups.
        /// </summary>
        [AXBindable("Jméno opr. osoby")]
        public string JmenoOpravneneOsoby
        {
            get { return GetMemberValue(ref _JmenoOpravneneOsoby); }
            set { SetMemberValue(value, ref _JmenoOpravneneOsoby); }
        }

        [AXBindable("Příjmení opr. osoby")]
        public string PrijmeniOpravneneOsoby
        {
            get { return GetMemberValue(ref _PrijmeniOpravneneOsoby); }
            set { SetMemberValue(value, ref _PrijmeniOpravneneOsoby); }
        }


        [AXBindable("Vztah opr. osoby")]
        public string VztahOpravneneOsoby
        {
            get { return GetMemberValue(ref _VztahOpravneneOsoby); }
            set { SetMemberValue(value, ref _VztahOpravneneOsoby); }
        }

        /// <summary>
        /// The Sestavil fields describe who compiled the filing. They are free strings like the
        /// payer's contacts, and this class does not check them for format.
        /// </summary>
        [AXBindable("Sestavil jméno")]
        public string SestavilJmeno
        {
            get { return GetMemberValue(ref _SestavilJmeno); }
            set { SetMemberValue(value, ref _SestavilJmeno); }
        }

        [AXBindable("Sestavil příjmení")]
        public string SestavilPrijmeni
        {
            get { return GetMemberValue(ref _SestavilPrijmeni); }
            set { SetMemberValue(value, ref _SestavilPrijmeni); }
        }

        [AXBindable("Sestavil telefon")]
        public string SestavilTelefon
        {
            get { return GetMemberValue(ref _SestavilTelefon); }
            set { SetMemberValue(value, ref _SestavilTelefon); }
        }

        [AXBindable("SestaviEmail")]
        public string SestaviEmail
        {
            get { return GetMemberValue(ref _SestaviEmail); }
            set { SetMemberValue(value, ref _SestaviEmail); }
        }

        /// <summary>
        /// The Session is handed straight to the base class, so the object belongs to that session
        /// from the moment it is created.
        /// </summary>
        public HlavickoveUdajeProFU(Session session) : base(session) { }

        /// <summary>
        /// Overwrites every header value of this object with the values of zdroj. Assignments go
        /// through the public setters rather than the backing fields, so SetMemberValue sees each
        /// change just as it would for an edit made through the property.
        /// </summary>
        public void KopirujZ(HlavickoveUdajeProFU zdroj)
        {
            // A null source is a no-op: the method returns before touching anything, so the target
            // keeps all its current values and no exception is thrown.
            if (zdroj == null) return;
            
            // The assignments follow the field order, one per field, 33 in all. String values are
            // shared by reference, which is harmless because strings are immutable.
            this.CisloFU = zdroj.CisloFU;
            this.PracovisteFU = zdroj.PracovisteFU;
            this.DIC = zdroj.DIC;
            this.ObchodniJmenoPlatce = zdroj.ObchodniJmenoPlatce;
            this.TypSubjektu = zdroj.TypSubjektu;
            this.TypPlatce = zdroj.TypPlatce;
            this.PrijmeniPlatce = zdroj.PrijmeniPlatce;
            this.JmenoPlatce = zdroj.JmenoPlatce;
            this.Ulice = zdroj.Ulice;
            this.CisloPopisne = zdroj.CisloPopisne;
            this.CisloOrientacni = zdroj.CisloOrientacni;
            this.PSC = zdroj.PSC;
            this.Obec = zdroj.Obec;
            this.Stat = zdroj.Stat;
            this.Telefon = zdroj.Telefon;
            this.Email = zdroj.Email;
            this.IDDatoveSchranky = zdroj.IDDatoveSchranky;
            this.EkonomickaCinnost = zdroj.EkonomickaCinnost;
            // The enums are copied as values, so a source that never set them passes its zero
            // values on and overwrites what the target had.
            this.TypPodepisujiciOsoby = zdroj.TypPodepisujiciOsoby;
            this.KodPodepisujiciOsoby = zdroj.KodPodepisujiciOsoby;
            this.JmenoPodepisujiciOsoby = zdroj.JmenoPodepisujiciOsoby;
            this.PrijmeniPodepisujiciOsoby = zdroj.PrijmeniPodepisujiciOsoby;
            // The nullable date is copied as it is, so a null in the source clears any date the
            // target held.
            this.DatumNarozeniPodepisujiciOsoby = zdroj.DatumNarozeniPodepisujiciOsoby;
            this.EvidencniCisloPodepisujiciOsoby = zdroj.EvidencniCisloPodepisujiciOsoby;
            this.NazevPodepisujiciOsoby = zdroj.NazevPodepisujiciOsoby;
            this.ICPodepisujiciOsoby = zdroj.ICPodepisujiciOsoby;
            this.JmenoOpravneneOsoby = zdroj.JmenoOpravneneOsoby;
            this.PrijmeniOpravneneOsoby = zdroj.PrijmeniOpravneneOsoby;
            this.VztahOpravneneOsoby = zdroj.VztahOpravneneOsoby;
            this.SestavilJmeno = zdroj.SestavilJmeno;
            this.SestavilPrijmeni = zdroj.SestavilPrijmeni;
            this.SestavilTelefon = zdroj.SestavilTelefon;
            // This is the last copied value. A property added to the class but not listed here
            // keeps the target's old value after a copy, without any error.
            this.SestaviEmail = zdroj.SestaviEmail;
        }
    }
}
