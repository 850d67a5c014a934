/*
 * A persistent record of one workplace injury, linked to an employee through the
 * Zamestnanec-PracovniUraz association. It stores when and where the injury happened, the
 * activity, the hours worked beforehand, the number of injured people, a description, the witness
 * and who recorded it. The case is classified with five enums nested in the class. Every property
 * reads and writes its backing field through the base class's GetMemberValue and SetMemberValue,
 * and the class adds no further logic.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Pracovní úraz")]
    public class PracovniUraz : DatovyObjekt
    {
        private Zamestnanec _Zamestnanec;
        /// <summary>
        /// Not nullable: until assigned, the field holds default(DateTime), that is
        /// DateTime.MinValue, rather than an empty value.
        /// </summary>
        private DateTime _Datum;
        private string _Misto;
        private string _Cinnost;
        /// <summary>
        /// A float, so fractional hours such as 7.5 can be stored.
        /// </summary>
        private float _PocetOdpracovanychHodin;
        private int _PocetZranenychOsob;
        private DruhZraneniEnum _DruhZraneni;
        private string _Popis;
        private DruhUrazuEnum _DruhUrazu;
        private ZdrojUrazuEnum _ZdrojUrazu;
        private PricinaUrazuEnum _PricinaUrazu;
        private PritomnostAlkoholuEnum _PritomnostAlkoholu;
        private string _Svedek;
        private string _KdoZapsal;

        public PracovniUraz(Session session) : base(session)
        {

        }

        /// <summary>
        /// Zamestnanec must declare a collection with the same association name for XPO to pair the
        /// two ends.
        /// </summary>
        [Association("Zamestnanec-PracovniUraz"),AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(ref _Zamestnanec); }
            set { SetMemberValue(value, ref _Zamestnanec); }
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue(ref _Datum); }
            set { SetMemberValue(value, ref _Datum); }
        }
        /// <summary>
        /// These properties carry a DisplayName caption beside their AXBindable one. The two texts
        /// differ only for Misto and PocetOdpracovanychHodin.
        /// </summary>
        [DisplayName("Místo úrazu"), AXBindable("Místo")]

        public string Misto
        {
            get { return GetMemberValue(ref _Misto); }
            set { SetMemberValue(value, ref _Misto); }
        }
        [DisplayName("Činnost"), AXBindable("Činnost")]
        public string Cinnost
        {
            get { return GetMemberValue(ref _Cinnost); }
            set { SetMemberValue(value, ref _Cinnost); }
        }

        [DisplayName("Počet Odpracovaných hodin bezprostředně před vznikem úrazu"), AXBindable("Počet odpracovaných hodin")]
        public float PocetOdpracovanychHodin
        {
            get { return GetMemberValue(ref _PocetOdpracovanychHodin); }
            set { SetMemberValue(value, ref _PocetOdpracovanychHodin); }
        }
        [DisplayName("Počet zraněných osob"), AXBindable("Počet zraněných osob")]
        public int PocetZranenychOsob
        {
            get { return GetMemberValue(ref _PocetZranenychOsob); }
            set { SetMemberValue(value, ref _PocetZranenychOsob); }
        }
        [AXBindable("Druh zranění")]
        public DruhZraneniEnum DruhZraneni
        {
            get { return GetMemberValue(ref _DruhZraneni); }
            set { SetMemberValue(value, ref _DruhZraneni); }
        }
        [DisplayName("Popis"), AXBindable("Popis")]
        public string Popis
        {
            get { return GetMemberValue(ref _Popis); }
            set { SetMemberValue(value, ref _Popis); }
        }
        [AXBindable("Druh úrazu")]
        public DruhUrazuEnum DruhUrazu
        {
            get { return GetMemberValue(ref _DruhUrazu); }
            set { SetMemberValue(value, ref _DruhUrazu); }
        }
        [AXBindable("Zdroj úrazu")]
        public ZdrojUrazuEnum ZdrojUrazu
        {
            get { return GetMemberValue(ref _ZdrojUrazu); }
            set { SetMemberValue(value, ref _ZdrojUrazu); }
        }
        [AXBindable("Příčina úrazu")]
        public PricinaUrazuEnum PricinaUrazu
        {
            get { return GetMemberValue(ref _PricinaUrazu); }
            set { SetMemberValue(value, ref _PricinaUrazu); }
        }
        [AXBindable("Přítomnost alkoholu")]
        public PritomnostAlkoholuEnum PritomnostAlkoholu
        {
            get { return GetMemberValue(ref _PritomnostAlkoholu); }
            set { SetMemberValue(value, ref _PritomnostAlkoholu); }
        }
        [DisplayName("Svědek"), AXBindable("Svědek")]
        public string Svedek
        {
            get { return GetMemberValue(ref _Svedek); }
            set { SetMemberValue(value, ref _Svedek); }
        }
        [DisplayName("Kdo úraz zapsal"), AXBindable("Kdo úraz zapsal")]
        public string KdoZapsal
        {
            get { return GetMemberValue(ref _KdoZapsal); }
            set { SetMemberValue(value, ref _KdoZapsal); }
        }

        /// <summary>
        /// The enums are nested, so outside code names them as PracovniUraz.DruhUrazuEnum and so
        /// on. Their values are explicit, and XPO stores an enum property as its underlying number
        /// by default. Renumbering a member would therefore change the meaning of records already
        /// saved.
        /// </summary>
        public enum DruhUrazuEnum
        {
            /// <summary>
            /// Values 0 to 3 run through the named cases up to Smrtelný. A new record starts at 0,
            /// the default of any enum field.
            /// </summary>
            Bez_pracovní_neschopnosti = 0,
            S_pracovní_neschopností_do_3_dnů = 1,
            S_pracovní_neschopností_nad_3_dny = 2,
            Smrtelný = 3
        }

        /// <summary>
        /// Codes are grouped by tens. A multiple of ten names a group, the values up to the next
        /// ten refine it, and the value ending in 9 is that group's other case, for example 20 with
        /// 21, 22 and 29. Groups 40 and 120 have no refinements, 0 is the unknown case and 199 the
        /// catch-all beyond every group.
        /// </summary>
        public enum DruhZraneniEnum
        {
            /// <summary>
            /// A new record's DruhZraneni starts here, since 0 is the default of every enum field.
            /// </summary>
            Neznámý_nebo_neurčený_druh_zranění = 0,
            Rány_a_povrchová_zranění = 10,
            Povrchové_zranění = 11,
            Otevřené_rány = 12,
            Jiné_typy_ran_a_povrchových_zranění = 19,
            Zlomeniny_kostí = 20,
            Zavřené_zlomeniny = 21,
            Otevřené_zlomeniny = 22,
            Jiné_typy_zlomenin_kostí = 29,
            Vykloubení_vyvrtnutí_natažení = 30,
            Vykloubení_nebo_neúplné_vykloubení = 31,
            Vyvrtnutí_nebo_natažení = 32,
            Jiné_typy_vykloubení_vyvrtnutí_natažení = 39,
            Traumatická_amputace = 40,
            Otřes_mozku_a_vnitřní_zranění = 50,
            Otřes_mozku_a_vnitrolebeční_zranění = 51,
            Vnitřní_zranění = 52,
            Jiné_typy_otřesů_mozků_a_vnitřní_zranění = 59,
            Popáleniny_opařeniny_omrzliny = 60,
            Popáleniny_opařeniny_tepelné = 61,
            Chemické_popáleniny = 62,
            Omrzliny = 63,
            Jiné_typy_popálenin_opařenin_a_omrzlin = 69,
            Otravy_a_infekce = 70,
            Akutní_otravy = 71,
            Akutní_infekce = 72,
            Jiné_typy_otrav_a_infenkcí = 79,
            Tonutí_a_dušení = 80,
            Dušení = 81,
            Tonutí_bez_smrtelných_následků = 82,
            Jiné_tonutí_a_dušení = 89,
            Účinky_zvuku_vibrací_a_tlaku = 90,
            Akutní_ztráta_sluchu = 91,
            Působení_tlaku_barotrauma = 92,
            Jiné_účinky_zvuku_a_vibrací = 99,
            Účinky_extrémních_teplot_světla_a_ozáření = 100,
            Úpal_z_tepla_a_slunečního_záření = 101,
            Účinky_ozáření_netepelné = 102,
            Účinky_snížené_teploty = 103,
            Jiné_účinky_extrémních_teplot_světla_ozáření = 109,
            Šok = 110,
            Šoky_po_agresích_a_hrozbách = 111,
            Traumatické_šoky = 112,
            Jiné_typy_šoků = 119,
            Vícenásobné_zranění = 120,
            Jiná_specifická_zranění_nezahrnutá_do_jiných_kategorií = 199,
        }

        /// <summary>
        /// Six sources numbered 0 to 5 with no gaps. Předmět is the value a new record starts with.
        /// </summary>
        public enum ZdrojUrazuEnum
        {
            Předmět = 0,
            Látka = 1,
            Energie = 2,
            Člověk = 3,
            Zvíře = 4,
            Přírodní_živel = 5
        }

        /// <summary>
        /// Only three causes exist, numbered 0 to 2. Any other cause needs a new member before it
        /// can be stored.
        /// </summary>
        public enum PricinaUrazuEnum
        {
            Porucha_stroje = 0,
            Porušení_předpisů = 1,
            Nedostatečné_vychodnocení_rizika = 2,
        }

        /// <summary>
        /// Ano has value 0, so an unassigned PritomnostAlkoholu reads as Ano rather than Nezkoumáno
        /// until it is set.
        /// </summary>
        public enum PritomnostAlkoholuEnum
        {
            Ano = 0,
            Ne = 1,
            Nezkoumáno = 2
        }
    }

}
