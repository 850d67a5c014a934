/*
 * A persisted code-list record, marked Ciselnik, that describes one kind of material movement
 * through a short code, a name, a Strana value, several independent yes/no flags, a
 * ModifikaceProtiuctuZasobyEnum setting and a reference to a NakladaniSOdpady record. Every
 * property reads and writes through GetMemberValue and SetMemberValue of the DatovyObjekt base,
 * keyed by nameof, so the key stays in step with the property name when it is renamed. Nothing in
 * the class ties the flags to each other or to Strana, so any combination can be stored.
 * DejKratkyPopis joins code and name into a short display text.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh pohybu materiálu"), Ciselnik]
    public class DruhPohybuMaterialu : DatovyObjekt
    {
        /// <summary>
        /// The XPO Session goes straight to the base class, and the object is loaded and saved
        /// through that session.
        /// </summary>
        public DruhPohybuMaterialu(Session session) : base(session)
        {
        }

        /// <summary>Kód druhu pohybu počátečního stavu zásob.</summary>
        public const string kodDruhPohybuMaterialu01 = "01";

        private bool _JeObrat;
        private bool _JeOdvodSpotrebniDane;
        private ModifikaceProtiuctuZasobyEnum _ModifikaceProtiuctuZasob;

        private bool _JePrevod;
        private bool _JeProdej;
        private bool _JeSpotreba;
        private bool _JeVyrazeni;

        private NakladaniSOdpady _ZpusobNakladaniSOdpady;
        private bool _JeNakup;
        private DruhPrijemVydejEnum _Strana;
        private string _Nazev;
        private string _Kod;

        /// <summary>
        /// Size(5) caps the stored code at five characters, and Indexed puts a database index on
        /// the column.
        /// </summary>
        [AXBindable("Kód"), MainDisplay, Size(5), Indexed]
        public string Kod
        {
            get => GetMemberValue(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        /// <summary>
        /// Strana holds a DruhPrijemVydejEnum value, and the boolean flags below are stored
        /// independently of it.
        /// </summary>
        [AXBindable("Strana")]
        public DruhPrijemVydejEnum Strana
        {
            get => GetMemberValue(nameof(Strana), ref _Strana);
            set => SetMemberValue(nameof(Strana), value, ref _Strana);
        }

        [AXBindable("Je nákup?")]
        public bool JeNakup
        {
            get => GetMemberValue(nameof(JeNakup), ref _JeNakup);
            set => SetMemberValue(nameof(JeNakup), value, ref _JeNakup);
        }

        [AXBindable("JeObrat?")]
        public bool JeObrat
        {
            get => GetMemberValue(nameof(JeObrat), ref _JeObrat);
            set => SetMemberValue(nameof(JeObrat), value, ref _JeObrat);
        }

        [AXBindable("Odvod spotřební daně?")]
        public bool JeOdvodSpotrebniDane
        {
            get => GetMemberValue(nameof(JeOdvodSpotrebniDane), ref _JeOdvodSpotrebniDane);
            set => SetMemberValue(nameof(JeOdvodSpotrebniDane), value, ref _JeOdvodSpotrebniDane);
        }

        [AXBindable("Modifikace protiúčtu zásob")]
        public ModifikaceProtiuctuZasobyEnum ModifikaceProtiuctuZasob
        {
            get => GetMemberValue(nameof(ModifikaceProtiuctuZasob), ref _ModifikaceProtiuctuZasob);
            set => SetMemberValue(nameof(ModifikaceProtiuctuZasob), value, ref _ModifikaceProtiuctuZasob);
        }

        public override string DejKratkyPopis()
        {
            // Null parts print as empty text, so Kod "01" with Nazev null gives "01 " with a
            // trailing space.
            return $"{Kod} {Nazev}";
        }

        [AXBindable("Je převod?")]
        public bool JePrevod
        {
            get => GetMemberValue(nameof(JePrevod), ref _JePrevod);
            set => SetMemberValue(nameof(JePrevod), value, ref _JePrevod);
        }

        [AXBindable("Je prodej?")]
        public bool JeProdej
        {
            get => GetMemberValue(nameof(JeProdej), ref _JeProdej);
            set => SetMemberValue(nameof(JeProdej), value, ref _JeProdej);
        }

        [AXBindable("Je spotřeba")]
        public bool JeSpotreba
        {
            get => GetMemberValue(nameof(JeSpotreba), ref _JeSpotreba);
            set => SetMemberValue(nameof(JeSpotreba), value, ref _JeSpotreba);
        }

        [AXBindable("Je vyřazení?")]
        public bool JeVyrazeni
        {
            get => GetMemberValue(nameof(JeVyrazeni), ref _JeVyrazeni);
            set => SetMemberValue(nameof(JeVyrazeni), value, ref _JeVyrazeni);
        }

        /// <summary>
        /// Unlike the other members, this is a reference to another persisted object rather than a
        /// plain value, so it is null until one is assigned.
        /// </summary>
        [AXBindable("Způsob nakládání s odpady")]
        public NakladaniSOdpady ZpusobNakladaniSOdpady
        {
            get => GetMemberValue(nameof(ZpusobNakladaniSOdpady), ref _ZpusobNakladaniSOdpady);
            set => SetMemberValue(nameof(ZpusobNakladaniSOdpady), value, ref _ZpusobNakladaniSOdpady);
        }
    }
}
