using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Flat data shape of one employee for import, grouping personal details, residence, identity
    /// document, insurance, pension, health restriction and work permit fields.
    /// </summary>
    public class MujZamestnanec
    {
        /// <summary>
        /// Database key of the employee record; the other members carry its values as plain
        /// properties without session binding.
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Číslo zaměstnance (Ostatní osobní údaje)
        /// </summary>
        public int CisloZamestnance { get; set; }   // Ostatni

        /// <summary>
        /// Jméno zaměstnance (Osobní údaje)
        /// </summary>
        public string Jmeno { get; set; }

        /// <summary>
        /// Příjmení zaměstnance (Osobní údaje)
        /// </summary>
        public string Prijmeni { get; set; }

        /// <summary>
        /// Rodné příjmení zaměstnance (Osobní údaje)
        /// </summary>
        public string RodnePrijmeni { get; set; }

        /// <summary>
        /// Předchozí příjmení zaměstnance (Ostatní osobní údaje)
        /// </summary>
        public string PredchoziPrijmeni { get; set; }   // OstatniOsobniUdaje

        /// <summary>
        /// Pohlaví zaměstnance (Osobní údaje)
        /// </summary>
        public PohlaviEnum? Pohlavi { get; set; }

        /// <summary>
        /// Rodné číslo zaměstnance (Osobní údaje)
        /// </summary>
        public string RodneCislo { get; set; }

        /// <summary>
        /// Státní občanství zaměstnance (Osobní údaje)
        /// </summary>
        public string StatniObcanstvi { get; set; }

        /// <summary>
        /// Datum a hodina nástupu do zaměstnání (Ostatní osobní údaje)
        /// </summary>
        public DateTime DatumNastupu { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Důchodový status zaměstnance (Ostatní osobní údaje)
        /// </summary>
        public string DruhDuchodu { get; set; } // DuchodovyStatus

        /// <summary>
        /// Důchod ode dne (Ostatní osobní údaje)
        /// </summary>
        public DateTime? DuchodOdeDne { get; set; } // DuchodovyStatus

        /// <summary>
        /// Zaměstnanec je vedoucí (osoba s postavením vedoucího, jednatel) (Ostatní osobní údaje)
        /// </summary>
        public bool JeVedouci { get; set; } // Ostatni

        /// <summary>
        /// Místo výkonu práce a podpisu pracovní smlouvy (Ostatní osobní údaje)
        /// </summary>
        public string MistoVykonuPrace { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Profese (kód) (Ostatní osobní údaje)
        /// </summary>
        public string Profese { get; set; } // Ostatni

        /// <summary>
        /// Funkce (Ostatní osobní údaje)
        /// </summary>
        public string Funkce { get; set; } // Ostatni

        /// <summary>
        /// Stát narození (kód) (Osobní údaje)
        /// </summary>
        public string StatNarozeni { get; set; }    // OsobniUdaje

        /// <summary>
        /// Ulice (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string UliceVeStateRezidence { get; set; }   // OstatniUdaje

        /// <summary>
        /// Číslo popisné (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string CisloPopisneVeStateRezidence { get; set; }    // OstatniUdaje

        /// <summary>
        /// Číslo orientační (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string CisloOrientacniVeStateRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// PSČ (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string PSCVeStateRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Obec (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string ObecVeStateRezidence { get; set; }    // OstatniUdaje

        /// <summary>
        /// Stát (skutečný pobyt) (Ostatní údaje)
        /// </summary>
        public string StatVeStateRezidence { get; set; }    // OstatniUdaje

        /// <summary>
        /// Typ daňové identifikace ve státě rezidence (Ostatní údaje)
        /// </summary>
        public int TypDanoveIdentifikace { get; set; }          // OstatniUdaje

        /// <summary>
        /// Daňový identifikátor ve státě rezidence (Ostatní údaje)
        /// </summary>
        public string DanovyIdentifikatorVeStateRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Kód statu rezidentství (Ostatní údaje)
        /// </summary>
        public string KodStatuRezidentstvi { get; set; }

        /// <summary>
        /// Typ dokladu totožnosti (Ostatní údaje)
        /// </summary>
        public int TypDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo dokladu totožnosti (Ostatní údaje)
        /// </summary>
        public string CisloDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Orgán, který doklad vydal (Ostatní údaje)
        /// </summary>
        public string OrganKteryVydalDoklad { get; set; } // OstatniUdaje

        /// <summary>
        /// Stát, který doklad vydal (kód) (Ostatní údaje)
        /// </summary>
        public string StatKteryDokladVydal { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo pro účely vzdělání (Ostatní údaje)
        /// </summary>
        public string IDPPV { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo pojištěnce (CIC) (Dávky nemocenského pojištění)
        /// </summary>
        public string OIC { get; set; } // DavkyNPojisteni

        /// <summary>
        /// Zaměstnání ukončeno smrtí zaměstnance
        /// </summary>
        public bool ZamestnaniUkoncenoSmrti { get; set; }

        /// <summary>
        /// Zaměstnanec nenastoupil do práce
        /// </summary>
        public bool ZamestnanecNenastoupil { get; set; }

        /// <summary>
        /// Datum vzniku pracovního poměru (Ostatní osobní údaje)
        /// </summary>
        public DateTime? VznikZamestnani { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Číslo zaměstnání nebo číslo obdobné, které přísluší zaměstnanci u svého zaměstnavatele pro účely zdravotního pojištění (Ostatní osobní údaje)
        /// </summary>
        public string CZICSE { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Kód zaměstnání, klasifikace zaměstnání (ISCO-08  nebo Agendová klasifikace) (Ostatní osobní údaje)
        /// </summary>
        public string CZISCO { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Pracovní režim
        /// </summary>
        public int PracovniRezim { get; set; }

        /// <summary>
        /// Kategorie rizika zaměstnance (Ostatní údaje)
        /// </summary>
        public int KategorizaceRizika { get; set; } // OstatniUdaje

        /// <summary>
        /// Zaměstnance na nepřetržitém provozu (Ostatní osobní údaje)
        /// </summary>
        public bool NepretrzityProvoz { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Kde práce probíhá převážně (Ostatní osobní údaje)
        /// </summary>
        public int PraceProbihaPrevazne { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Název pracovní pozice (Ostatní osobní údaje)
        /// </summary>
        public string NazevPozice { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Předpokládané místo výkonu práce
        /// </summary>
        public string PredpokladaneMistoVykonuPrace { get; set; }

        /// <summary>
        /// Misto výkonu práce ve smlouvě
        /// </summary>
        public string MistoVykonuPraceVeSmlouve { get; set; }

        /// <summary>
        /// Obec (Ostatní osobní údaje)
        /// </summary>
        public string Obec { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Jiný nositel pojištění (Ostatní brčala)
        /// </summary>
        public string CizNositelPoj_Info { get; set; }       // OstatniUdaje

        /// <summary>
        /// Název pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositelPoj_Nazev { get; set; }      // OstatniUdaje

        /// <summary>
        /// Ulice pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_Ulice { get; set; }         // OstatniUdaje

        /// <summary>
        /// Číslo popisné pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_CisloPopisne { get; set; }  // OstatniUdaje

        /// <summary>
        /// Číslo orientační pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_CisloOrientacni { get; set; } // OstatniUdaje

        /// <summary>
        /// PSČ pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_PSC { get; set; }  // OstatniUdaje

        /// <summary>
        /// Obec pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_Obec { get; set; } // OstatniUdaje

        /// <summary>
        /// Stát pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_Stat { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo pojištěnce u jiné pojišťovny (Ostatní brčala)
        /// </summary>
        public string CizNositel_CisloPojisteni { get; set; }  // OstatniUdaje

        /// <summary>
        /// Předčasný důchodce (Ostatní osobní údaje)
        /// </summary>
        public bool PredcasnyDuchod { get; set; }   // DuchodovyStatus

        /// <summary>
        /// Pobírá starobní důchod s nižším věkem (Ostatní osobní údaje)
        /// </summary>
        public bool PozivatelStarDuchoduSNizsimVekem { get; set; }   // DuchodovyStatus

        /// <summary>
        /// Současný orgán nemocenského pojištění (kód) (Ostatní údaje)
        /// </summary>
        public string SoucasnyOrganNemPoj { get; set; }    // OstatniUdaje

        /// <summary>
        /// Předchozí orgán nemocenského pojištění (kód) (Ostatní údaje)
        /// </summary>
        public string PredchoziOrganNemPoj { get; set; }   // OstatniUdaje

        /// <summary>
        /// Držitel ZTP (Ostatní osobní údaje)
        /// </summary>
        public bool DrzitelKartyZTP { get; set; } // ZTP

        /// <summary>
        /// Zdravotní omezení - datum od (Ostatní osobní údaje)
        /// </summary>
        public DateTime? ZdravOmezeniOd { get; set; } // ZTP

        /// <summary>
        /// Zdravotní omezení - datum do (Ostatní osobní údaje)
        /// </summary>
        public DateTime? ZdravOmezeniDo { get; set; } // ZTP

        /// <summary>
        /// Volný přístup na trh práce
        /// </summary>
        public bool VolnyPristupNaTrhPrace { get; set; }

        /// <summary>
        /// Druh pracovního oprávnění (Ostatní osobní údaje)
        /// </summary>
        public int DruhPracovnihoOpravneni { get; set; } // ZPrOpravneni

        /// <summary>
        /// Volný přístup na trh práce - důvod (Ostatní osobní údaje)
        /// </summary>
        public int DuvodProVolnyPristup { get; set; } // ZPrOpravneni

        /// <summary>
        /// Vydala krajská pobočka (Ostatní osobní údaje)
        /// </summary>
        public string VydalaKrajskaPobocka { get; set; } // ZPrOpravneni

        /// <summary>
        /// Identifikátor pracovního oprávnění (Ostatní osobní údaje)
        /// </summary>
        public string IdentifikatorPracOpravneni { get; set; } // ZPrOpravneni

        /// <summary>
        /// Trvání opravnění od
        /// </summary>
        public DateTime? TrvaniOpravneniOd { get; set; } // ZPrOpravneni

        /// <summary>
        /// Trvání oprávnění do
        /// </summary>
        public DateTime? TrvaniOpravneniDo { get; set; } // ZPrOpravneni

        /// <summary>
        /// Zaměstnanec je příslušný pro účely přeložení k cizím státním předpisům (Ostatní osobní údaje)
        /// </summary>
        public bool PrislusnostKCizimStatPredpisum { get; set; } // PrislusenstvoOStatu

        /// <summary>
        /// Stát pro účely přeložení k cizím státním předpisům (kód) (Ostatní osobní údaje)
        /// </summary>
        public string StatPrislusnostiKCizimStatPredpisum { get; set; }

        /// <summary>
        /// Vzdělání požadované pro výkon profese (kód) (Ostatní osobní údaje)
        /// </summary>
        public string VzdelaniPozadovaneProVykonProfese { get; set; } // OstatniOsobniUdaje
    }
}
