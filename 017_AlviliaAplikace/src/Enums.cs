/*
 * Declares the application's int-backed enumerations, as named constants with no methods or shared
 * state. Most start at 0, so a field left at its default holds the first member with value 0.
 * Several start at 1 instead, which leaves default(T) as an unnamed 0. Numbering gaps, negative
 * members and a declaration order that differs from numeric order are all part of the values.
 * Renumbering a member changes which member an existing int or cast maps to. One enum is a [Flags]
 * bit set whose members carry display texts.
 */
using System;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// A new variable or field of this type reads as scheduled when nothing is assigned, because
    /// that member is 0.
    /// </summary>
    public enum AXAutomatResult
    {
        scheduled = 0,
        success = 1,
        warning = 2,
        error = 3,
    }

    public enum AXWorkflowType
    {
        BEZWORKFLOW = 0,
        OD1 = 1,
        OD2 = 2,
        OD3 = 3,
        NA1 = 4,
        OV1 = 5,
        DL1 = 6,
    }

    /// <summary>
    /// The five members run 0 to 4 without gaps, so an unset mode is PdfText, and
    /// (AiInvoiceInputMode)2 gives Vision.
    /// </summary>
    public enum AiInvoiceInputMode
    {
        PdfText = 0,
        OcrText = 1,
        Vision = 2,
        OriginalFiles = 3,
        HybridVisualVerification = 4,
    }

    /// <summary>
    /// Numbering starts at 1, so default(BlizsiUrceniPPVEnum) is 0, which no member names.
    /// Enum.IsDefined returns false for it, and ToString prints "0".
    /// </summary>
    public enum BlizsiUrceniPPVEnum
    {
        Zadne = 1,
        VykonTrestuNeboDetence = 2,
        PracovniVztahSpecifickeSkupiny = 3,
    }

    /// <summary>
    /// Values 4 and 5 have no member because the list jumps from Odpis = 3 to 6, so
    /// (CastkaZmenyMajetkuEnum)4 is an unnamed value. A new member must not reuse a number already
    /// assigned.
    /// </summary>
    public enum CastkaZmenyMajetkuEnum
    {
        Žádné = 0,
        Pořízení = 1,
        Technické_zhodnocení = 2,
        Odpis = 3,
        Vyřazení_vstupní_cena = 6,
        Vyřazení_cena_zůstatku = 7,
        VyrazeniDoInventarniKarty = 8,
    }

    /// <summary>
    /// The last member is 9, not 3, which leaves 3 to 8 unnamed. A range check such as value &lt;=
    /// 2 would exclude Procento_ČástkyNklad.
    /// </summary>
    public enum CastkaZuctovaniZasobEnum
    {
        ČástkaNáklad = 0,
        ČástkaVýnos = 1,
        ČástkaNáklad_mínus_ČástkaVýnos = 2,
        Procento_ČástkyNklad = 9,
    }

    public enum CerpaniDovoleneEnum
    {
        Není_dovolená = 0,
        Čerpání_dovolené = 1,
        Proplacená_dovolená = 2,
    }

    public enum DPHuDodaniMimoCR
    {
        Dle_Materiálové_skupiny = 0,
        Zboží = 1,
        Služba = 2,
        Není_předmětem_DPH = 3,
        Z_hlediska_CR_default_Osvobozeno = 4,
    }

    public enum DS_SmerPohybuProduktuEnum
    {
        Příjem = 0,
        Výdej = 1,
    }

    public enum DS_TypUcetnihoObdobiEnum
    {
        OtevřeníÚčtů = 0,
        MěsíčníObrat = 1,
        UzavřeníÚčtů = 2,
    }

    public enum DalsiCleneniProduktu
    {
        Žádné = 0,
        Šarže = 1,
        Výrobní_čísla = 2,
        LotVSeriiProOdberatele = 3,
    }

    /// <summary>
    /// Numbering runs 0, 1, 2 and then 9, so any comparison by number puts Není_výsledkový_účet
    /// above all other members.
    /// </summary>
    public enum DanovyTypVysledkovehoUctuEnum
    {
        Daňový = 0,
        Nedaňový = 1,
        Vnitropodnikový = 2,
        Není_výsledkový_účet = 9,
    }

    public enum DotazatSeNaOtevreniPoStahnutiEnum
    {
        Ano = 0,
        AutomatickyOtevrit = 1,
        Ne = 2,
    }

    /// <summary>
    /// Each nonzero member is a distinct power of two, so values combine with the | operator. For
    /// example, Shortcut | Weighable is 1 + 16 = 17, and (value &amp; Weighable) != 0 tests that
    /// one bit. ToString on 17 prints "Shortcut, Weighable". Zadny = 0 names the empty set and has
    /// no bits, so value.HasFlag(Zadny) is true for every value; compare with == to detect it.
    /// </summary>
    [Flags]
    public enum DotykackaProduktFlagsEnum
    {
        /// <summary>
        /// DescriptionAttribute is only metadata holding the display text. It changes neither the
        /// numeric value nor what ToString prints.
        /// </summary>
        [Description("Žádný")]
        Zadny = 0,
        [Description("Zkratka")]
        Shortcut = 1,
        [Description("Vyžaduje zadání množství")]
        RequiresQuantityEntry = 2,
        [Description("Vyžaduje zadání ceny")]
        RequiresPriceEntry = 4,
        [Description("Časově měřitelný")]
        Timeable = 8,
        [Description("Vážená položka")]
        Weighable = 16,
        /// <summary>
        /// Bits 512, 65536 and 131072 are skipped further down, so those values carry no meaning
        /// in this enum.
        /// </summary>
        [Description("Ruční položka prodeje")]
        ManualSaleItem = 32,
        [Description("Uzamčené časové měření")]
        TimeableLocked = 64,
        [Description("Společná položka prodeje")]
        JointSaleItem = 128,
        [Description("Bez fiskalizace")]
        FiscalizationDisabled = 256,
        [Description("Skládaná položka")]
        AssembledItem = 1024,
        [Description("S sebou")]
        TakeAway = 2048,
        [Description("Položka s sebou")]
        TakeAwayItem = 4096,
        [Description("Speciální")]
        Special = 8192,
        [Description("S úpravami")]
        WithCustomizations = 16384,
        [Description("Osvobozeno od DPH")]
        ExemptedVat = 32768,
        /// <summary>
        /// A new member must take a power of two not used above, or its bit would overlap an
        /// existing flag and make the two indistinguishable.
        /// </summary>
        [Description("Neověřené množství")]
        UncertifiedQuantity = 262144,
    }

    public enum DruhDanovehoDokladuEnum
    {
        Řádný_daňový_doklad = 0,
        Opravný_par_42_43_dobropis = 1,
        Opravný_par_44 = 2,
        Opravný_par_46 = 3,
    }

    public enum DruhDokladuPorizeniPujcovnyEnum
    {
        Příjem_zboží = 0,
        Výdej_do_spotřeby = 1,
        Příjem_půjčovny = 2,
        Převod_na_prodejnu = 3,
        Převod_na_půjčovnu = 4,
    }

    public enum DruhDokladuZapujckyEnum
    {
        Příjem_jistiny = 0,
        Vratka_jistiny = 1,
        DL_konečný = 2,
        DL_průběžný = 3,
        DL_storno = 4,
        DL_prodej = 5,
        DL_storno_prodej = 6,
        DL_storno_průběžný = 7,
        DL_storno_konečný = 8,
    }

    /// <summary>
    /// Only 0, 1, 3 and 9 are named, so 2 and 4 to 8 cast to unnamed values.
    /// </summary>
    public enum DruhEvidencniZmenyMajetkuEnum
    {
        Žádné = 0,
        Zařazení = 1,
        Změna_umístění = 3,
        Vyřazení = 9,
    }

    public enum DruhMajetkuEnum
    {
        Drobný = 0,
        Dlouhodobý = 1,
    }

    public enum DruhNemocenskeDavkyEnum
    {
        Dočasná_pracovní_neschopnost = 0,
        Podpora_při_ošetřování_člena_rodiny = 1,
        Vyrovnávací_příspěvek_v_těhotenství = 2,
        Peněžitá_pomoc_v_mateřství = 3,
        Otcovská_poporodní_péče = 4,
        Dlouhodobé_ošetřovné = 5,
        Rodičovská_dovolená = 6,
    }

    public enum DruhPohybuSaldaOperativniEnum
    {
        Dodáno = 0,
        Předáno_k_úhradě = 1,
        Uhrazeno = 2,
        Záloha = 3,
        Započteno = 4,
        DobropisRozpusteni = 5,
    }

    public enum DruhPohybuSaldaUcetniEnum
    {
        Neucetni = 0,
        Vznik = 1,
        Vyrovnani = 2,
    }

    public enum DruhPokladnihoDokladuEnum
    {
        PŘÍJEM = 0,
        VÝDEJ = 1,
    }

    /// <summary>
    /// Values sit in three blocks: 0 to 4, 10 to 14 (13 has no member) and 20 to 21. A member added
    /// inside a block must keep its number unique.
    /// </summary>
    public enum DruhPolozkySaldaEnum
    {
        Pohledávka_z_fakturace = 0,
        Poskytnuta_záloha = 1,
        Pohledávka_z_mezd = 2,
        Pohledávka_z_prodejek = 3,
        Jiná_pohledávka = 4,
        Závazek_z_fakturace = 10,
        Prijatá_záloha = 11,
        Závazek_z_mezd = 12,
        Jiný_závazek = 14,
        Jiné_saldokonto = 20,
        PrevodovyPPOD = 21,
    }

    /// <summary>
    /// Neurceno is 99, far above the rest, so the zero default is Nákup_na_prodejnu and not the
    /// Neurceno member.
    /// </summary>
    public enum DruhPorizeniPujcovnyEnum
    {
        Nákup_na_prodejnu = 0,
        Nákup_na_půjčovnu = 1,
        Převod_na_prodejnu = 9,
        Převod_na_půjčovnu = 10,
        Příjem_na_půjčovnu = 20,
        Neurčeno = 99,
    }

    public enum DruhPoznamkyVDokladuEnum
    {
        Záhlaví = 0,
        Zápatí = 1,
    }

    public enum DruhPracovniDobyEnum
    {
        OdpracovanáDoba = 0,
        Přestavka = 1,
        Absence = 2,
        PracovníVolno = 3,
        Nemoc = 4,
        PolitickyOdpor = 5,
    }

    public enum DruhPracovnihoOpravneniEnum
    {
        Neuvedeno = 0,
        Povoleni_k_zaměstnání = 1,
        Zaměstnanecká_karta = 2,
        Karta_vnitropodnikového_převedeného_zaměstnance = 3,
        Modrá_karta = 4,
    }

    public enum DruhPrevodkyEnum
    {
        Skladový_převod = 0,
        Montáž = 1,
        Výroba = 2,
        Balení = 3,
        Výroba_rozborka = 4,
        SpolecenaZakazka = 5,
    }

    /// <summary>
    /// Příjem is 1 and Výdej is -1, so their int values have opposite signs; for example, 5 *
    /// (int)Výdej is -5. Neurceno is 0, the default. Neviditelny = 2 lies outside that pair, so
    /// multiplying by its int value doubles a number instead of giving it a sign. Enum.GetValues
    /// sorts by unsigned magnitude, which puts -1 last.
    /// </summary>
    public enum DruhPrijemVydejEnum
    {
        Příjem = 1,
        Výdej = -1,
        Neurceno = 0,
        Neviditelny = 2,
    }

    public enum DruhPrispevkuEnum
    {
        neuvedeno = 0,
        a_penzijní_připojištění = 1,
        b_doplňkové_penzijní_spoření = 2,
        c_penzijní_pojištění = 3,
        d_životní_pojištění = 4,
        e_dlouholetý_investiční_produkt = 5,
    }

    /// <summary>
    /// Numbering starts at 1, so default(DruhProduktuEnum) is the unnamed 0.
    /// </summary>
    public enum DruhProduktuEnum
    {
        SkladováPoložka = 1,
        Služba = 2,
        Sada = 3,
        Skupina_variant = 4,
        Prace = 5,
    }

    public enum DruhRadkuZapujckyEnum
    {
        Neurceno = 0,
        ZapujckaProduktuPujcovnyZaDny = 1,
        ZapujckaProduktuPujcovnyDleOpotrebeni = 2,
        SluzbaZaDny = 3,
        SluzbaDleMnozstvi = 4,
        ProdejZbozi = 5,
    }

    /// <summary>
    /// Members are declared out of numeric order, with 4 in second place. Enum.GetValues and
    /// Enum.GetNames return them sorted by value, 0 to 5, not in the order written here.
    /// </summary>
    public enum DruhSazbyDPHEnum
    {
        Není_předmětem_DPH = 0,
        Druhá_snížená_Sazba = 4,
        Snížená_sazba = 1,
        Základní_sazba = 2,
        Osvobozeno = 3,
        Nulova = 5,
    }

    public enum DruhUcetnihoVykazuEnum
    {
        Rozvaha = 0,
        Výkaz_zisku_a_ztráty = 1,
        Casch_lfow = 2,
        Jiný = 9,
    }

    public enum DruhVazbyEnum
    {
        Jednostrana = 0,
        Oboustrana = 1,
    }

    /// <summary>
    /// Both members are nonzero, so the default 0 matches neither of them.
    /// </summary>
    public enum DruhZamestnaniPodporaEnum
    {
        Pracovněprávná_vztah = 1,
        Služební_poměr = 2,
    }

    /// <summary>
    /// Počáteční_stav is -1, below the zero default, and the numbering jumps from 4 to 9.
    /// Enum.GetValues sorts by unsigned magnitude, so -1 comes last there, not first.
    /// </summary>
    public enum DruhZmenovehoDokladuMajetkuEnum
    {
        Počáteční_stav = -1,
        Všeobecný_doklad = 0,
        Zařazení = 1,
        Technické_zhodnocení = 2,
        Oddělení = 3,
        Vyřazení = 4,
        Uzávěrkový_doklad = 9,
    }

    /// <summary>
    /// Numbers 2 to 4 have no member, so values of 2, 3 or 4 are unnamed.
    /// </summary>
    public enum DruhyUzaverkovychDokladuEnum
    {
        Jiný = 0,
        Otevření_účetních_knih = 1,
        Odpisy_pohledávek = 5,
        Přecenění_pohledávek_závazků = 6,
        Přeúčtování_výsledkových_účtů = 7,
        Uzavření_účetních_knih = 8,
    }

    public enum DuvodOSE
    {
        Neuvedeno = 0,
        Onemocněla = 1,
        Nařízená_karanténa = 2,
        Nemůže_pečovat_o_dítě = 3,
        Uzavřená_škola = 4,
        prohlaseniOVystavenePracNeschopnosti = 5,
        vyuzitiDnuNaPece = 6,
        pecePoUzOSE = 7,
        vyuzitiZarucnihoDne = 8,
    }

    /// <summary>
    /// Numbering starts at 1, and Neuvedeno is last at 22. A default 0 is therefore unnamed rather
    /// than Neuvedeno.
    /// </summary>
    public enum DuvodProVolnyPristupNaTrhPraceEnum
    {
        ObcanEU_EHP_Svycarsko = 1,
        ObcanSpojenehoKralovstvi = 2,
        RodinnyPrislusnikObcanaEU = 3,
        TrvalyPobyt = 4,
        TrvalyPobytDocasnaOchranaUkrajina = 5,
        RodinnyPrislusnikDiplomatickeMise = 6,
        AzylNeboDoplnkovaOchrana = 7,
        KratkodobaPracovniCinnost = 8,
        MezinarodniSmlouva = 9,
        PripravaNaBudouciPovolani = 10,
        DlouhodobyPobytRodinneSouziti = 11,
        RezidentJinehoStatuEU = 12,
        SoustavnaVzdelavaciNeboVedeckaCinnost = 13,
        ZiskaneVzdelaniVCeskeRepublice = 14,
        DlouhodobyPobytOchrana = 15,
        DuchovniRegistrovaneCirkve = 16,
        VnitropodnikovePrevedenyZamestnanecEU = 17,
        VykonPraceVZajmuCR = 18,
        ObcanStatuNaWhitelistu = 19,
        UmeleckaCinnost = 20,
        VyslaniZvysovaniDovednosti = 21,
        Neuvedeno = 22,
    }

    /// <summary>
    /// Zero is the first lettered member, so an unset value reads as A_je_starší_než_55_let instead
    /// of no choice.
    /// </summary>
    public enum DuvodSlevySocialnihoPojisteniEnum
    {
        A_je_starší_než_55_let = 0,
        B_pečuje_o_dítě_mladší_10_let = 1,
        C_pečuje_o_osobu_mladší_10_let_závislou_na_pomoci = 2,
        D_se_připravuje_studiem = 3,
        E_nastoupil_na_rekvalifikaci = 4,
        F_je_osobou_se_zdravotním_postižením = 5,
        G_je_mladší_21_let = 6,
    }

    /// <summary>
    /// Number 2 has no member; values run 0, 1, and then 3 through 30.
    /// </summary>
    public enum EshopyEnum
    {
        Jiný = 0,
        Fastcentrik = 1,
        Shoptet = 3,
        Mall = 4,
        Kasa = 5,
        Heureka = 6,
        Alza = 7,
        Tordevel = 8,
        Havlik = 9,
        Binargon = 10,
        Torravio = 11,
        Fordist = 12,
        B2BPneu = 13,
        Dalvotia = 14,
        Skolaservis = 15,
        Edi = 16,
        Upgates = 17,
        Servant = 18,
        Freeport = 19,
        Verdesign = 20,
        Fullfillment = 21,
        Emag = 22,
        Nextis = 23,
        Dotykacka = 24,
        GoogleFeed = 25,
        Velnolio = 26,
        Norbero = 27,
        Galmeria = 28,
        DunlopEuro = 29,
        Nordadex360 = 30,
    }

    /// <summary>
    /// Nepředáno is 99, so the zero default is Osobně, not Nepředáno.
    /// </summary>
    public enum FormaPredaniEnum
    {
        Osobně = 0,
        Poštou = 1,
        Emailem = 2,
        Nepředáno = 99,
    }

    public enum FormaSHPHEnum
    {
        Řádné = 0,
        Následné = 1,
    }

    public enum JMHZStavHlaseniEnum
    {
        Vygenerováno = 0,
        Odesláno = 1,
        Přijato = 2,
        Částečně_přijato = 3,
        Zamítnuto = 4,
        Neznámý_stav = 5,
        Stornováno = 6,
    }

    public enum JMHZTypPodaniEnum
    {
        R_Řádné = 0,
        O_Opravné = 1,
        S_Storno = 2,
    }

    public enum JMHZZpusobOdeslaniEnum
    {
        Neuvedeno = 0,
        VREP = 1,
        Datová_schránka = 2,
        Ručně = 3,
        Pouze_uloženo = 4,
    }

    public enum JednotkaMzdovehoListuEnum
    {
        Dny = 0,
        Hodiny = 1,
        Částka = 2,
    }

    /// <summary>
    /// Number 5 is skipped between 4 and 6, so (KategorizaceRizikaEnum)5 is unnamed.
    /// </summary>
    public enum KategorizaceRizikaEnum
    {
        Žádné_riziko = 0,
        Práce_zařazená_do_kategorie_4 = 1,
        Práce_zařazená_do_kategorie_3 = 2,
        Práce_zařazená_do_kategorie_2 = 3,
        Práce_zařazená_do_kategorie_1 = 4,
        Práce_zdravotnického_záchranáře = 6,
        Práce_člena_jednotky_HZS_podniku = 7,
    }

    public enum KodPlneniSHDPHEnum
    {
        Dodání_zboží = 0,
        Přemístění_obchodního_majetku = 1,
        Třístranný_obchod = 2,
        Poskytnutí_služby = 3,
    }

    public enum KodPodepisujiciOsobyEnum
    {
        Neuvedeno = 0,
        Zákonný_zástupce_nebo_opatrovník = 1,
        Ustanovený_zástupce = 2,
        Společný_zástupce_nebo_zmocněnec = 3,
        Obecný_zmocněnec = 4,
        Daňový_poradce_nebo_advokát_fyzická_osoba = 5,
        Daňové_poradenství_právnická_osoba = 6,
        Osoba_spravující_pozůstalost = 7,
        Zástupce_osoby_spravující_pozůstalost = 8,
        Dědic_po_skončení_řízení_o_pozůstalosti = 9,
        Zástupce_dědice_po_skončení_řízení_o_pozůstalosti = 10,
        Právní_nástupce_právnické_osoby = 11,
        Zástupce_právního_nástupce_právnické_osoby = 12,
    }

    public enum KodRezimuPlneniDPHEnum
    {
        Běžné_plnění = 0,
        par89ZDPH_cestovni_služba = 1,
        par90ZDPH_použité_zboží = 2,
    }

    /// <summary>
    /// Numbering starts at 1, so default(KomponetaAplikaceEnum) matches no member.
    /// </summary>
    public enum KomponetaAplikaceEnum
    {
        DesktopClient = 1,
        MobileClient = 2,
        WebClient = 3,
        UserAssembly = 4,
        UserAssemblyDesktop = 5,
        ServerAPI = 6,
        ServerGRPC = 7,
        ServerFunction = 8,
        StaspoAplikace = 9,
        SkladnikAplikace = 10,
        Launcher = 11,
        DotykovyTerminal = 12,
    }

    /// <summary>
    /// Neuvedeno is last at 14, and the zero default is HMP_Krajská_pobočka_pro_hlavní_město_Prahu.
    /// An unset value therefore cannot be told apart from a deliberate choice of that member.
    /// </summary>
    public enum KrajskaPobockaEnum
    {
        HMP_Krajská_pobočka_pro_hlavní_město_Prahu = 0,
        JMK_Krajská_pobočka_v_Brně = 1,
        JCK_Krajská_pobočka_v_Českých_Budějovicích = 2,
        HKK_Krajská_pobočka_v_Hradci_Králové = 3,
        VYK_Krajská_pobočka_v_Jihlavě = 4,
        KVK_Krajská_pobočka_v_Karlových_Varech = 5,
        LBK_Krajská_pobočka_v_Liberci = 6,
        OLK_Krajská_pobočka_v_Olomouci = 7,
        MSK_Krajská_pobočka_v_Ostravě = 8,
        PAK_Krajská_pobočka_v_Pardubicích = 9,
        PMK_Krajská_pobočka_v_Plzni = 10,
        SCK_Krajská_pobočka_v_Příbrami = 11,
        ULK_Krajská_pobočka_v_Ústí_nad_Labem = 12,
        ZLK_Krajská_pobočka_ve_Zlíně = 13,
        Neuvedeno = 14,
    }

    public enum MistoPlneniDPHEnum
    {
        Neurceno = 0,
        Tuzemsko = 1,
        EU = 2,
        MimoEU = 3,
        Registrace_v_EU = 4,
        ReverseCharge = 5,
    }
}
