/*
 * Declares named integer value sets for the application's settings, states and options, plus one
 * class of service code strings and one struct of three strings. None of it holds logic, so each
 * value's meaning comes from the code that stores, compares, switches on or casts it. The numbers
 * themselves are part of the contract: several sets skip values, step their states by tens, or use
 * -1 and +1, and casting an int that no member declares still succeeds but yields an unnamed
 * value. ModulEnum is the only set whose members are single bits, so its values combine into one
 * mask. Three sets attach Description texts to their members, and five carry an image-name array
 * attribute.
 */
namespace Alvilia.Aplikace;

/// <summary>
/// Its values 0 and 9 equal those of the same names in ModifikaceUctuZasobyEnum, so an int stored
/// from one set reads back as the same name in the other; values 1 to 8 are not declared here.
/// </summary>
public enum ModifikaceProtiuctuZasobyEnum
{
    Žádná_modifikace = 0,
    Analytika_podle_vynosu = 9,
}

/// <summary>
/// Values 1 to 5 run without gaps, so a cast int in that range always names a member; 0 is
/// Žádná_modifikace and is also what an unset field of this type holds.
/// </summary>
public enum ModifikaceUctuMajetekEnum
{
    Žádná_modifikace = 0,
    Účet_majetku = 1,
    Účet_pořízení = 2,
    Účet_opravky = 3,
    Účet_odpisy = 4,
    Účet_prodej = 5,
}

public enum ModifikaceUctuZasobyEnum
{
    Žádná_modifikace = 0,
    Analytika_podle_skupiny_skladu = 1,
    Analytika_podle_vynosu = 9,
}

/// <summary>
/// Each member after Zadna is one bit, 1 &lt;&lt; n, so modules combine with |: Sklad | Banka gives
/// 2 | 8 = 10, and (mask &amp; ModulEnum.Banka) != 0 tests for one of them. Zadna is the empty mask
/// and the default value.
/// </summary>
public enum ModulEnum
{
    Zadna = 0,
    Jadro = 1 << 0,
    Sklad = 1 << 1,
    Objenavky = 1 << 2,
    Banka = 1 << 3,
    Fakturace = 1 << 4,
    Ucetnictvi = 1 << 5,
    Majetek = 1 << 6,
    Vykazy = 1 << 7,
    Rozbory = 1 << 8,
    Vyroba = 1 << 9,
    /// <summary>
    /// The shifts jump from 9 to 11, so the value 1024 is not a member, and Zakazky is 2048.
    /// </summary>
    Zakazky = 1 << 11,
    Dochazka = 1 << 12,
    Mzdy = 1 << 13,
    Workflow = 1 << 14,
    CRM = 1 << 15,
    Fibron = 1 << 16,
    /// <summary>
    /// ALL is 65535, the value with bits 0 through 15 set, so it contains each member from Jadro to
    /// CRM; Fibron is 1 &lt;&lt; 16 = 65536, which lies above those bits, so ALL &amp; Fibron is 0.
    /// </summary>
    ALL = 65535
}

/// <summary>
/// Same names and values as PREZECStavHlaseniEnum and REGZECStavHlaseniEnum, but the three are
/// separate types, so passing a value from one to another needs an explicit cast through int.
/// </summary>
public enum NemocenskeHlaseniStavEnum
{
    Vygenerovano = 0,
    Odeslano = 1
}

/// <summary>
/// PREZECZpusobOdeslaniEnum and REGZECZpusobOdeslaniEnum declare the same four names with the same
/// numbers 0 to 3, so an int stored for one of them casts to the member of the same name in the
/// others.
/// </summary>
public enum NemocenskeHlaseniZpusobOdeslaniEnum
{
    Neuvedeno = 0,
    VREP = 1,
    Datova_schranka = 2,
    Pouze_ulozeno = 3
}

/// <summary>
/// Values run 0 to 10 without gaps, so any int in that range casts to a named image.
/// </summary>
public enum ObrazekEnum
{
    Home = 0,
    Save = 1,
    Edit = 2,
    Delete = 3,
    Refresh = 4,
    Backward = 5,
    Forward = 6,
    Cancel = 7,
    Person =8,
    Persons = 9,
    Calendar = 10
}

/// <summary>
/// The Description texts can be read only through reflection on the member's field, for example
/// typeof(T).GetField(name).GetCustomAttribute&lt;DescriptionAttribute&gt;(); ToString() still
/// returns the identifier, such as PouzeText.
/// </summary>
public enum ObsahPoznamkyUcetnihoZapisuBVEnum
{
    [System.ComponentModel.Description("Text a poznámka")]
    TextAPoznamka = 0,

    [System.ComponentModel.Description("Jen text")]
    PouzeText = 1,

    [System.ComponentModel.Description("Jen poznámka")]
    PouzePoznamka = 2,
}

public enum OdpisPlanSkutecnostEnum
{
    Skutečnost = 0,
    Plán = 1
}

public enum OdpovedNaPozadevekObjektuEnum
{
    Žádná = 0,
    OK = 1,
    Storno = 2,
    Přepracovat = 3,
    Bez_reakce = 4,
    Dříve_než_požadováno = 5,
    Přesně_jak_jsme_požadovali = 6,
    Později_než_požadováno = 7
}

/// <summary>
/// The values step by tens, with 51 and 71 placed right after 50 and 70, so sorting the operations
/// by number gives the order in which they are listed.
/// </summary>
public enum OperaceUzaverkyZasobEnum
{
    Zadání_data_uzávěrky = 0,
    Omezení_editace = 10,
    Ukončení_editace = 20,
    Přepočet = 30,
    Odsouhlašení_zůstatku = 40,
    Doúčtovány_pohybů = 50,
    Odúčtování_pohybů = 51,
    Odsouhlašení_účta = 60,
    Uzavření = 70,
    Strorno = 71
}

public enum PREZECStavHlaseniEnum
{
    Vygenerovano = 0,
    Odeslano = 1
}

/// <summary>
/// There is no member for 0, so default(PREZECTypAkceEnum) and an unset field hold a value that
/// names nothing, and Enum.IsDefined returns false for it.
/// </summary>
public enum PREZECTypAkceEnum
{
    Predpokladany_nastup = 9,
    Nenastoupil = 10,
}

public enum PREZECZpusobOdeslaniEnum
{
    Neuvedeno = 0,
    VREP = 1,
    Datova_schranka = 2,
    Pouze_ulozeno = 3
}

public enum PlatbaPolozkySaldaEnum
{
    Platba = 0,
    Inkaso = 1
}

/// <summary>
/// Numbering starts at 1, so the default 0 is not a platform and an unset field cannot be read as
/// DesktopWindows.
/// </summary>
public enum PlatformaEnum
{
    DesktopWindows = 1,
    DesktopMac = 2,
    MobileiOS = 3,
    MobileAndroid = 4,
    Web = 5
}

public enum PlusMinusEnum
{
    Plus = 0,
    Mínus = 1
}

/// <summary>
/// Like PlatformaEnum, it has no member for 0, so a default value names neither member.
/// </summary>
public enum PohlaviEnum
{
    Muž = 1,
    Žena = 2
}

public enum PojisteniPodnikStrediskoCinnostEnum
{
    Kmenové_středisko_činnost = 0,
    Režijní_středisko_činnost = 1,
    Rozpustit = 2,
    Nespecifikováno = 3
}

public enum PolozkaSaldaZuctovaniZasobEnum
{
    Žádná = 0,
    Číslo_dokladu = 1,
    HS_Obj = 2
}

public enum PosouzeniObjednavkyDosleEnum
{
    Neposouzeno = 0,
    OK = 1,
    Přepracováno = 2
}

public enum PraceNaZakazceStranaEnum
{
    P1 = 0,
    P2 = 1,
    S1 = 2,
    S2 = 3,
    Nove = 4,
    Levy = 5,
    Pravy = 6,
    Jine = 7
}

public enum PraceProbihaPrevazneEnum
{
    V_prostorách_zaměstnavatele = 1,
    U_zákazníka = 2,
    Bydliště_zaměstnance = 3,
    Jinde = 4
}

/// <summary>
/// The unspecified case is neuvedeno = 4 rather than 0, so an unset field holds 0, which names no
/// member, instead of neuvedeno.
/// </summary>
public enum PracovniRezimEnum
{
    jednosměnný = 1,
    dvousměnný = 2,
    vícesměnný = 3,
    neuvedeno = 4
}

public enum PravniDuvodZpracovaniUdajuEnum
{
    Souhlas = 0,
    Smluvní_vztah = 1,
    Právní_povinnost = 2,
    Oprávněný_zájem = 3
}

/// <summary>
/// TypParovaniProduktuEnum names similar keys under other numbers, so casting one type to the other
/// through int does not keep the name: ProductPairing.Ean (1) becomes
/// TypParovaniProduktuEnum.Dodavatelský_kód, and Code (0) becomes EAN.
/// </summary>
public enum ProductPairing
{
    Code = 0,
    Ean = 1,
    ManufacturerCode = 2,
    SupplierCode = 3,
}

public enum REGZECStavHlaseniEnum
{
    Vygenerovano = 0,
    Odeslano = 1
}

public enum REGZECZpusobOdeslaniEnum
{
    Neuvedeno = 0,
    VREP = 1,
    Datova_schranka = 2,
    Pouze_ulozeno = 3
}

public enum RazeniInventuryEnum
{
    Kod = 0,
    Nazev = 1
}

public enum RodinnyStavEnum
{
    Svobodný_svobodná = 0,
    Ženatý_vdaná = 1,
    Rozvedený_rozvedená = 2,
    Vdovec_vdova = 3,
    Druh_družka = 4,
    Registrované_partnerství = 5
}

public enum RozsahUcetnihoVykazuEnum
{
    V_plném_rozsahu = 0,
    Ve_zkráceném_rozsahu = 1
}

public enum RychlaOdpovedKHDPHENum
{
    Není_rychlá_odpověď = 0,
    Nemám_povinnost_podat_KH = 1,
    Potvrzuji_správnost_KH = 2
}

/// <summary>
/// Nerozhodnuto is 0, so a document whose approval field is never set reads as undecided.
/// </summary>
public enum SchvaleniDokladuEnum
{
    Nerozhodnuto = 0,
    Schváleno = 1,
    Zamítnuto = 2,
    VrácenoKPřepracování = 3,
}

/// <summary>
/// IDs of services known to the application (lowercase service codes).
/// </summary>
public static class ServiceCodes
{
    /// <summary>
    /// Being const, these strings are copied into each assembly that references them when it is
    /// compiled, so a changed value reaches those assemblies only after they are rebuilt. A
    /// comparison with == is ordinal and case-sensitive, so "KB" does not equal KB.
    /// </summary>
    public const string KB = "kb";
    public const string Fio = "fio";
    public const string Dotypos = "dotypos";
    public const string Shoptet = "shoptet";
}

public enum SkupinaDruhuMezdEnum
{
    ZákladníMzda = 0,
    Příplatky = 1,
    Prémie = 2,
    NáhradyMzdy = 3,
    JinéOdměny = 4,
    NáhradyNákladů = 5,
    NemocenskéDávky = 6,
    DaněSociálníZdravotní = 7,
    SrážkyZeMzdy = 8,
    ZákladyVýpočty = 9,
    KalendářníDny = 10
}

public enum SmerPostyEnum
{
    Přijatá = 0,
    Odeslaná = 1
}

/// <summary>
/// The values are 1, 2 and 3, so both_ways equals from_torravio | to_torravio: a test such as
/// ((int)smer &amp; 1) != 0 is true for from_torravio and both_ways, and ((int)smer &amp; 2) != 0
/// is true for to_torravio and both_ways.
/// </summary>
public enum SmerSynchronizaceEnum
{
    from_torravio = 1,
    to_torravio = 2,
    both_ways = 3
}

public enum SpotrebniDanEnum
{
    Žádná = 0,
    Spotřební_daň_alkohol = 1,
    Spotřební_daň_pivo = 2,
    Spotřební_daň_víno = 3,
    Daň_z_pevných_paliv = 4,
    Plyn = 5
}

public enum StavDovoleneEnum
{
    Plan = 0,
    Schvalen = 1,
    Neschvaleno = 2
}

public enum StavKontrolyDicKontrolnihoHlaseni
{
    Platne = 0,
    Neplatne = 1,
    Upozorneni = 2,
    Neovereno = 3
}

public enum StavKopirovaniSerializaceEnum
{
    Vytvoreno = 0,
    Aktualizovano = 1,
    Preskoceno = 2,
    Chyba = 3
}

/// <summary>
/// The values jump from 4 to 8, so 5, 6 and 7 are not members; each member's Description text is
/// read through reflection, not through ToString().
/// </summary>
public enum StavRadkuZapujckyEnum
{
    [System.ComponentModel.Description("Není zápůjčka")]
    Neni_zapujcka = 0,
    [System.ComponentModel.Description("Rezervace")]
    Rezervace = 1,
    [System.ComponentModel.Description("Zapůjčeno")]
    Zapujceno = 2,
    [System.ComponentModel.Description("Dokončeno")]
    Dokonceno = 3,
    [System.ComponentModel.Description("Vyúčtováno")]
    Vyuctovano = 4,
    [System.ComponentModel.Description("Nabídka")]
    Nabidka = 8,
    [System.ComponentModel.Description("Stornováno")]
    Stornovano = 9
}

/// <summary>
/// Numeric order is not the listed order of progress, since Chyba (2) sits between Podepsano (1)
/// and Odeslano (3).
/// </summary>
public enum StavTrzbyEET
{
    Nevytvoreno = 0,
    Podepsano = 1,
    Chyba = 2,
    Odeslano = 3
}

public enum StavUzaverkyMajetkuEnum
{
    Otevřeno = 0,
    Probíhá_uzávěrka = 1,
    Uzavřeno = 2,
    Stornováno = 3
}

public enum StavUzaverkyMezdEnum
{
    Otevřeno = 0,
    VytvořenyZálohy = 1,
    ČistéMzdy = 2,
    Zúčtováno = 3
}

public enum StavUzaverkyZasobEnum
{
    Nezahájeno = 0,
    Probíhá = 1,
    Uzavřeno = 2,
    Stornováno = 3
}

public enum StavZpracovaniZasobEnum
{
    Pořízení = 0,
    Uzávěrka = 1
}

public enum StavyDopravyTorravioEnum
{
    Neurčeno = 0,
    Vyskladnění = 1,
    NaCestě = 2,
    Doručeno = 3,
    Vráceno = 4
}

/// <summary>
/// The values are +1 and -1, so casting to int gives a sign that can multiply an amount: 500 *
/// (int)StranaBankovniTransakceEnum.Výdej is -500. There is no member for 0, so an unset field
/// names neither side.
/// </summary>
public enum StranaBankovniTransakceEnum
{
    Příjem = 1,
    Výdej = -1
}

/// <summary>
/// MD is +1 and Dal is -1, so a balance can be formed as the sum of amount * (int)strana; debits of
/// 300 and credits of 100 give 300 - 100 = 200. An unset value of 0 names no side.
/// </summary>
public enum StranaObratuUctuEnum
{
    MD = 1,
    Dal = -1,
}

/// <summary>
/// My is +1 and Oni is -1, the same sign scheme as StranaObratuUctuEnum, so (int)x * amount yields
/// the signed movement.
/// </summary>
public enum StranaPohybuSaldokonta
{
    My = 1,
    Oni = -1,
}

public enum SystemoveDruhyPlatbyEnum
{
    Hotovost = 0,
    Platební_karta = 1,
    Poukázky = 2
}

public enum SystemoveKategorieAktivityEnum
{
    Email = 0,
    Poznámka = 1,
    Úkol = 2
}

public enum SystemoveKategorieKontaktuEnum
{
    Uživatelská_kategorie = 0,
    Sídlo = 1,
    Korespondencní_adresa = 2,
    Dodací_adresa = 3,
    Telefon_1 = 4,
    Email = 5,
    Telefon_2 = 6,
    Fax = 7,
    Www = 8,
    Bankovní_ucet = 9,
    Fakturacni_email = 10,
    Tuzemska_adresa = 11,
    Odberatel = 12,
    Dodavatel = 13,
    Zamestnanec = 14
}

public enum SystemoveStavNabidkyEnum
{
    /// <summary>
    /// Enum.GetValues sorts members by their unsigned value, so Neurčeno (-1, read as 0xFFFFFFFF)
    /// comes last in that list, not first.
    /// </summary>
    Neurčeno = -1,
    Zápis = 0,
    Doplnění = 10,
    Schválení = 20,
    Schváleno = 21,
    Odeslano = 31, 
    CekaniNaOdpoved = 32,
    Objednáno = 40,
    Odstoupeno = 41,
    Zrušeno = 42,
    Nepřijato = 43,
    /// <summary>
    /// Potvrzeno is listed late but is 11, so by number it lies between Doplnění (10) and Schválení
    /// (20).
    /// </summary>
    Potvrzeno = 11,
    EDI_NaJihlavu = 50,
    EDI_NevalidniDataJSON = 51
}

public enum SystemoveStavyDLEnum
{
    /// <summary>
    /// As in the other state sets, -1 is listed first but sorts last in Enum.GetValues, and the
    /// default value is Zápis (0), not Neurčeno.
    /// </summary>
    Neurčeno = -1,
    Zápis = 0,
    Vyskladnění = 10,
    NaCestě = 20,
    Dodáno = 30,
    Fakturace = 41,
    Prodej = 42,
    Vybaveno = 50,
    Uživatelský_1 = 91,
    Uživatelský_2 = 92,
    Uživatelský_3 = 93,
    /// <summary>
    /// Kzaplaceni is listed last but is 43, so by number it falls between Prodej (42) and Vybaveno
    /// (50); the three user states 91 to 93 sort after all of them.
    /// </summary>
    Kzaplaceni = 43
}

public enum SystemoveStavyObjednavkyEnum
{
    Neurčeno = -1,
    Zápis = 0,
    Doplnění = 10,
    Schválení = 20,
    Kompletace = 30,
    VyzvaKZaplacení = 31,
    CekaniNaPlatbu = 32,
    Rezervace = 33,
    Vyskladnění = 35,
    Vybaveno = 40,
    Vráceno = 41,
    Zrušeno = 42,
    Uživatelský = 91,
    /// <summary>
    /// The members from Potvrzeno on are listed out of numeric order; by value, Potvrzeno (11)
    /// comes after Doplnění, CekaniNaZboží (34) comes after Rezervace (33), KVybaveni (36) comes
    /// after Vyskladnění (35), and Fakturace (43) and Vyřízeno (44) come after Zrušeno (42).
    /// </summary>
    Potvrzeno = 11,
    CekaniNaZboží = 34,
    KVybaveni = 36,
    Fakturace = 43,
    Vyřízeno = 44
}

public enum SystemovyStavInventuryZasobEnum
{
    Probíha_fyzická_inventura = 0,
    Vyhodnocení_inventury = 1,
    Inventura_dokončena = 2,
    Inventura_sloučena = 3,
}

public enum SystemovyStavServisniZakazkyEnum
{
    Přijato = 0,
    Probíhá = 1,
    Externí_opravna = 2,
    Dokončeno = 3,
    Předáno = 4,
    Uzavřeno = 5,
    Stornováno = 6,
    Fakturovat_výrobci = 7
}

public enum SystemovyStavVPEnum
{
    Neurčeno = -1,
    Zápis = 0,
    Naplánováno = 10,
    Ve_výrobě = 20,
    Vyrobeno = 30,
    /// <summary>
    /// Zmetek is 35, so by number it lies between Vyrobeno (30) and Vybaveno (40), and Stornováno
    /// (99) sorts after every other state.
    /// </summary>
    Zmetek = 35,
    Vybaveno = 40,
    Stornováno = 99
}

public enum SystemovyTypVazbyProduktu
{
    Související_zboží = 0,
    Alternativní_zboží = 1,
    Příslušenství = 2,
    /// <summary>
    /// Vlastní is 99, leaving 3 to 98 undeclared; the default value is Související_zboží (0).
    /// </summary>
    Vlastní = 99
}

public enum Typ1ProduktuDSEnum
{
    Typ = 0,
    Kategorie = 1
}

public enum TypABOEnum
{
    /// <summary>
    /// Literals such as 00, 08 and 09 are ordinary decimal integers, because C# has no octal
    /// literals, so the values run from 0 to 45 without gaps up to PAYPAL_CSV.
    /// </summary>
    [System.ComponentModel.Description("Fio - XML")]
    Fio_XML = 00,

    [System.ComponentModel.Description("Komerční banka - KM")]
    KB_KM = 01,

    [System.ComponentModel.Description("Test - KM")]
    Test_KM = 02,

    [System.ComponentModel.Description("CBA - XML")]
    CBA_XML = 03,

    [System.ComponentModel.Description("SBA - XML")]
    SBA_XML = 04,

    [System.ComponentModel.Description("ING Polsko - STA")]
    ING_PL_STA = 05,

    [System.ComponentModel.Description("ČSOB - KM")]
    CSOB_KM = 06,

    [System.ComponentModel.Description("CITFIN")]
    CITFIN = 07,

    [System.ComponentModel.Description("PayU")]
    PAYU = 08,

    [System.ComponentModel.Description("ING Česko - STA")]
    ING_CZ_STA = 09,

    [System.ComponentModel.Description("Santander Polsko - CSV")]
    SAN_PL_CSV = 10,

    [System.ComponentModel.Description("PKO - MT940")]
    PKO = 11,

    [System.ComponentModel.Description("UniCredit - STA")]
    UNICREDIT_STA = 12,

    [System.ComponentModel.Description("Global Payments - API")]
    GLOBAL_PAYMENT_API = 13,

    [System.ComponentModel.Description("Amazon Settlement - XML")]
    AMAZON_SETTLEMENT_XML = 14,

    [System.ComponentModel.Description("ABO/GPC - automaticky")]
    ABO_GPC_AUTOMATICKY = 15,

    [System.ComponentModel.Description("ABO/GPC - ediční pořadí")]
    ABO_GPC_EDICNI = 16,

    [System.ComponentModel.Description("ABO/GPC - vnitřní pořadí")]
    ABO_GPC_VNITRNI = 17,

    [System.ComponentModel.Description("Fio - GPC")]
    FIO_GPC = 18,

    [System.ComponentModel.Description("MONETA - ABO/IPB")]
    MONETA_ABO_IPB = 19,

    [System.ComponentModel.Description("MONETA - ABO/KB")]
    MONETA_ABO_KB = 20,

    [System.ComponentModel.Description("UniCredit - GPC")]
    UNICREDIT_GPC = 21,

    [System.ComponentModel.Description("Česká spořitelna - GPC automaticky")]
    CESKA_SPORITELNA_GPC_AUTOMATICKY = 22,

    [System.ComponentModel.Description("Česká spořitelna - GPC ediční pořadí")]
    CESKA_SPORITELNA_GPC_EDICNI = 23,

    [System.ComponentModel.Description("Česká spořitelna - GPC vnitřní pořadí")]
    CESKA_SPORITELNA_GPC_VNITRNI = 24,

    [System.ComponentModel.Description("Air Bank - GPC")]
    AIR_BANK_GPC = 25,

    [System.ComponentModel.Description("Raiffeisenbank - GPC automaticky")]
    RAIFFEISENBANK_GPC_AUTOMATICKY = 26,

    [System.ComponentModel.Description("Raiffeisenbank - GPC ediční pořadí")]
    RAIFFEISENBANK_GPC_EDICNI = 27,

    [System.ComponentModel.Description("Raiffeisenbank - GPC vnitřní pořadí")]
    RAIFFEISENBANK_GPC_VNITRNI = 28,

    [System.ComponentModel.Description("Schenker - CSV")]
    SCHENKER_CSV = 29,

    [System.ComponentModel.Description("Building manager")]
    BUILDING_MANAGER = 30,

    [System.ComponentModel.Description("Building manager - zálohy")]
    BUILDING_MANAGER_ZALOHY = 31,

    [System.ComponentModel.Description("GoPay - XML")]
    GOPAY_XML = 32,

    [System.ComponentModel.Description("ComGate - CSV")]
    COMGATE_CSV = 33,

    [System.ComponentModel.Description("Global Payments - FLAT")]
    GLOBAL_PAYMENT_FLAT = 34,

    [System.ComponentModel.Description("KB SmartPay - CSV")]
    KB_SMARTPAY_CSV = 35,

    [System.ComponentModel.Description("ČSOB platební karty - XML")]
    CSOB_KARTY_XML = 36,

    [System.ComponentModel.Description("GLS Polsko - CSV")]
    GLS_PL_CSV = 37,

    [System.ComponentModel.Description("InPost - CSV")]
    INPOST_CSV = 38,

    [System.ComponentModel.Description("Zápočet pokladny - CSV")]
    ZAPOCET_POKLADNA_CSV = 39,

    [System.ComponentModel.Description("DPD Polsko - XLS/XLSX")]
    DPD_PL_XLS = 40,

    [System.ComponentModel.Description("eMAG - XLS/XLSX")]
    EMAG_XLS = 41,

    [System.ComponentModel.Description("Kaufland - CSV")]
    KAUFLAND_CSV = 42,

    [System.ComponentModel.Description("eMAG HU - část 1")]
    EMAG_HU_XLS_1 = 43,

    [System.ComponentModel.Description("eMAG HU - část 2")]
    EMAG_HU_XLS_2 = 44,

    [System.ComponentModel.Description("PayPal - CSV")]
    PAYPAL_CSV = 45,

    /// <summary>
    /// From GPC (46) on, members carry no Description attribute, so a reflection lookup of that
    /// attribute returns null for them and the identifier is their only text.
    /// </summary>
    GPC = 46,
    ASPO33 = 47,
    NemeckaABOBankAustria = 48,
    Moneta = 49,
    JT = 50,
    TXT = 51,
    SantanderCZ = 52,
    Unicredit_txt = 53,
    Gemini_7_8 = 54,
    Gemini_7_16 = 55,
    Gemini_collative_7_16 = 56,
    Gemini_collative_7_8 = 57,
    Gemini_custom1 = 58,
    Gemini_custom2 = 59,
    ImportTransakci = 60,
    SCA = 61,
    Visa_CSV = 62,
    Rb_Ck = 63,
    Rb_XML = 64,
    Raiffeisenbank_ABO_SK = 65,
    Unicredit_ABO_xml = 66,
    Gemini_wincom_HB = 67,
    Gemini_wincom_HBT = 68,
    Gemini_war_custom_1 = 69,
    Gemini_wincom_7_16BOS = 70,
    Gemini_wincom_GPC_7_16BOS = 71,
    Gemini_wincom_GPC_7_16BOT = 72,
    Gemini_wincom_GPC_7_16EXT = 73,
    Gemini_wincom_7_16EXT = 74,
    Gemini_wincom_SEPA_7_16BOS = 75,
    Gemini_wincom_SEPA_7_16BOT = 76,
    /// <summary>
    /// Gemini_WAR_custom_1 (77) and Gemini_war_custom_1 (69), like MONETA (97) and Moneta (49),
    /// differ only in letter case; the identifiers are case-sensitive, so both exist, and a name
    /// lookup that ignores case has two candidates.
    /// </summary>
    Gemini_WAR_custom_1 = 77,
    Gemini_WAR_v3 = 78,
    Gemini_COLLATIVE_7_16BOS_CZ = 79,
    Kb_xml = 80,
    /// <summary>
    /// Zadny is 81, not 0, so default(TypABOEnum) and an unset field are Fio_XML, not Zadny.
    /// </summary>
    Zadny = 81,
    ABO = 82,
    KonvertibilniMarka = 83,
    KonvertibilniMarkaOld = 84,
    DPKonvertibilniMarka = 85,
    DPKonvertibilniMarkaOld = 86,
    EPOSUniverzalni = 87,
    Komercni = 88,
    CSOBORDER = 89,
    CSOBORDERDPKonvertibilni = 90,
    Ini = 91,
    EPOS = 92,
    MKB = 93,
    EPOS_CZECH = 94,
    SlovenskaSporitelna = 95,
    ESSOX = 96,
    MONETA = 97,
    CitiBanka = 98,
    KBSporitelna = 99,
    UniCredit = 100,
    SlovakiaMinorityBank = 101
}

public enum TypDanoveRezidenceEnum
{
    Neuvedeno = 0,
    D_DIČ = 1,
    R_RČ = 2,
    S_Sociální_pojištění = 3,
    J_Jiné = 4
}

public enum TypDanovehoSubjektuEnum
{
    Právnická_osoba = 0,
    Fyzická_osoba = 1
}

/// <summary>
/// Numbering starts at 1, so a default 0 names no document type.
/// </summary>
public enum TypDodacihoListuEnum
{
    Prodejka = 1,
    Dodací_list = 2,
    Vnitrodoklad = 3
}

public enum TypDodaniEnum
{
    Osobní_odběr = 0,
    Přepravce = 1,
    Vlastní_rozvoz = 2,
    PoštouRezervace = 3,
    /// <summary>
    /// Jiný is 99, so 4 to 98 are undeclared and a cast from those ints yields an unnamed value.
    /// </summary>
    Jiný = 99
}

public enum TypDokladuEnum
{
    Neuvedeno = 0,
    I_Průkaz_totožnosti = 1,
    P_Pas = 2,
    O_Ostatní = 3
}

/// <summary>
/// Each Opravný_ member is its base member plus 50: Zaměstnání_ukončeno is 2 and
/// Opravný_Zaměstnání_ukončeno is 52, so (int)x - 50 maps 51 to 53 back to 1 to 3.
/// </summary>
public enum TypELDZEnum
{
    Zaměstnání_trvá = 1,
    Zaměstnání_ukončeno = 2,
    Zaměstnání_ukončeno_smrtí = 3,
    Opravný_Zaměstnání_trvá = 51,
    Opravný_Zaměstnání_ukončeno = 52,
    Opravný_Změstnání_ukončeno_smrtí = 53
}

/// <summary>
/// ToString() returns the lowercase identifier, for example "xlsx" for xlsx, while None (0) is the
/// default value.
/// </summary>
public enum TypExportuReportuEnum
{
    None = 0,
    pdf = 1,
    xlsx = 2,
    docx = 3,
    csv = 4,
    xml = 5
}

/// <summary>
/// Uses the same 0 to 3 layout as TypPriznaniDPHEnum, TypVyuctovaniDPZCEnum and
/// TypVyuctovaniDVSEnum; the types are distinct, so moving a value between them needs an explicit
/// cast.
/// </summary>
public enum TypHlaseniDPHEnum
{
    Řádné = 0,
    Opravné = 1,
    Následné = 2,
    NáslednéOpravné = 3
}

public enum TypObdobíDHEnum
{
    Měsíční = 0,
    Kvartální = 1
}

public enum TypParovaniProduktuEnum
{
    EAN = 0,
    Dodavatelský_kód = 1,
    Kód = 2,
    Kód_výrobce = 3,
    Nazev = 4
}

public enum TypPlatceDPHEnum
{
    Plátce_daně = 0,
    Identifikovaná_osoba = 1,
    Skupina = 2
}

public enum TypPodepisujiciOsobyEnum
{
    Neuvedeno = 0,
    Fyzická_osoba = 1,
    Právnická_osoba = 2
}

public enum TypPopisuObjektuEnum
{
    Kratky = 0,
    KlicovaSlova = 1,
    Dlouhy = 2,
    Jiny = 99
}

public enum TypPozadavkuObjektuEnum
{
    Vyjádření = 0,
    Na_vědomí = 1,
    Přepracování = 2
}

public enum TypPozadavkuSubjektuUdajuEnum
{
    Přístup_k_údajům = 0,
    Oprava_doplnění = 1,
    Výmaz = 2,
    Omezení_zpracování = 3,
    Předání_údajů = 4,
    Námitka = 5,
    Zákaz_aut_rozhodování = 6,
    Jiné = 9
}

public enum TypPraceSDatyEnum
{
    Zadny = 0,
    Zalozeni = 1,
    Oprava = 2,
    Zobrazeni = 3,
    // formulář čeká na výběr číselné řady
    NaRade = 4
}

public enum TypPrepravceEnum
{
    PPL = 0,
    Česká_Pošta = 1,
    Geis = 2,
    DHL = 3,
    DPD = 4,
    GLS = 5,
    FOFR = 6,
    Zásilkovna = 7,
    Schenker = 8,
    Kurier123 = 9,
    SDS = 10,
    QDL = 11,
    SPS = 12,
    /// <summary>
    /// Jiný is 99, after the carriers that run 0 to 12 without gaps.
    /// </summary>
    Jiný = 99
}

public enum TypPriznaniDPHEnum
{
    Řádné = 0,
    Opravné = 1,
    Dodatečné = 2,
    DodatečnéOpravné = 3
}

/// <summary>
/// As a struct, assignment copies all three fields, so changing a copy leaves the original as it
/// was; default(TypProTypNazevStruct) has every field null.
/// </summary>
public struct TypProTypNazevStruct
{
    public string Typ;
    public string VRezimu;
    public string Nazev;
}

public enum TypRadkuZapujckyEnum
{
    Zápůjčka = 0,
    Služba = 1,
    Prodej = 2
}

public enum TypRozvrzeniPracovniDobyEnum
{
    PevnáDleRozvrhuSměn = 0,
    PružnáDenníFond = 1,
    PružnáTýdenníFond = 2,
    PružnáMěsíčníFond = 3
}

public enum TypSaldokontnihoUctuEnum
{
    Pohledávka = 0,
    Závazek = 1,
    Jiné_saldokonto = 2
}

public enum TypSeskupeniDSEnum
{
    Standartní = 0,
    TypMístoPoložky = 1
}

public enum TypSouboruImportuEnum
{
    Xml = 0,
    Excel = 1,
    Csv = 2,
    Isdoc = 3
}

/// <summary>How a wage item is paid out; LiceniNa is a settlement item of the net-pay calculation.</summary>
public enum TypPlatby
{
    Nezadáno = 0,
    LiceniNa = 1
}

/// <summary>Whether a settlement wage item is submitted for the net-pay calculation (AAno) or not (ANe).</summary>
public enum Predlozit
{
    ANe = 0,
    AAno = 1
}

public enum TypSrazkyZeMzdyEnum
{
    Bez_omezení = 0,
    Výživné = 1,
    Přednostní = 2,
    Nepřednostní = 3,
    Převod_výplaty = 4,
    Odbory = 5,
    Všeobecne = 6,
    Obchodní = 7,
    Místní_poplatek = 8,
    Důchodové_podnik = 9,
    Spotřebitelský_úvěr = 10,
    Odborový_manažerský_poplatek = 11,
    Místní_úřad = 12,
    Jiný_dlužník = 13,
    PrispevekZamestnavatele = 14
}

/// <summary>
/// OtevřeníÚčtů is 0, so an unset month type reads as the opening month.
/// </summary>
public enum TypUcetnihoMesiceEnum
{
    OtevřeníÚčtů = 0,
    MěsíčníObrat = 1,
    UzavřeníÚčtů = 2
}

public enum TypUctuEnum
{
    Aktivní = 0,
    Pasivní = 1,
    AktivníIPasivní = 2,
    NákladovýDaňový = 3,
    NákladovyNedaňový = 4,
    VýnosovýDaňový = 5,
    VýnosovýNedaňový = 6,
    Uzávěrkový = 7,
    Podrozvahový = 8,
    NákladovýVnitropodnikový = 9,
    VýnosovýVnitropodnikový = 10
}

public enum TypUlohyEnum
{
    Kniha = 0,
    Ciselnik = 1,
    Karta = 2,
    Doklad = 3
}

public enum TypVREPNemocenske
{
    VznikDPN = 0,
    TrvaniDPN = 1,
    UkonceniDPN = 2,
    ZmenaDPN = 3,
    StornoDPN = 4
}

public enum TypVREPZpravy
{
    Podani = 0,
    Vysledek = 1,
    Zruseni = 2
}

/// <summary>
/// Není_výsledkový_účet is 9, not 0, so an unset field reads as Externí_náklad; 4 to 8 are
/// undeclared.
/// </summary>
public enum TypVysledkovehoUctuEnum
{
    Externí_náklad = 0,
    Vnitropodnikový_náklad = 1,
    Externí_výnos = 2,
    Vnitropodnikový_výnos = 3,
    Není_výsledkový_účet = 9
}

public enum TypVyuctovaniDPZCEnum
{
    Řádné = 0,
    Řádné_opravné = 1,
    Dodatečné = 2,
    Dodatečné_opravné = 3
}

public enum TypVyuctovaniDVSEnum
{
    Řádné = 0,
    Řádné_opravné = 1,
    Dodatečné = 2,
    Dodatečné_opravné = 3
}

public enum VariantaDnyZapujckyEnum
{
    Uživatelská = 0,
    Kalendářní_dny = 1
}

public enum VariantaDoplatkuZPdoMinimalniMzdyEnum
{
    /// <summary>
    /// Value 1 is not declared, so the members are 0, 2, 3 and 4, and a cast of 1 yields an unnamed
    /// value.
    /// </summary>
    Nedoplácí_se = 0,
    Zaměstnanec_i_firma = 2,
    Plně_zaměstnanec = 3,
    Plně_firma = 4
}

/// <summary>
/// The attribute's array has three entries, as many as the members, whose values are 0 to 2; its
/// first entry is null. The same array is used on each of the five VariantaDoplneni attributes.
/// </summary>
[Torravio.Framework.AXEnumImagesDescriptionAttribute(new string[] { null, "Scripts", "Refresh2" })]
public enum VariantaDoplneniCinnostEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Podle_zaměstnance = 2
}

/// <summary>
/// Values run 0 to 16 without gaps, so any int in that range names a fill option.
/// </summary>
public enum VariantaDoplneniDnuEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Dny_z_1_řádku = 2,
    Pracovní_dny = 3,
    Svátky = 4,
    PD_a_Svatky = 5,
    Sa_a_Ne = 6,
    Kalendářní_dny = 7,
    Nemoc_3dny = 8,
    Nemoc_do_30_dnů = 9,
    Nemoc_do_60_dnů = 10,
    Nemoc_nad_60_dnů = 11,
    Náhr_nem_PD_prvni3 = 12,
    Náhr_nem_PD_další = 13,
    Nemoc_dávka_PD = 14,
    Nemoc_dávka_KD = 15,
    Náhr_nem_PD = 16
}

public enum VariantaDoplneniHodinEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Hodiny_z_1_řádku = 2,
    Dny_x_Uvazek = 3,
    Dny_x_Hodnota = 4
}

public enum VariantaDoplneniMnozstviEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Množství_z_1_řádku = 2,
    Hodiny_z_1_řádku = 3,
    Pracovní_dny = 4,
    Sazba1_zaměstnance = 5,
    Sazba2_zaměstnance = 6,
    Sazba3_zaměstnance = 7,
    Sazba4_zaměstnance = 8
}

/// <summary>
/// Values run 0 to 18 without gaps; Žádné_doplnění (0) is the default value.
/// </summary>
public enum VariantaDoplneniSazbyEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Sazba_z_1_řádku = 2,
    Částka_z_1_řádku = 3,
    Měsíční_sazba = 4,
    Osobní_hodnocení = 5,
    Hodinová_sazba = 6,
    Denní_průměr = 7,
    Hodinový_průměr = 8,
    Průměr_na_nemoc = 9,
    Sazba1 = 10,
    Sazba2 = 11,
    Sazba3 = 12,
    Denní_průměr_lom_úvazek = 13,
    Průměr_na_mateřskou = 14,
    Měsíční_sazba_lom_163 = 15,
    RedukPrůměr_na_nemoc = 16,
    Sazba4 = 17,
    Měs_sazba_a_osobní_ohod = 18
}

[Torravio.Framework.AXEnumImagesDescriptionAttribute(new string[] { null, "Scripts", "Refresh2" })]
public enum VariantaDoplneniStrediskoEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Podle_zaměstnance = 2
}

[Torravio.Framework.AXEnumImagesDescriptionAttribute(new string[] { null, "Scripts", "Refresh2" })]
public enum VariantaDoplneniStrojEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Podle_zaměstnance = 2
}

[Torravio.Framework.AXEnumImagesDescriptionAttribute(new string[] { null, "Scripts", "Refresh2" })]
public enum VariantaDoplneniZSablonyEnum
{
    // This set's member names differ from the other four sets with the same attribute (Opakovat
    // instead of Podle_zaměstnance), yet the numbers 0 to 2 and the image array are the same.
    Nezadáno = 0,
    Zadaná_hodnota = 1,
    Opakovat = 2
}

[Torravio.Framework.AXEnumImagesDescriptionAttribute(new string[] { null, "Scripts", "Refresh2" })]
public enum VariantaDoplneniZakazkaEnum
{
    Žádné_doplnění = 0,
    Zadaná_hodnota = 1,
    Podle_zaměstnance = 2
}

public enum VariantaEshopEnum
{
    /// <summary>
    /// Shoptet is 0 and so is what an unset field holds.
    /// </summary>
    Shoptet = 0,
    FastCentrik = 1,
    Tordevel = 2,
    Ypsilon = 3,
}

// Varianta načtení kurzu cizí měny

public enum VariantaNacteniKurzuEnum
{
    /// <summary>
    /// Aktuální_datum is 0 and therefore the default choice.
    /// </summary>
    Aktuální_datum = 0,
    Minulé_datum = 1,
    Nenačítat = 2
}

public enum VariantaParovaniBankyEnum
{
    VariabilníSymbol = 0,
    VariabilníSymbol_částka = 1,
    VS_Částka_Zaokrouhlení = 2
}

public enum VariantaPohledavkyZProdejky
{
    Bez_saldokonta = 0,
    Cislo_DL = 1,
    Datum_prodeje = 2
}

// Saldokontní varianty položek ze mzdy

public enum VariantaSaldaZeMzdyEnum
{
    /// <summary>
    /// Není_saldokontní is 0, so a wage item whose variant is never set is not treated as a balance
    /// item; values run 0 to 6 without gaps.
    /// </summary>
    Není_saldokontní = 0,
    Zálohavá_daň = 1,
    Srážková_daň = 2,
    Sociální = 3,
    Zdravotní = 4,
    Srážka_ze_mzdy = 5,
    Zák_poj_zaměstnavatele = 6
}

// Varianta sociálního pojištění

public enum VariantaSocialnihoPojisteniEnum
{
    Nemocenské_a_důchodové = 0,
    Pouze_důchodové = 1,
    Při_zam_malého_rozsahu_nad_limit = 2,
    Při_DPP_nad_limit = 3
}

// Varianta doby spuštění noční úlohy

public enum VariantaSpusteniNocniUlohy
{
    Nikdy = 0,
    Každou_noc = 1,
    V_neděli = 2
}

// Varianta účtování faktury do salda na datum dodání nebo uplatnění DPH

public enum VariantaUctovaniFakturyDosleEnum
{
    Datum_dodání = 0,
    Datum_uplatnění_DPH = 1
}

public enum VariantaUctovaniZapujckyDnyiMnozstviEnum
{
    Mn_je_Mnozstvi_x_Dny = 0,
    Cena_je_Cena_x_Mnozstvi = 1,
    Cena_je_Cena_x_Dny = 2
}

// Varianta účtování materiálových zásob

public enum VariantaUctovaniZasobEnum
{
    /// <summary>
    /// A_třída_1_Zásoby is 0, so it is what an unset field holds; values run 0 to 4 without gaps.
    /// </summary>
    A_třída_1_Zásoby = 0,
    B_třída_5_Náklady = 1,
    PrirustkovyZpusob = 2,
    UzavreneUkonceni = 3,
    ZahrnutSmlyouvDoEvidSKaSkladuZbozi = 4
}

public enum VariantaVypocetCastkyEnum
{
    /// <summary>
    /// Values run 0 to 15 without gaps; Žádný_výpočet (0) is the default.
    /// </summary>
    Žádný_výpočet = 0,
    Zadaná_hodnota = 1,
    Dny_x_Sazba = 2,
    Hodiny_x_Sazba = 3,
    Množství_x_Sazba = 4,
    Dny_lom_PovDny_x_Sazba = 5,
    Hod_lom_PovHod_x_Sazba = 6,
    Proc_Dny_x_Sazba = 7,
    Proc_Hod_x_Sazba = 8,
    Proc_Sazba = 9,
    Proc_Hod_lom_uvazek_x_sazba = 10,
    Nemoc_davka_dny = 11,
    Nemoc_dávka_hod = 12,
    RZD_přeplatek = 13,
    Izolačka = 14,
    Poměr_kal_dnů = 15
}

public enum VariantaZaokrouhlenitCastkyEnum
{
    /// <summary>
    /// Aritmetické is 0, so an unset field of this type holds Aritmetické.
    /// </summary>
    Aritmetické = 0,
    Nahoru = 1,
    Dolu = 2
}

public enum VariantaZdravotnihoPojisteniEnum
{
    Ze_všech_zdanitelných_příjmů = 0,
    Při_zam_malého_rozsahu_nad_limit = 1,
    Při_DPP_nad_limit = 2
}

public enum VerzeAplikace
{
    CRM = 0,
    EIS = 1,
    ERP = 2
}

/// <summary>
/// Sale VAT groups by their WinKlasik code (SkupinaDPH.DanSkupWinklasik), as the standard sale groups
/// are set up: PT21 7, PT15 2, PT10 72, POB 11, PBEZ 17, PEZ 29, PES 51.
/// </summary>
public enum ESKDPHSKUPINAKod
{
    /// <summary>
    /// No member has the value 0, so a default or unset value names no group and Enum.IsDefined
    /// returns false for it. The values are codes rather than positions, so their numeric order
    /// carries no meaning.
    /// </summary>
    Zakladni = 7,
    Snizena = 2,
    SnizenapoII = 72,
    Osvobozeno = 11,
    DaneMimoSystem = 17,
    DoVEU = 29,
    NeosvobozenoVEU = 51
}
