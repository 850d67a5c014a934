/*
 * Majetek is an XPO persistent record for one asset. It holds identification data, accounts and
 * depreciation settings, and derives its quantities, prices, balances, dates and current placement
 * from its movement rows in Pohyby. Most derived members have two forms: a LINQ getter over the
 * loaded collection, and a PersistentAlias criteria string so that filters and grids can compute
 * the same value in a query. The placement members take the latest placement-change movement by
 * DatumZmeny. The editing buffers (PoriditKDatu, NaOsobu, NaMisto, PoznamkaZmenyUmisteni) copy
 * their current value on first read and keep user edits after that. Tax and accounting
 * depreciation plans are built once through BLMajetek for the current accounting year, and the
 * yearly totals read from those plans are cached in nullable fields that nothing in this class
 * resets.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DilciTema = Alvilia.Aplikace.BLMajetek;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Objekt který na sebe váže záznamy a pohyby majetku.
    /// </summary>
    [DataInfo("Majetek")]
    public class Majetek : DatovyObjekt
    {
        #region Atributy
        private string _Cislo;
        private string _EvidencniCislo;
        private string _Nazev;
        private string _Popis;
        private string _Poznamka;
        private string _VyrobniCislo;
        private bool _JeDrobny;
        private bool _JeHmotny;
        private TypMajetku _TypMajetku;
        private string _RegistracniZnacka;
        private string _PolSKP;
        private string _SKP;
        private Ucet _Ucet;
        private Ucet _UcetPorizeni;
        private Ucet _UcetOpravky;
        private Ucet _UcetOdpisy;
        private Ucet _UcetProdej;
        private Stroj _Stroj;
        private DateTime? _PosledniRevize;
        private DateTime? _PristiRevize;
        private string _KartaPHM;
        private int _RokVyroby;
        private ZpusobDanovehoOdpisuMajetkuEnum _ZpusobDanovychOdpisu;
        private decimal _RocniOdpisCastkou;
        private OdpisovaSkupinaMajetku _OdpisovaSkupina;
        private ZpusobUcetnihoOdpisuMajetkuEnum _ZpusobUcetnichOdpisu;
        private decimal _MesicniOpravkyCastka;
        private bool _OpravkyvMesiciZarazeni;
        /// <summary>
        /// Backs OpravkyMesicneProcent even though the field and property names differ;
        /// _OpravkyMesicu likewise backs OpravkyPocetMesicu.
        /// </summary>
        private decimal _UcetniOdpisMesicneProc;
        private decimal _OpravkyRocneProcent1rok;
        private decimal _OpravkyRocneProcent;
        private int _OpravkyMesicu;
        /// <summary>
        /// Each bylGet flag records that the matching non-persistent buffer has already been seeded
        /// from movement data, so later reads return the buffer instead of recomputing it.
        /// </summary>
        private bool bylGetNaPoridit;
        private DateTime? _PoriditKDatu;
        private bool bylGetNaOsobu;
        private Osoba _NaOsobu;
        private bool bylGetNaMisto;
        private UmisteniMajetku _NaMisto;
        private DateTime? _DatumZmenyUmisteni;
        private bool bylGetNaPoznamku;
        private string _PoznamkaZmenyUmisteni;
        private string _Text1;
        private string _Text2;
        private string _Text3;
        private KlasifikaceMajetku _Klasifikace;
        #endregion

        /// <summary>
        /// XPO objects are bound to a Session; every query and every new Stroj created by this
        /// instance uses this session.
        /// </summary>
        public Majetek(Session session) : base(session) { }

        /// <summary>
        /// Builds the values that keyword search matches against for this asset: five identifiers
        /// always, plus description, machine and the three free texts when detailed.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // A plain list, so duplicates and nulls among these five stay in the short form.
            List<object> klicoveSlova = new List<object>()
            {
                EvidencniCislo,VyrobniCislo,RegistracniZnacka,Nazev,KartaPHM
            };
            
            if (detailni)
            {
                // Union removes duplicates across the whole result using default equality,
                // including duplicates already in the first list. For example, null Popis, Text1
                // and Text2 collapse into a single null entry, and the same happens if Nazev and
                // Text1 hold the same string.
                return klicoveSlova.Union(new object[] {Popis,Stroj,Text1,Text2,Text3 }).ToList();
             }
            return klicoveSlova;
        }


        #region Properties

        /// <summary>
        /// Inventory number: a unique index, so two assets cannot share a value. It is copied when
        /// the record is copied, serves as the main display value, and starts the short
        /// description.
        /// </summary>
        [Indexed(Unique = true)]
        [AXBindable("Inv.číslo")]
        [Kopirovat]
        [MainDisplay]
        public string Cislo
        {
            get => GetMemberValue(ref _Cislo);
            set => SetMemberValue(ref _Cislo, value);
        }
        [AXBindable("EvidencniCislo")]
        public string EvidencniCislo
        {
            get => GetMemberValue(ref _EvidencniCislo);
            set => SetMemberValue(ref _EvidencniCislo, value);
        }

        /// <summary>
        /// Name limited to 1024 characters in storage; Popis below has no size limit.
        /// </summary>
        [AXBindable("Název")]
        [Size(1024)]

        public string Nazev
        {
            get => GetMemberValue(ref _Nazev);
            set => SetMemberValue(ref _Nazev, value);
        }
        [AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get => GetMemberValue(ref _Popis);
            set => SetMemberValue(ref _Popis, value);
        }
        [AXBindable("Poznámka")]

        public string Poznamka
        {
            get => GetMemberValue(ref _Poznamka);
            set => SetMemberValue(ref _Poznamka, value);
        }
        [AXBindable("Drobný?")]
        public bool JeDrobny
        {
            get => GetMemberValue(ref _JeDrobny);
            set => SetMemberValue(ref _JeDrobny, value);
        }

        /// <summary>
        /// je opak k tomu, zda je majetek drobny
        /// </summary>
        [AXCalculated(nameof(JeDrobny))]
        [AXBindable("Dlouhodobý?")]
        [PersistentAlias("not JeDrobny")]
        public bool JeDlouhodoby
        {
            // Pure inverse of JeDrobny with no storage of its own. Setting true stores JeDrobny =
            // false. The alias "not JeDrobny" lets queries filter on it.
            get => !JeDrobny;
            set => JeDrobny = !value;
        }

        /// <summary>
        /// Počet ks v zařazení zatím nepodporujeme jako stav
        /// </summary>
        [AXBindable("Množství")]
        [PersistentAlias("Max(IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni in (1,2)].sum(Mnozstvi),0),1)")]
        public decimal Mnozstvi => Math.Max(Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení|| x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Select(x => x.Mnozstvi).DefaultIfEmpty(0).Sum(), 1m);
       

        /// <summary>
        /// HMOTNý = HW nebo hmotný movitý majetek
        /// </summary>
        [AXBindable("Hmotný?")]
        public bool JeHmotny
        {
            get => GetMemberValue(ref _JeHmotny);
            set => SetMemberValue(ref _JeHmotny, value);
        }
        /// <summary>
        /// je opak k tomu, zda je majetek hmotný
        /// </summary>
        [AXCalculated(nameof(JeHmotny))]
        [AXBindable("Nehmotný?")]
        [PersistentAlias("not JeHmotny")]
        public bool JeNehmotny
        {
            get => !JeHmotny;
            set => JeHmotny = !value;

        }

        /// <summary>
        /// Enum view over the JeDrobny flag. The alias returns 0 when JeDrobny is set and 1
        /// otherwise, so query results follow the same two-way split as the getter.
        /// </summary>
        [AXCalculated(nameof(JeDrobny))]
        [AXBindable("Druh majetku")]
        [PersistentAlias("Iif(JeDrobny,0,1)")]
        public DruhMajetkuEnum DruhMajetku
        {
            get => JeDrobny ? DruhMajetkuEnum.Drobný : DruhMajetkuEnum.Dlouhodobý;
            set 
            {
                // Any value other than Drobný, including undefined enum values, makes the asset
                // long-term.
                if (value == DruhMajetkuEnum.Drobný)
                    JeDrobny = true;
                else
                    JeDrobny = false;
            }
        }
        /// <summary>
        /// Druh majetku v samostatném aliasu
        /// </summary>
        [AXBindable("Druh majetku název")]
        [PersistentAlias("Iif(JeDrobny,'Drobný','Dlouhodobý')")]
        public string DruhMajetkuNazev => AXEvaluateAlias<string>();

        [AXBindable("Typ")]
        public TypMajetku TypMajetku
        {
            get => GetMemberValue(ref _TypMajetku);
            set => SetMemberValue(ref _TypMajetku, value);
        }
        [AXBindable("Kód SKP")]
        public string SKP
        {
            get => GetMemberValue(ref _SKP);
            set => SetMemberValue(ref _SKP, value);
        }
        [AXBindable("Položka SKP")]
        public string PolSKP
        {
            get => GetMemberValue(ref _PolSKP);
            set => SetMemberValue(ref _PolSKP, value);
        }
        [AXBindable("Klasifikace")]
        public KlasifikaceMajetku Klasifikace
        {
            get => GetMemberValue(ref _Klasifikace);
            set => SetMemberValue(ref _Klasifikace, value);
        }
        /// <summary>
        /// Five separate account references: general, acquisition, accumulated depreciation,
        /// depreciation expense and sale. Each can be null independently.
        /// </summary>
        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get => GetMemberValue(ref _Ucet);
            set => SetMemberValue(ref _Ucet, value);
        }
        [AXBindable("Účet pořízení")]
        public Ucet UcetPorizeni
        {
            get => GetMemberValue(ref _UcetPorizeni);
            set => SetMemberValue(ref _UcetPorizeni, value);
        }
        [AXBindable("Účet opravky")]
        public Ucet UcetOpravky
        {
            get => GetMemberValue(ref _UcetOpravky);
            set => SetMemberValue(ref _UcetOpravky, value);
        }
        [AXBindable("Účet odpisy")]
        public Ucet UcetOdpisy
        {
            get => GetMemberValue(ref _UcetOdpisy);
            set => SetMemberValue(ref _UcetOdpisy, value);
        }
        [AXBindable("Účet prodeje")]
        public Ucet UcetProdej
        {
            get => GetMemberValue(ref _UcetProdej);
            set => SetMemberValue(ref _UcetProdej, value);
        }
        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get => GetMemberValue(ref _Stroj);
            set => SetMemberValue(ref _Stroj, value);
        }
        /// <summary>
        /// Not stored; it only reflects and controls whether Stroj is set.
        /// </summary>
        [NonPersistent]
        [AXBindable("Existuje vazba na stroj")]
        public bool ExistujeVazbaNaStroj
        {
            get
            {
                return Stroj != null;
            }
            set
            {
                // Switching on when no machine is linked creates a new Stroj in the same session,
                // copies Nazev and VyrobniCislo into it and points it back at this asset.
                // Switching on while one exists changes nothing.
                if (Stroj == null)
                {
                    if (value)
                    {
                        Stroj = new Stroj(Session) { Nazev = Nazev, VyrobniCislo = VyrobniCislo, Majetek = this };
                    }
                }
                // Switching off only clears the reference; the Stroj object itself is not deleted
                // here. After the branch above runs, value is true, so this block leaves the new
                // machine in place.
                if (Stroj != null)
                {
                    if (!value)
                    {
                        Stroj = null;
                    }
                }
            }
        }
        [AXBindable("Vyrobní číslo")]

        public string VyrobniCislo
        {
            get => GetMemberValue(ref _VyrobniCislo);
            set => SetMemberValue(ref _VyrobniCislo, value);
        }
        [AXBindable("Registrační značka", "RZ")]

        public string RegistracniZnacka
        {
            get => GetMemberValue(ref _RegistracniZnacka);
            set => SetMemberValue(ref _RegistracniZnacka, value);
        }
        [AXBindable("Poslední revize")]
        public DateTime? PosledniRevize
        {
            get => GetMemberValue(ref _PosledniRevize);
            set => SetMemberValue(ref _PosledniRevize, value);
        }
        [AXBindable("Příští revize")]
        public DateTime? PristiRevize
        {
            get => GetMemberValue(ref _PristiRevize);
            set => SetMemberValue(ref _PristiRevize, value);
        }
        [AXBindable("Karta PHM")]
        public string KartaPHM
        {
            get => GetMemberValue(ref _KartaPHM);
            set => SetMemberValue(ref _KartaPHM, value);
        }
        /// <summary>
        /// A plain int, so an unset year reads as 0.
        /// </summary>
        [AXBindable("Rok výroby")]
        public int RokVyroby
        {
            get => GetMemberValue(ref _RokVyroby);
            set => SetMemberValue(ref _RokVyroby, value);
        }
       
        /// <summary>
        /// The numeric value of this method drives the tax description aliases below: 0 none, 1
        /// straight-line, 2 accelerated, 3 fixed yearly amount, 4 as accounting, 5 extraordinary.
        /// </summary>
        [AXBindable("Způsob odpisování daň")]
        public ZpusobDanovehoOdpisuMajetkuEnum ZpusobDanovychOdpisu
        {
            get => GetMemberValue(ref _ZpusobDanovychOdpisu);
            set => SetMemberValue(ref _ZpusobDanovychOdpisu, value);
        }

        /// <summary>
        /// Used only when the tax method is 3, and shown in OdpisDanovyPopis as the yearly amount.
        /// </summary>
        [AXBindable("Roční částka", FormatString = "n0")]
        public decimal RocniOdpisCastkou
        {
            get => GetMemberValue(ref _RocniOdpisCastkou);
            set => SetMemberValue(ref _RocniOdpisCastkou, value);
        }

        [AXBindable("Odpisová skupina")]

        public OdpisovaSkupinaMajetku OdpisovaSkupina
        {
            get => GetMemberValue(ref _OdpisovaSkupina);
            set => SetMemberValue(ref _OdpisovaSkupina, value);
        }

        /// <summary>
        /// The text is built entirely in the alias and read back through AXEvaluateAlias. For
        /// example, method 1 gives "Rovnoměrně " plus the group's ThisString, and method 3 with
        /// RocniOdpisCastkou 12000 gives "Zadaná částka 12000 ročně". Case 5 appends the group's
        /// Kod rather than ThisString, and any value outside 0..5 gives "-".
        /// </summary>
        [AXBindable("Daňové odpisy způsob")]
        [PersistentAlias("Iif(ZpusobDanovychOdpisu=0,'Neodepisovat',Iif(ZpusobDanovychOdpisu=1,'Rovnoměrně '+OdpisovaSkupina.ThisString,Iif(ZpusobDanovychOdpisu=2,'Zrychleně '+OdpisovaSkupina.ThisString,Iif(ZpusobDanovychOdpisu=3,'Zadaná částka '+ToStr(RocniOdpisCastkou)+' ročně',Iif(ZpusobDanovychOdpisu=4,'Jako účetní',Iif(ZpusobDanovychOdpisu=5,'Mimořádné §30a - skupina'+OdpisovaSkupina.Kod,'-'))))))")]
        public string OdpisDanovyPopis => AXEvaluateAlias<string>();

        /// <summary>
        /// Same branching as the description, reduced to one letter plus the group's ThisString
        /// where a group applies. Method 3 gives "Č", method 4 gives "Ú", and any other value gives
        /// "-".
        /// </summary>
        [AXBindable("Daňové odpisy zkratka")]
        [PersistentAlias("Iif(ZpusobDanovychOdpisu=0,'N',Iif(ZpusobDanovychOdpisu=1,'R'+OdpisovaSkupina.ThisString,Iif(ZpusobDanovychOdpisu=2,'Z'+OdpisovaSkupina.ThisString,Iif(ZpusobDanovychOdpisu=3,'Č',Iif(ZpusobDanovychOdpisu=4,'Ú',Iif(ZpusobDanovychOdpisu=5,'M'+OdpisovaSkupina.ThisString,'-'))))))")]
        public string OdpisDanovyZkratka => AXEvaluateAlias<string>();

        /// <summary>
        /// Selects which accounting parameters apply: 1 follows the tax method, 2 uses
        /// OpravkyMesicneProcent, 3 uses both yearly percentages, 4 uses OpravkyPocetMesicu, 5 uses
        /// MesicniOpravkyCastka, and 0 means no depreciation.
        /// </summary>
        [AXBindable("Způsob odpisování účetní")]
        public ZpusobUcetnihoOdpisuMajetkuEnum ZpusobUcetnichOdpisu
        {
            get => GetMemberValue(ref _ZpusobUcetnichOdpisu);
            set => SetMemberValue(ref _ZpusobUcetnichOdpisu, value);
        }

        /// <summary>
        /// Monthly amount, read only by the accounting aliases when the accounting method is 5.
        /// </summary>
        [AXBindable("Měsíční opravky částka")]

        public decimal MesicniOpravkyCastka
        {
            get => GetMemberValue(ref _MesicniOpravkyCastka);
            set => SetMemberValue(ref _MesicniOpravkyCastka, value);
        }
        [AXBindable("Odpis v měsící zařazení")]

        public bool OpravkyvMesiciZarazeni
        {
            get => GetMemberValue(ref _OpravkyvMesiciZarazeni);
            set => SetMemberValue(ref _OpravkyvMesiciZarazeni, value);
        }

        /// <summary>
        /// Case 1 embeds OdpisDanovyZkratka, so accounting method 1 with tax method 2 in a group
        /// whose ThisString is "2" reads "Jako daňové - Z2". Case 3 shows the first-year and
        /// later-year percentages separated by a slash.
        /// </summary>
        [AXBindable("Účetní odpisy popis")]
        [PersistentAlias("Iif(ZpusobUcetnichOdpisu=0,'Neodepisovat',Iif(ZpusobUcetnichOdpisu=1,'Jako daňové - '+OdpisDanovyZkratka,Iif(ZpusobUcetnichOdpisu=2,'Měsíčně '+ToStr(OpravkyMesicneProcent)+'%',Iif(ZpusobUcetnichOdpisu=3,'Ročně '+ToStr(OpravkyRocneProcent1rok)+'%/'+ToStr(OpravkyRocneProcent)+'%',Iif(ZpusobUcetnichOdpisu=4,'Po dobu '+ToStr(OpravkyPocetMesicu)+' měsíců',Iif(ZpusobUcetnichOdpisu=5,'Měsíčně částkou '+ToStr(MesicniOpravkyCastka),'-'))))))")]
        public string OdpisUcetniPopis => AXEvaluateAlias<string>();

        [AXBindable("Účetní odpisy zkratka")]
        [PersistentAlias("Iif(ZpusobUcetnichOdpisu=0,'N',Iif(ZpusobUcetnichOdpisu=1,'D',Iif(ZpusobUcetnichOdpisu=2,'M '+ToStr(OpravkyMesicneProcent)+'%',Iif(ZpusobUcetnichOdpisu=3,'R '+ToStr(OpravkyRocneProcent1rok)+'/'+ToStr(OpravkyRocneProcent)+'%',Iif(ZpusobUcetnichOdpisu=4,ToStr(OpravkyPocetMesicu)+' měs.',Iif(ZpusobUcetnichOdpisu=5,'Č','-'))))))")]
        public string OdpisUcetniZkratka => AXEvaluateAlias<string>();

        /// <summary>
        /// The f4 mask shows four decimal places for the monthly percentage used by accounting
        /// method 2.
        /// </summary>
        [AXBindable("Měsíčně %", Mask = "f4")]

        public decimal OpravkyMesicneProcent
        {
            get => GetMemberValue(ref _UcetniOdpisMesicneProc);

            set => SetMemberValue(ref _UcetniOdpisMesicneProc, value);
        }

        /// <summary>
        /// Percentage for the first year of accounting method 3; OpravkyRocneProcent applies to
        /// every later year.
        /// </summary>
        [AXBindable("Ročně % - 1.rok")]

        public decimal OpravkyRocneProcent1rok
        {
            get => GetMemberValue(ref _OpravkyRocneProcent1rok);

            set => SetMemberValue(ref _OpravkyRocneProcent1rok, value);
        }
        [AXBindable("Ročně % - další roky")]

        public decimal OpravkyRocneProcent
        {
            get => GetMemberValue(ref _OpravkyRocneProcent);

            set => SetMemberValue(ref _OpravkyRocneProcent, value);
        }
        /// <summary>
        /// Number of months used by accounting method 4.
        /// </summary>
        [AXBindable("Odpisy počet měsíců")]

        public int OpravkyPocetMesicu
        {
            get => GetMemberValue(ref _OpravkyMesicu);

            set => SetMemberValue(ref _OpravkyMesicu, value);
        }


        /// <summary>
        /// The earliest DatumZmeny among placement-into-use movements. Nullable Min ignores null
        /// dates and returns null when there is no such movement; the alias also excludes null
        /// dates explicitly.
        /// </summary>
        [AXBindable("Datum zařazení", Mask = "d")]
        [PersistentAlias("[<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.JeZarazeni and DatumZmeny is not null].Min(DatumZmeny)")]
        public DateTime? DatumZarazeni => Pohyby.Where(x => x.DruhZmeny?.JeZarazeni == true).Min(x => x.DatumZmeny);

        /// <summary>
        /// Sumární zařazené množství, stávající implementace však nepodporuje částečné vyřazení.
        /// </summary>
        [AXBindable("Zařazené množ.", FormatString = "n0")]

        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.JeZarazeni].sum(Mnozstvi),0)")]

        public decimal VstupniMnozstvi => Pohyby.Where(x => x.DruhZmeny?.JeZarazeni == true).Select(x => x.Mnozstvi).DefaultIfEmpty(0).Sum();


        /// <summary>
        /// Pořizovací cena účetní
        /// </summary>
        [AXBindable("Cena pořízení účetní", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni =1].sum(Castka),0)")]
        public decimal CenaPorizeniUcetni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Pořizovací cena daňová
        /// </summary>
        [AXBindable("Cena pořízení daňová", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =1].sum(Castka),0)")]
        public decimal CenaPorizeniDanova => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Datum technického zhodnocení
        /// </summary>
        [AXBindable("Datum zhodnocení", Mask = "d")]
        [PersistentAlias("[<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =2 and DatumZmeny is not null].Max(DatumZmeny)")]
        public DateTime? DatumZhodnoceni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Max(x => x.DatumZmeny);

        /// <summary>
        /// sumární hodnota oceněného majetku daňové
        /// </summary>
        [AXBindable("Cena zhodnocení", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =2].sum(Castka),0)")]
        public decimal CenaZhodnoceni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();


        /// <summary>
        /// Vstupní cena majetku (pořizovací ceny + technické zhodnocení) daňová
        /// </summary>
        [AXBindable("Vstupní cena daňová", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy in (1,2)].sum(Castka),0)")]
        public decimal VstupniCenaDanova => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení || x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Vstupní cena majetku (pořizovací ceny + technické zhodnocení) účetní
        /// </summary>
        [AXBindable("Vstupní cena účetní", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni in (1,2)].sum(Castka),0)")]
        public decimal VstupniCenaUcetni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Vstupní cena majetku (pořizovací ceny + technické zhodnocení) používaná hlavně v reportech
        /// </summary>
        [AXBindable("Vstupní cena", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni in (1,2)].sum(Castka),0)")]
        public decimal VstupniCena => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení).Select(x => x.Castka).DefaultIfEmpty(0).Sum();




        /// <summary>
        /// Daňové odpisy všechny
        /// </summary>
        [AXBindable("Daňové odpisy", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =3].sum(Castka),0)")]
        public decimal OdpisyDanove => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis).Select(x => x.Castka).DefaultIfEmpty(0).Sum();
        /// <summary>
        /// Za kolik let je odepisován
        /// </summary>
        [AXBindable("Odpisováno let", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =3].sum(LetOdpisovani),0)")]
        public int LetOdpisovani => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis).Select(x => x.LetOdpisovani).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// DatumZhodnoceni is the latest tax technical-improvement date. This total sums
        /// LetOdpisovani only for tax depreciation rows dated on or after it. For example, with an
        /// improvement on 1 June 2022 and rows at the end of 2021, 2022 and 2023 of one year each,
        /// the result is 2. Rows with a null date fail the comparison and are skipped. There is no
        /// alias, so this value is only available in memory.
        /// </summary>
        [AXBindable("Odpisováno ze zvýšené ceny let", FormatString = "n2")]
        public int LetOdpisovaniZeZvysene => DatumZhodnoceni == null ? //Není zhodnocený majetek
            0 : //pak žádné odpisy ze zvýšené ceny nejsou
            Pohyby.Where(x => x.DatumZmeny >= DatumZhodnoceni && x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis).Sum(x => x.LetOdpisovani);

        /// <summary>
        /// Účetní odpisy všechny
        /// </summary>
        [AXBindable("Účetní odpisy", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni =3].sum(Castka),0)")]
        public decimal OdpisyUcetni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Cena vyřazení daňová 
        /// </summary>
        [AXBindable("Cena vyřazení daňová", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy =7].sum(Castka),0)")]
        public decimal CenaVyrazeniDanova => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Cena vyřazení účetní
        /// </summary>
        [AXBindable("Cena vyřazení účetní", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni =7].sum(Castka),0)")]
        public decimal CenaVyrazeniUcetni => Pohyby.Where(x => x.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku).Select(x => x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Maximální datum vyřazení
        /// </summary>
        [AXBindable("Datum vyřazení", Mask = "d")]
        [PersistentAlias("[<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.JeVyrazeni].Max(DatumZmeny)")]
        public DateTime? DatumVyrazeni => Pohyby.Where(x => !x.IsNew && x.DruhZmeny?.JeVyrazeni == true).Max(x => x.DatumZmeny);


        /// <summary>
        /// Zůstatková cena and Zůstatek účetní use the same rule: accounting kinds 1 and 2 add, 3
        /// and 7 subtract. Example: 100 000 acquisition, 20 000 improvement, 30 000 depreciation
        /// and 0 disposal give 90 000. A movement with no change kind is skipped.
        /// </summary>
        [AXBindable("Zůstatková cena", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni in (1,2,3,7)].sum(iif(DruhZmeny.DruhZmenyUcetni in (1,2),1,-1)*Castka),0)")]
        public decimal ZustatkovaCena => Pohyby.Where(x => x.DruhZmeny != null && new[] { 1, 2, 3, 7 }.Contains((int)x.DruhZmeny.DruhZmenyUcetni)).Select(x => (new[] { 1, 2 }.Contains((int)x.DruhZmeny?.DruhZmenyUcetni) ? 1 : -1) * x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Placements into use add their quantity and disposals subtract it. For example, 3 placed
        /// and 1 disposed gives 2. A row whose kind is flagged as both counts as added in both the
        /// getter and the alias.
        /// </summary>
        [AXBindable("Zůstatek množ.", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and (DruhZmeny.JeZarazeni or DruhZmeny.JeVyrazeni)].sum(iif(DruhZmeny.JeZarazeni,1,-1)*Mnozstvi),0)")]
        public decimal ZustatekMnozstvi => Pohyby.Where(x => x.DruhZmeny?.JeZarazeni == true || x.DruhZmeny?.JeVyrazeni == true).Select(x => (x.DruhZmeny?.JeZarazeni == true ? 1 : -1) * x.Mnozstvi).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// The explicit DruhZmeny != null test must run first because casting a null nullable enum
        /// to int throws. The null-conditional inside the cast does not protect against that.
        /// </summary>
        [AXBindable("Zůstatek účetní", FormatString = "n2")]
        [PersistentAlias("IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyUcetni in (1,2,3,7)].sum(iif(DruhZmeny.DruhZmenyUcetni in (1,2),1,-1)*Castka),0)")]
        public decimal ZustatekUcetni => Pohyby.Where(x => x.DruhZmeny != null && new[] {1,2,3,7 }.Contains((int)x.DruhZmeny?.DruhZmenyUcetni)).Select(x => (new[] {1,2 }.Contains((int)x.DruhZmeny?.DruhZmenyUcetni)? 1 : -1)*x.Castka).DefaultIfEmpty(0).Sum();

        /// <summary>
        /// Same add/subtract rule as the accounting balance but keyed on DruhZmenyDanovy. For
        /// example, a tax acquisition of 50 000 and tax depreciation of 10 000 give 40 000. In
        /// queries the alias returns 0 for assets with JeDrobny set.
        /// </summary>
        [AXBindable("Zůstatek daňový", FormatString = "n2")]
        [PersistentAlias("Iif(JeDrobny,0,IsNull([<RadekZmenaMajetku>][Majetek.Oid = ^.Oid and DruhZmeny.DruhZmenyDanovy in (1,2,3,7)].sum(iif(DruhZmeny.DruhZmenyDanovy in (1,2),1,-1)*Castka),0))")]
        public decimal ZustatekDanovy => Pohyby.Where(x => x.DruhZmeny != null && new[] { 1, 2, 3, 7 }.Contains((int)x.DruhZmeny?.DruhZmenyDanovy)).Select(x => (new[] { 1, 2 }.Contains((int)x.DruhZmeny?.DruhZmenyDanovy) ? 1 : -1) * x.Castka).DefaultIfEmpty(0).Sum();



        /// <summary>
        /// Takes the cost centre from the newest placement-change movement that has one. Descending
        /// order on DateTime? puts null dates last. On a date tie, the getter keeps collection
        /// order, while the alias takes the highest Stredisko Oid among movements on the latest
        /// date.
        /// </summary>
        [AXBindable("Středisko")]
        [PersistentAlias("[<Stredisko>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Stredisko is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Stredisko.Oid)].Single()")]
        public Stredisko NaStredisku => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Stredisko != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Stredisko;

        /// <summary>
        /// Same selection as the cost centre, applied to Cinnost.
        /// </summary>
        [AXBindable("Činnost")]
        [PersistentAlias("[<Cinnost>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Cinnost is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Cinnost.Oid)].Single()")]
        public Cinnost NaCinnost => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Cinnost != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Cinnost;

        /// <summary>
        /// Same selection as the cost centre, applied to Zakazka.
        /// </summary>
        [AXBindable("Zakázka")]
        [PersistentAlias("[<Zakazka>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Zakazka is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Zakazka.Oid)].Single()")]
        public Zakazka NaZakazce => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Zakazka != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Zakazka;

        /// <summary>
        /// Unlike the neighbouring members, the person comes from PosledniZmenaOsobyPohyb, which
        /// runs its own XPQuery, rather than from the Pohyby collection.
        /// </summary>
        [AXBindable("Osoba")]
        [PersistentAlias("[<Osoba>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Osoba.Oid)].Single()")]
        public Osoba NaOsobe => PosledniZmenaOsobyPohyb?.Osoba;

        /// <summary>
        /// Reads the person from Pohyby directly and returns null when no placement movement names
        /// a person.
        /// </summary>
        [AXBindable("Osoba jméno")]
        [PersistentAlias("[<Osoba>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Osoba.Oid)].Max(ThisString)")]
        public string NaOsobeJmeno => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Osoba != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Osoba?.ThisString;

        /// <summary>
        /// The comparison with true turns "no movement" or "no person" into false instead of null.
        /// </summary>
        [AXBindable("Osoba je přihl. uživatel")]
        [PersistentAlias("[<Osoba>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Osoba.Oid)].Max(JePrihlasenyUzivatel)")]
        public bool NaOsobePrihlasenyUzivatel { get => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Osoba != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Osoba?.JePrihlasenyUzivatel == true; }


        /// <summary>
        /// Newest placement-change movement with a person, found by a query wrapped in
        /// GetCachedValue. The filter spells out DruhZmeny != null because the null-conditional
        /// operator is not allowed inside LINQ expression trees.
        /// </summary>
        [AXBindable("Zmena osoby")]
        public RadekZmenaMajetku PosledniZmenaOsobyPohyb => GetCachedValue(() => new XPQuery<RadekZmenaMajetku>(Session).AsQueryable().OrderByDescending(y=>y.DatumZmeny).FirstOrDefault(x=>x.Majetek.Oid==Oid&&x.Osoba!=null && x.DruhZmeny != null && x.DruhZmeny.JeZmenaUmisteni));


        /// <summary>
        /// The date of the movement that made the current person the holder. The alias takes the
        /// maximum qualifying date, which equals the getter's choice whenever dates are not null.
        /// </summary>
        [AXBindable("Osoba od")]
        [PersistentAlias("[<RadekZmenaMajetku>] [Majetek.Oid =  ^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)")]
        public DateTime? NaOsobeOdeDne => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Osoba != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.DatumZmeny;
        
        /// <summary>
        /// Number of the document attached to the latest person movement; null when there is no
        /// movement or no Doklad.
        /// </summary>
        [AXBindable("Osoba dokladem")]
        [PersistentAlias("[<Doklad>][Oid=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(Doklad)].Max(ThisString)")]
        public string NaOsobeDoklad => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Osoba != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Doklad?.ThisString;

        /// <summary>
        /// Description of that same document, with the same null handling.
        /// </summary>
        [AXBindable("Osoba popis")]
        [PersistentAlias("[<Doklad>][Oid=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(Doklad)].Max(Popis)")]
        public string NaOsobePopis => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Osoba != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Doklad?.Popis;


        /// <summary>
        /// Exists only as an alias evaluated through AXEvaluateAlias: the Osoba key from movements
        /// on the latest person-change date.
        /// </summary>
        [AXBindable("Osoba oid")]
        [PersistentAlias("[<RadekZmenaMajetku>][Majetek.Oid =  ^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Osoba)")]
        public int NaOsobeOid => AXEvaluateAlias<int>();
        /// <summary>
        /// Editable buffer that starts as DatumZarazeni. The flag is set even when the seed is
        /// null, so a null seed is not re-read. The setter does not set the flag, so a value
        /// assigned before the first read is replaced by the seed on that read.
        /// </summary>
        [NonPersistent]
        [AXBindable("Datum pořízení")]

        public DateTime? PoriditKDatu
        {
            get
            {
                if (!bylGetNaPoridit)
                {
                    _PoriditKDatu = DatumZarazeni;
                    bylGetNaPoridit = true;
                }

                return GetMemberValue(ref _PoriditKDatu);
            }
            set => SetMemberValue(ref _PoriditKDatu, value);
        }
        /// <summary>
        /// Buffer for a new holder, seeded on first read from NaOsobe. The same rule about
        /// assigning before the first read applies.
        /// </summary>
        [NonPersistent]
        [AXBindable("Změnit na osobu")]
        public Osoba NaOsobu
        {
            get
            {
                if (!bylGetNaOsobu)
                {
                    _NaOsobu = NaOsobe;
                    bylGetNaOsobu = true;
                }
                return GetMemberValue(ref _NaOsobu);
            }
            set => SetMemberValue(ref _NaOsobu, value);
        }
        /// <summary>
        /// Buffer for a new location, seeded on first read from NaMiste.
        /// </summary>
        [NonPersistent]
        [AXBindable("Změnit na místoo")]
        public UmisteniMajetku NaMisto
        {
            get
            {
                if (!bylGetNaMisto)
                {
                    _NaMisto = NaMiste;
                    bylGetNaMisto = true;
                }
                return GetMemberValue(ref _NaMisto);
            }
            set => SetMemberValue(ref _NaMisto, value);
        }
        /// <summary>
        /// Plain non-persistent buffer with no seeding; it starts as null.
        /// </summary>
        [NonPersistent]
        [AXBindable("Datum změny", Mask = "d")]
        public DateTime? DatumZmenyUmisteni
        {
            get => GetMemberValue(ref _DatumZmenyUmisteni);
            set => SetMemberValue(ref _DatumZmenyUmisteni, value);
        }
        /// <summary>
        /// In queries this resolves through the alias to NaOsobePopis. In memory it is a buffer
        /// seeded on first read from the Doklad description of PosledniZmenaOsobyPohyb.
        /// </summary>
        [AXBindable("Poznámka k osobě")]
        [PersistentAlias("NaOsobePopis")]
        public string PoznamkaZmenyUmisteni
        {
            get
            {
                if (!bylGetNaPoznamku)
                {
                    _PoznamkaZmenyUmisteni = PosledniZmenaOsobyPohyb?.Doklad?.Popis;
                    bylGetNaPoznamku = true;
                }

                return GetMemberValue(ref _PoznamkaZmenyUmisteni);
            }
            set => SetMemberValue(ref _PoznamkaZmenyUmisteni, value);
        }



        /// <summary>
        /// Current location, chosen by the same latest-placement rule as the cost centre.
        /// </summary>
        [AXBindable("Místo")]
        [PersistentAlias("[<UmisteniMajetku>][Oid=[<RadekZmenaMajetku>][Majetek.Oid =  ^.^.Oid and DatumZmeny=[<RadekZmenaMajetku>] [Majetek.Oid =  ^.^.^.Oid and Umisteni is not null and DruhZmeny.JeZmenaUmisteni].Max(DatumZmeny)].Max(Umisteni)].Single()")]
        public UmisteniMajetku NaMiste => Pohyby.OrderByDescending(x => x.DatumZmeny).FirstOrDefault(x => x.Umisteni != null && x.DruhZmeny?.JeZmenaUmisteni == true)?.Umisteni;

        /// <summary>
        /// Two-way association with the movement rows. Every in-memory aggregate in this class
        /// loads and scans this collection.
        /// </summary>
        [Association("Majetek-ZmenaMajetku")]
        [AXBindable("Pohyby")]
        public XPCollection<RadekZmenaMajetku> Pohyby => GetCollection<RadekZmenaMajetku>();

        /// <summary>
        /// Filled on first read of UcetniObraty and kept for the life of the instance.
        /// </summary>
        Collection<CursorSumarUcetniObratyMajetku> _ucetniObraty;
        /// <summary>
        /// sumární obraty dle druhu a roku v zařazení
        /// </summary>
        [AXBindable("Účetní obraty sumář")]
        public Collection<CursorSumarUcetniObratyMajetku> UcetniObraty
        {
            get
            {
                if (_ucetniObraty == null)
                {
                    _ucetniObraty = new Collection<CursorSumarUcetniObratyMajetku>();
                    // The query requires a non-null DatumZmeny because the loop reads .Value for
                    // the year, and a non-null DruhZmeny because it reads its Kod and Nazev.
                    foreach (var radekZmenaMajetku in new XPQuery<RadekZmenaMajetku>(Session).Where(x => x.Majetek.Oid == Oid && x.DatumZmeny != null && x.DruhZmeny != null && x.DruhZmeny.JeUcetniZmena))
                    {
                        // Groups by calendar year and change-kind code with a linear search. For
                        // example, two 2023 rows of kind code A for 5 000 and 3 000 produce one
                        // row of 8 000.
                        var obrat = _ucetniObraty.FirstOrDefault(x => x.KalendarniRok == radekZmenaMajetku.DatumZmeny.Value.Year && x.DruhZmenyKod == radekZmenaMajetku.DruhZmeny.Kod);
                        if (obrat == null)
                        {
                            obrat = new CursorSumarUcetniObratyMajetku { KalendarniRok = radekZmenaMajetku.DatumZmeny.Value.Year, DruhZmenyKod = radekZmenaMajetku.DruhZmeny.Kod, DruhZmenyNazev = radekZmenaMajetku.DruhZmeny.Nazev };
                            _ucetniObraty.Add(obrat);
                        }
                        obrat.Castka += radekZmenaMajetku.Castka;
                    }
                }
                return _ucetniObraty;
            }
        }

        /// <summary>
        /// Year used to build the plans. It is set by whichever plan getter first finds a current
        /// year, so PlanProRok is null until one plan has been read.
        /// </summary>
        UcetniRok _planOdpisyProRok;
        [AXBindable("PlanProRok")]
        [NonPersistent]
        public UcetniRok PlanProRok => GetMemberValue(ref _planOdpisyProRok);

        Collection<CursorPlanovaneOdpisyDanove> _PlanOdpisyDanove;
        [AXBindable("Daňové odpisy plán")]
        public Collection<CursorPlanovaneOdpisyDanove> PlanOdpisyDanove
        {
            get
            {
                // The plan is built once. If DejAktualniRok returns null, nothing is cached and
                // the next read tries again.
                if (_PlanOdpisyDanove == null)
                {
                    var aktualniUcetniRok = UzaverkaMajetku.DejAktualniRok(Session);
                    if (aktualniUcetniRok != null)
                    {
                        _planOdpisyProRok = aktualniUcetniRok;
                        // The plan rows come from BLMajetek for this asset and the year just
                        // stored in _planOdpisyProRok.
                        _PlanOdpisyDanove = DilciTema.NaplnCursorPlanOdpisDanovy(this, _planOdpisyProRok);
                    }
                }
                return _PlanOdpisyDanove;
            }
        }

        /// <summary>
        /// sumární odpis daňový v předchozích letech
        /// </summary>
        [AXBindable("Daňový odpis dříve", FormatString = "n2")]
        [NonPersistent]
        public decimal OdpisDanovyDrive
        {
            get
            {
                if (!_OdpisDanovyDrive.HasValue)
                {
                    // Uses the year of UcetniRok.AktualniRok.DatumDo, which can differ from the
                    // year the plan was built for. With no current year, ur is 0 and no row is
                    // earlier, so the total is 0. For example, with DatumDo in 2024 and rows of 10
                    // 000 for 2022 to 2024, the result is 20 000.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _OdpisDanovyDrive = PlanOdpisyDanove.Where(x => x.KalendarniRok < ur).Sum(x => x.Odpis);
                }
                return _OdpisDanovyDrive.GetValueOrDefault();
            }
        }
        decimal? _OdpisDanovyDrive;




        /// <summary>
        /// sumární odpis daňový letos
        /// </summary>
        [AXBindable("Daňový odpis letos", FormatString = "n2")]
        [NonPersistent]
        public decimal OdpisDanovyLetos
        {
            get
            {
                if (!_OdpisDanovyLetos.HasValue)
                {
                    // Sums only the rows of the current year. With the rows of the previous
                    // example this gives 10 000.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _OdpisDanovyLetos = PlanOdpisyDanove.Where(x => x.KalendarniRok == ur).Sum(x => x.Odpis);
                }
                return _OdpisDanovyLetos.GetValueOrDefault();
            }
        }
        decimal? _OdpisDanovyLetos;



        /// <summary>
        /// sumární zustatek daňový letos
        /// </summary>
        [AXBindable("Daňový zůstatek letos", FormatString = "n2")]
        [NonPersistent]
        public decimal ZustatekDanovyLetos
        {
            get
            {
                if (!_ZustatekDanovyLetos.HasValue)
                {
                    // Sums the Zustatek of every plan row for the current year; the result is
                    // cached like the other totals.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _ZustatekDanovyLetos = PlanOdpisyDanove.Where(x => x.KalendarniRok == ur).Sum(x => x.Zustatek);
                }
                return _ZustatekDanovyLetos.GetValueOrDefault();
            }
        }
        decimal? _ZustatekDanovyLetos;

        Collection<CursorPlanovaneOdpisyUcetni> _PlanOdpisyUcetni;
        [AXBindable("Účetní odpisy plán")]
        public Collection<CursorPlanovaneOdpisyUcetni> PlanOdpisyUcetni
        {
            get
            {
                if (_PlanOdpisyUcetni == null)
                {
                    // Same lazy, retry-on-null construction as the tax plan. Because it writes the
                    // same year field, PlanProRok reflects whichever plan was built last.
                    var aktualniUcetniRok = UzaverkaMajetku.DejAktualniRok(Session);
                    if (aktualniUcetniRok != null)
                    {
                        _planOdpisyProRok = aktualniUcetniRok;
                        _PlanOdpisyUcetni = DilciTema.NaplnCursorPlanOdpisUcetni(this, _planOdpisyProRok);
                    }

                }
                return _PlanOdpisyUcetni;
            }
        }

        /// <summary>
        /// sumární odpis účetní v předchozích letech
        /// </summary>
        [AXBindable("Účetní odpis dříve", FormatString = "n2")]
        [NonPersistent]
        public decimal OdpisUcetniDrive
        {
            get
            {
                if (!_OdpisUcetniDrive.HasValue)
                {
                    // Accounting counterpart of OdpisDanovyDrive: the Odpis of rows before the
                    // current year, computed once and cached.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _OdpisUcetniDrive = PlanOdpisyUcetni.Where(x => x.KalendarniRok < ur).Sum(x => x.Odpis);
                }
                return _OdpisUcetniDrive.GetValueOrDefault();
            }
        }
        decimal? _OdpisUcetniDrive;




        /// <summary>
        /// sumární odpis účetní letos
        /// </summary>
        [AXBindable("Účetní odpis letos", FormatString = "n2")]
        [NonPersistent]
        public decimal OdpisUcetniLetos
        {
            get
            {
                if (!_OdpisUcetniLetos.HasValue)
                {
                    // Accounting depreciation for the current year only, with ur 0 giving 0 when
                    // there is no current year.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _OdpisUcetniLetos = PlanOdpisyUcetni.Where(x => x.KalendarniRok == ur).Sum(x => x.Odpis);
                }
                return _OdpisUcetniLetos.GetValueOrDefault();
            }
        }
        decimal? _OdpisUcetniLetos;




        /// <summary>
        /// sumární zůstatek účetní letos
        /// </summary>
        [AXBindable("Účetní zůstatek letos", FormatString = "n2")]
        [NonPersistent]
        public decimal ZustatekUcetniLetos
        {
            get
            {
                if (!_ZustatekUcetniLetos.HasValue)
                {
                    // Accounting balance for the current year, summed from the plan's Zustatek
                    // values and cached.
                    var ur = UcetniRok.AktualniRok?.DatumDo.Year ?? 0;
                    _ZustatekUcetniLetos = PlanOdpisyUcetni.Where(x => x.KalendarniRok == ur).Sum(x => x.Zustatek);
                }
                return _ZustatekUcetniLetos.GetValueOrDefault();
            }
        }
        decimal? _ZustatekUcetniLetos;


        /// <summary>
        /// The three free texts are searched only in the detailed keyword list.
        /// </summary>
        [AXBindable("Text1")]
        public string Text1
        {
            get => GetMemberValue(ref _Text1);
            set => SetMemberValue(ref _Text1, value);
        }
        [AXBindable("Text2")]
        public string Text2
        {
            get => GetMemberValue(ref _Text2);
            set => SetMemberValue(ref _Text2, value);
        }
        [AXBindable("Text3")]
        public string Text3
        {
            get => GetMemberValue(ref _Text3);
            set => SetMemberValue(ref _Text3, value);
        }

        #endregion

        public override string DejKratkyPopis()
        {
            // Interpolation turns null parts into empty strings, so Cislo "M-12" with a null Nazev
            // gives "M-12 " with a trailing space.
            return $"{Cislo} {Nazev}";
        }
    
    }
}
