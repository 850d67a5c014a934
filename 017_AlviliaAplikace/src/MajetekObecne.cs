/*
 * Defines two persistent code-list entities on DevExpress XPO: a kind of asset change and an asset
 * classification, both deriving from DatovyObjekt. Every stored property follows one pattern, a
 * private backing field read and written through GetMemberValue/SetMemberValue keyed by nameof, so
 * the key string always matches the property name. Two read-only flags on the change kind are XPO
 * persistent aliases computed from enum fields rather than stored columns. Both classes build
 * their short description from Kod and Nazev.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Code-list entry describing one kind of asset change: which accounts and modifications it
    /// posts to, and whether it counts as an evidence, accounting or tax change.
    /// </summary>
    [DataInfo("Druh změny majetku")]
    [Ciselnik]
    public class DruhZmenyMajetku : DatovyObjekt
    {
        /// <summary>
        /// XPO persistent objects are bound to a Session, so the session is passed straight to the
        /// base class.
        /// </summary>
        public DruhZmenyMajetku(Session session) : base(session) { }

        string _Kod;
        /// <summary>
        /// Size(5) caps the database column at five characters, and Indexed adds an index so
        /// lookups by code can use it.
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
        [MainDisplay]
        [Indexed]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue<string>(nameof(Kod), value, ref _Kod); }
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue<string>(nameof(Nazev), value, ref _Nazev); }
        }

        string _OznaceniCastka;
        [AXBindable("Označení částky")]
        public string OznaceniCastka
        {
            get { return GetMemberValue<string>(nameof(OznaceniCastka), ref _OznaceniCastka); }
            set { SetMemberValue<string>(nameof(OznaceniCastka), value, ref _OznaceniCastka); }
        }
        string _OznaceniDatum;
        [AXBindable("Označení data")]
        public string OznaceniDatum
        {
            get { return GetMemberValue<string>(nameof(OznaceniDatum), ref _OznaceniDatum); }
            set { SetMemberValue<string>(nameof(OznaceniDatum), value, ref _OznaceniDatum); }
        }
        /// <summary>
        /// UcetMD and ModifikaceMD form one side of the posting and UcetDal with ModifikaceDal the
        /// other, so a change to one side's account usually goes with a check of its modification
        /// value.
        /// </summary>
        Ucet _UcetMD;
        [AXBindable("Účet MD")]
        public Ucet UcetMD
        {
            get { return GetMemberValue<Ucet>(nameof(UcetMD), ref _UcetMD); }
            set { SetMemberValue<Ucet>(nameof(UcetMD), value, ref _UcetMD); }
        }
        ModifikaceUctuMajetekEnum _ModifikaceMD;
        [AXBindable("Modifikace MD")]
        public ModifikaceUctuMajetekEnum ModifikaceMD
        {
            get { return GetMemberValue<ModifikaceUctuMajetekEnum>(nameof(ModifikaceMD), ref _ModifikaceMD); }
            set { SetMemberValue<ModifikaceUctuMajetekEnum>(nameof(ModifikaceMD), value, ref _ModifikaceMD); }
        }

        Ucet _UcetDal;
        [AXBindable("Účet Dal")]
        public Ucet UcetDal
        {
            get { return GetMemberValue<Ucet>(nameof(UcetDal), ref _UcetDal); }
            set { SetMemberValue<Ucet>(nameof(UcetDal), value, ref _UcetDal); }
        }
        ModifikaceUctuMajetekEnum _ModifikaceDal;
        [AXBindable("Modifikace Dal")]
        public ModifikaceUctuMajetekEnum ModifikaceDal
        {
            get { return GetMemberValue<ModifikaceUctuMajetekEnum>(nameof(ModifikaceDal), ref _ModifikaceDal); }
            set { SetMemberValue<ModifikaceUctuMajetekEnum>(nameof(ModifikaceDal), value, ref _ModifikaceDal); }
        }

        /// <summary>
        /// The evidence kind is kept apart from the accounting and tax kinds below, so one change
        /// kind can classify differently in each view.
        /// </summary>
        DruhEvidencniZmenyMajetkuEnum _DruhZmenyEvidencni;
        [AXBindable("Evidenční druh změny")]
        public DruhEvidencniZmenyMajetkuEnum DruhZmenyEvidencni
        {
            get { return GetMemberValue<DruhEvidencniZmenyMajetkuEnum>(nameof(DruhZmenyEvidencni), ref _DruhZmenyEvidencni); }
            set { SetMemberValue<DruhEvidencniZmenyMajetkuEnum>(nameof(DruhZmenyEvidencni), value, ref _DruhZmenyEvidencni); }
        }

        /// <summary>
        /// JeZarazeni, JeVyrazeni and JeZmenaUmisteni are independent flags; nothing here stops
        /// more than one of them being true at once.
        /// </summary>
        bool _JeZarazeni;
        [AXBindable("Zařazení?")]
        public bool JeZarazeni
        {
            get { return GetMemberValue<bool>(nameof(JeZarazeni), ref _JeZarazeni); }
            set { SetMemberValue<bool>(nameof(JeZarazeni), value, ref _JeZarazeni); }
        }

        bool _JeVyrazeni;
        [AXBindable("Vyřazení?")]
        public bool JeVyrazeni
        {
            get { return GetMemberValue<bool>(nameof(JeVyrazeni), ref _JeVyrazeni); }
            set { SetMemberValue<bool>(nameof(JeVyrazeni), value, ref _JeVyrazeni); }
        }

        bool _JeZmenaUmisteni;
        [AXBindable("Změna umístení?")]
        public bool JeZmenaUmisteni
        {
            get { return GetMemberValue<bool>(nameof(JeZmenaUmisteni), ref _JeZmenaUmisteni); }
            set { SetMemberValue<bool>(nameof(JeZmenaUmisteni), value, ref _JeZmenaUmisteni); }
        }

        CastkaZmenyMajetkuEnum _DruhZmenyUcetni;
        [AXBindable("Účetní druh změny")]
        public CastkaZmenyMajetkuEnum DruhZmenyUcetni
        {
            get { return GetMemberValue<CastkaZmenyMajetkuEnum>(nameof(DruhZmenyUcetni), ref _DruhZmenyUcetni); }
            set { SetMemberValue<CastkaZmenyMajetkuEnum>(nameof(DruhZmenyUcetni), value, ref _DruhZmenyUcetni); }
        }

        /// <summary>
        /// Read-only and not stored: the alias "DruhZmenyUcetni&gt;0" is true for any enum member
        /// with a positive numeric value and false for zero, and because it is a persistent alias
        /// it can also be used inside XPO query criteria.
        /// </summary>
        [AXBindable("Účetní změna?")]
        [PersistentAlias("DruhZmenyUcetni>0")]
        public bool JeUcetniZmena
        {
            get { return AXEvaluateAlias<bool>(nameof(JeUcetniZmena), true); }
        }

        /// <summary>
        /// Mirrors DruhZmenyUcetni for the tax view; JeDanovaZmena below tests it against zero in
        /// the same way.
        /// </summary>
        CastkaZmenyMajetkuEnum _DruhZmenyDanovy;
        [AXBindable("Daňový druh změny")]
        public CastkaZmenyMajetkuEnum DruhZmenyDanovy
        {
            get { return GetMemberValue<CastkaZmenyMajetkuEnum>(nameof(DruhZmenyDanovy), ref _DruhZmenyDanovy); }
            set { SetMemberValue<CastkaZmenyMajetkuEnum>(nameof(DruhZmenyDanovy), value, ref _DruhZmenyDanovy); }
        }
        /// <summary>
        /// Same rule as JeUcetniZmena but over DruhZmenyDanovy, so an enum member with value 0
        /// gives false.
        /// </summary>
        [AXBindable("Daňová změna?")]
        [PersistentAlias("DruhZmenyDanovy>0")]
        public bool JeDanovaZmena
        {
            get { return AXEvaluateAlias<bool>(nameof(JeDanovaZmena), true); }
        }

        bool _Neuctovat;
        [AXBindable("Neúčtovat?")]
        public bool Neuctovat
        {
            get { return GetMemberValue<bool>(nameof(Neuctovat), ref _Neuctovat); }
            set { SetMemberValue<bool>(nameof(Neuctovat), value, ref _Neuctovat); }
        }

        bool _JeProDKP;
        [AXBindable("Pro DKP?")]
        public bool JeProDKP
        {
            get { return GetMemberValue<bool>(nameof(JeProDKP), ref _JeProDKP); }
            set { SetMemberValue<bool>(nameof(JeProDKP), value, ref _JeProDKP); }
        }

        /// <summary>
        /// Joins code and name with one space, e.g. Kod "Z1" and Nazev "Nákup" give "Z1 Nákup"; a
        /// null Kod becomes an empty string, leaving a leading space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }

    /// <summary>
    /// Code-list entry for classifying assets, linking a classification item to its depreciation
    /// group, account and SKP item.
    /// </summary>
    [DataInfo("Klasifikace majetku")]
    [Ciselnik]
    public class KlasifikaceMajetku : DatovyObjekt
    {
        public KlasifikaceMajetku(Session session) : base(session) { }

        string _Kod;
        /// <summary>
        /// Unlike DruhZmenyMajetku.Kod this code has no Size attribute, so it takes XPO's default
        /// string column length.
        /// </summary>
        [AXBindable("Položka")]
        [MainDisplay]
        [Indexed]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue<string>(nameof(Kod), value, ref _Kod); }
        }

        string _CZ_CPA_CC;
        [AXBindable("CZ-CPA/CC")]
        public string CZ_CPA_CC
        {
            get { return GetMemberValue<string>(nameof(CZ_CPA_CC), ref _CZ_CPA_CC); }
            set { SetMemberValue<string>(nameof(CZ_CPA_CC), value, ref _CZ_CPA_CC); }
        }

        string _Nazev;
        /// <summary>
        /// SizeAttribute.Unlimited makes XPO create an unbounded text column, so long
        /// classification names are not cut to the default length.
        /// </summary>
        [AXBindable("Název")]
        [Size(SizeAttribute.Unlimited)]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue<string>(nameof(Nazev), value, ref _Nazev); }
        }
        /// <summary>
        /// Same format as DruhZmenyMajetku.DejKratkyPopis: code, one space, name.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }

        /// <summary>
        /// Reference to another persistent object; XPO stores it as a foreign key to
        /// OdpisovaSkupinaMajetku.
        /// </summary>
        OdpisovaSkupinaMajetku _OdpisovaSkupina;
        [AXBindable("Odpisová skupina")]
        public OdpisovaSkupinaMajetku OdpisovaSkupina
        {
            get { return GetMemberValue<OdpisovaSkupinaMajetku>(nameof(OdpisovaSkupina), ref _OdpisovaSkupina); }
            set { SetMemberValue<OdpisovaSkupinaMajetku>(nameof(OdpisovaSkupina), value, ref _OdpisovaSkupina); }
        }
        Ucet _Ucet;
        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get { return GetMemberValue<Ucet>(nameof(Ucet), ref _Ucet); }
            set { SetMemberValue<Ucet>(nameof(Ucet), value, ref _Ucet); }
        }
        /// <summary>
        /// Kept as plain text rather than a reference, so no link to another code list is enforced.
        /// </summary>
        string _KodSKP;
        [AXBindable("Položka SKP")]
        public string KodSKP
        {
            get { return GetMemberValue<string>(nameof(KodSKP), ref _KodSKP); }
            set { SetMemberValue<string>(nameof(KodSKP), value, ref _KodSKP); }
        }
    }
}
