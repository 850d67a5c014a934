using Torravio.Framework;

namespace Alvilia.Aplikace
{

    /// <summary>
    /// Partial update shape for an employee, keyed by OsobniCislo; value-type members are nullable
    /// so null means leave unchanged, and erasing a value is requested separately through
    /// ClearFields.
    /// </summary>
    public class MujZamestnanecUpdate
    {
        /// <summary>
        /// Osobní číslo zaměstnance
        /// </summary>
        public string OsobniCislo { get; set; } //OstatniOsobniUdaje

        /// <summary>
        /// Číslo pojištěnce (CIC)
        /// </summary>
        public string OIC { get; set; } // DavkyNPojisteni

        /// <summary>
        /// Číslo pro účely vzdělání
        /// </summary>
        public string IDPPV { get; set; } // OstatniUdaje

        /// <summary>
        /// Předchozí příjmení zaměstnance
        /// </summary>
        public string PredchoziPrijmeni { get; set; }   // OstatniOsobniUdaje

        /// <summary>
        /// Stát narození (kód)
        /// </summary>
        public string StatNarozeni { get; set; }    // OsobniUdaje

        /// <summary>
        /// Předčasný důchodce
        /// </summary>
        public bool? PredcasnyDuchod { get; set; }   // DuchodovyStatus

        /// <summary>
        /// Držitel ZTP
        /// </summary>
        public bool? DrzitelKartyZTP { get; set; } // ZTP

        /// <summary>
        /// Zdravotní omezení
        /// Jedná se sice o Ostatní brčálo, mám ale vlastní brčálo zdravotní omezení
        /// </summary>
        public bool? ZdravotniOmezeni { get; set; } // ZTP

        /// <summary>
        /// Zdravotní omezení - datum od (Ostatní osobní údaje)
        /// </summary>
        public DateTime? ZdravOmezeniOd { get; set; } // ZTP

        /// <summary>
        /// Zdravotní omezení - datum do (Ostatní osobní údaje)
        /// </summary>
        public DateTime? ZdravOmezeniDo { get; set; } // ZTP

        /// <summary>
        /// Číslo zaměstnání nebo číslo obdobné, které přísluší zaměstnanci u svého zaměstnavatele pro účely zdravotního pojištění
        /// </summary>
        public string CZICSE { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Kód zaměstnání, klasifikace zaměstnání (ISCO-08  nebo Agendová klasifikace)
        /// </summary>
        public string CZISCO { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Zaměstnanec je vedoucí (osoba s postavením vedoucího, jednatel)
        /// </summary>
        public bool? JeVedouci { get; set; } // Ostatni

        /// <summary>
        /// Název pracovní pozice
        /// </summary>
        public string NazevPozice { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Předchozí orgán nemocenského pojištění (kód)
        /// </summary>
        public string PredchoziOrganNemPoj { get; set; }   // OstatniUdaje

        /// <summary>
        /// Současný orgán nemocenského pojištění (kód)
        /// </summary>
        public string SoucasnyOrganNemPoj { get; set; }    // OstatniUdaje

        /// <summary>
        /// Zaměstnání ukončeno smrtí zaměstnance
        /// </summary>
        public bool? ZamestnaniUkoncenoSmrti { get; set; }

        /// <summary>
        /// Zaměstnanec nenastoupil do práce
        /// </summary>
        public bool? ZamestnanecNenastoupil { get; set; }

        /// <summary>
        /// Zaměstnanec na nepřetržitém provozu
        /// </summary>
        public bool? NepretrzityProvoz { get; set; }

        /// <summary>
        /// Datum vzniku pracovního poměru (Ostatní osobní údaje)
        /// </summary>
        public DateTime? VznikZamestnani { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Kde práce probíhá převážně
        /// </summary>
        public int? PraceProbihaPrevazne { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Pracovní režim
        /// </summary>
        public int? PracovniRezim { get; set; }

        /// <summary>
        /// Kategorie rizika zaměstnance
        /// </summary>
        public int? KategorizaceRizika { get; set; } // OstatniUdaje

        /// <summary>
        /// Předpokládané místo výkonu práce
        /// </summary>
        public string PredpokladaneMistoVykonuPrace { get; set; }

        /// <summary>
        /// Misto výkonu práce ve smlouvě
        /// </summary>
        public string MistoVykonuPraceVeSmlouve { get; set; }

        /// <summary>
        /// Obec
        /// </summary>
        public string Obec { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Stát rezidence
        /// </summary>
        public string StatRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// PSČ rezidence
        /// </summary>
        public string PSCRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Obec rezidence
        /// </summary>
        public string ObecRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Ulice rezidence
        /// </summary>
        public string UliceRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo popisné rezidence
        /// </summary>
        public string CpRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo orientační rezidence
        /// </summary>
        public string CoRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Typ daňové identifikace ve státě rezidence
        /// </summary>
        public int? TypDanoveRezidence { get; set; }          // OstatniUdaje

        /// <summary>
        /// Typ daňové identifikace ve státě rezidence
        /// Opět jiný Typ daňové identifikace
        /// </summary>
        public int? TypDanoveIdentifikace { get; set; }          // OstatniUdaje

        /// <summary>
        /// Daňový identifikátor ve státě rezidence
        /// </summary>
        public string DanovyIdentRezidence { get; set; } // OstatniUdaje

        /// <summary>
        /// Zaměstnanec je příslušný pro účely přeložení k cizím státním předpisům
        /// </summary>
        public bool? PrislusnostKCizimPredpisum { get; set; } // PrislusenstvoOStatu

        /// <summary>
        /// Stát pro účely přeložení k cizím státním předpisům (kód)
        /// </summary>
        public string StatPrislusnosti { get; set; } // PrislusenstvoOStatu

        /// <summary>
        /// Stát, který doklad vydal (kód)
        /// </summary>
        public string StatDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Orgán, který doklad vydal
        /// </summary>
        public string OrganDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Typ dokladu totožnosti
        /// </summary>
        public int? TypDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Číslo dokladu totožnosti
        /// </summary>
        public string CisloDokladu { get; set; } // OstatniUdaje

        /// <summary>
        /// Volný přístup na trh práce
        /// </summary>
        public bool? VolnyPristupNaTrhPrace { get; set; }

        /// <summary>
        /// Volný přístup na trh práce - důvod
        /// </summary>
        public int? DuvodProVolnyPristup { get; set; } // ZPrOpravneni

        /// <summary>
        /// Druh pracovního oprávnění
        /// </summary>
        public int? DruhPracovnihoOpravneni { get; set; } // ZPrOpravneni

        /// <summary>
        /// Trvání opravnění od
        /// </summary>
        public DateTime? TrvaniOpravneniOd { get; set; } // ZPrOpravneni

        /// <summary>
        /// Trvání oprávnění do
        /// </summary>
        public DateTime? TrvaniOpravneniDo { get; set; } // ZPrOpravneni

        /// <summary>
        /// Vydala krajská pobočka
        /// </summary>
        public string VydalaKrajskaPobocka { get; set; } // ZPrOpravneni

        /// <summary>
        /// Identifikátor pracovního oprávnění
        /// </summary>
        public string IdentifikatorPracOpravneni { get; set; } // ZPrOpravneni

        /// <summary>
        /// Vzdělání požadované pro výkon profese (kód)
        /// </summary>
        public string VzdelaniPozadovaneProVykonProdese { get; set; } // OstatniOsobniUdaje

        /// <summary>
        /// Číslo pojištění u jiného nositele pojištění
        /// </summary>
        public string CizNositelCisloPojisteni { get; set; }  // OstatniUdaje

        /// <summary>
        /// Nazev nositele pojištěni
        /// </summary>
        public string CizNositelNazev { get; set; }      // OstatniUdaje
        /// <summary>
        /// Further details of the other insurance carrier, address split into state, postal code,
        /// town, street and the two house numbers.
        /// </summary>
        public string CizNositelInfo { get; set; }      // OstatniUdaje
        public string CizNositelStat { get; set; }      // OstatniUdaje
        public string CizNositelPSC { get; set; }       // OstatniUdaje
        public string CizNositelObec { get; set; }      // OstatniUdaje
        public string CizNositelUlice { get; set; }     // OstatniUdaje
        public string CizNositelCp { get; set; }        // OstatniUdaje
        public string CizNositelCo { get; set; }        // OstatniUdaje

        /// <summary>
        /// Označení polí, které se mají při zpracování vymazat.
        /// </summary>
        public HashSet<string> ClearFields { get; } = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// Field names are matched ordinally and case-sensitively, so they must be spelt exactly as
        /// the property names they refer to; adding a name twice has no further effect.
        /// </summary>
        public void MarkClear(string fieldName) => ClearFields.Add(fieldName);
        /// <summary>
        /// Removing a name that was never marked does nothing.
        /// </summary>
        public void UnmarkClear(string fieldName) => ClearFields.Remove(fieldName);
        public bool ShouldClear(string fieldName) => ClearFields.Contains(fieldName);
    }
}
