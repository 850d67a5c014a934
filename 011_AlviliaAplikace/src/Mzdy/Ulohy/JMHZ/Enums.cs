namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    /// <summary>
    /// Kód akce vyžadované ze strany správy základních registrů
    /// 1, (nastup) V případě que skutečně nastal vztah odesílatele s novým subjektem (někdy je rovněž označován jak vstup do evidence). 
    /// Týká se pracovních poměrů, ale i jiných vztahů ke skutečné osobě. V této situaci se používá akce NASTUP.
    /// 2, (skonceni) V případě, že skončil nějaký vztah odesílatele se subjektem (někdy je rovněž označován jak výstup z evidence).
    /// Týká se skončení pracovních poměrů, ale i jiných vztahů ke skutečné osobě. V této situaci se používá akce SKONCENI.
    /// 3, (zmena) V případě, že se u subjektu změnil nějaký údaj který je na základě zákona publikován v základních registrech.
    /// Týká se zejména stavu pracovního poměru u jednoho nebo více zaměstnavatelů (PSP,...).
    /// 4, (oprava) V případě, že byl do registru odeslán údaj nesprávně a je potřeba jej opravit na správný.
    /// Oprava se využívá v situaci, kdy je potřebné zachovat historii vztahu, ale zároveň opravit nesprávně zadaný údaj, který do registru patří (pokud je platný)
    /// </summary>
    public enum RegzecAkce
    {
        /// <summary>
        /// V případě que skutečně nastal vztah odesílatele s novým subjektem (někdy je rovněž označován jak vstup do evidence). Týká se
        /// pracovních poměrů, ale i jiných vztahů ke skutečné osobě. V této situaci se používá akce NASTUP.
        /// </summary>
        Nastup = 1,
        /// <summary>
        /// V případě, že skončil nějaký vztah odesílatele se subjektem (někdy je rovněž označován jak výstup z evidence).
        /// Týká se skončení pracovních poměrů, ale i jiných vztahů ke skutečné osobě. V této situaci se používá akce SKONCENI.
        /// </summary>
        Skonceni = 2,
        /// <summary>
        /// Varchar(1)	3(1)	 	V případě, že se u subjektu změnil nějaký údaj který je na základě zákona publikován v základních registrech.
        /// Týká se zejména stavu pracovního poměru u jednoho nebo více zaměstnavatelů (PSP,...).
        /// </summary>
        Zmena = 3,
        /// <summary>
        /// Kód akce ZMĚNA OPRAVNÁ pro údaj označený jako „DOC_SPR_BSM“ je 4
        /// Kód akce ZMĚNA OPRAVNÁ pro údaj označený jako „OK_PSP“ je „4“
        /// V případě que byl do registru odeslán údaj nesprávně a je potřeba jej opravit na správný.
        /// Oprava se využívá v situaci, kdy je potřebné zachovat historii vztahu, ale zároveň opravit nesprávně zadaný údaj, který do registru patří (pokud je platný)
        /// </summary>
        Oprava = 4,
        /// <summary>
        /// Kód akce řízení pomocí verzování záznamu pro zaměstnance s PPV v zahraničním VS, u který přejde na VS v
        /// ČR, se mu doplní o kód ČR a odešle se do registrů akcí „PREVOD K JINEMU VS". 
        /// </summary>
        PrevodKJinemuVS = 5,
        /// <summary>
        /// Je-li zaměstnanci vydáno rozhodnutí ve smyslu § 7b a platí, že příjem zaměstnance zahraniční osoby se má zdanit podle zákona o
        /// daních z příjmů v České republice (tuzemská daň) odešle se do registrů akcí „VZNIK PRISLUSNOSTI KCESKYM
        /// PREDPISUM"
        /// </summary>
        VznikPrislusnostiKCeskymPredpisum = 6,
        /// <summary>
        /// Skonči-li zaměstnanci vztah dle § 7a nebo bylo-li vydáno rozhodnutí ve smyslu § 7b, že příjem zaměstnance zahraniční osoby se má
        /// zdanit podle zákona o daních z příjmů jako příjem ze zahraničí (daň zahraniční) odešle se do registrů akcí „SKCONĚNÍ
        /// PRĪSLUSNOSTI KCESKYM PREDPISUM“
        /// </summary>
        SkonceniPrislusnostiKCeskymPredpisum = 7,
        /// <summary>
        /// Zaměstnavatelem identifikovaná chyba v XML generovaném programem. Tato situace nastává až po odeslání zprávy a zjištění chyby
        /// Oprava odeslaných dat se provede pomocí akce 8 – pak se předvyplní celá osoba (tak jak byla zaslaná v minulé zprávě) a stačí
        /// opravit to, co je potřeba.
        /// </summary>
        Storno = 8
    }

    /// <summary>
    /// Typ reportu, do kterého budou zapisovány data
    /// </summary>
    public enum IdsdReportTypeEnum
    {
        /// <summary>
        /// XML_HTML (3) is the sum of XML (1) and HTML (2), so it asks for both outputs.
        /// </summary>
        Nezadáno = 0,
        XML = 1,
        HTML = 2, //html a pdf
        XML_HTML = 3
    }

    /// <summary>
    /// Scénář formuláře osoby v JMHZ; každý má svůj druh formuláře (formBezPriznaku.xsd,
    /// formCinnostKS.xsd, formPestoun.xsd, ...). Bez příznaku je výchozí.
    /// </summary>
    public enum ScenarFormulareOsobyEnum
    {
        BezPriznaku,
        CinnostKS,
        Pestoun,
        OzpTpp,
        JinyPrijem,
        MezinarodniPronajemSily,
        OdlozenyPrijem,
        Vezen
    }
}
