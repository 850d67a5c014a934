/*
 * Employment relationship types with explicit codes grouped into numbered blocks, so a stored
 * integer maps to one kind of relationship and its order with the same employer. Zero means not
 * entered.
 */
namespace Alvilia.Aplikace;

public enum TypPracovnihoPomeru : int
{
    Nezadano = 0,
    /// <summary>
    /// Codes 1 to 9 are the first to ninth employment relationship.
    /// </summary>
    První_pracovní_poměr = 1,
    Druhý_pracovní_poměr_u_téhož_zaměstnavatele = 2,
    Třetí_pracovní_poměr_u_téhož_zaměstnavatele = 3,
    Čtvrtý_pracovní_poměr_u_téhož_zaměstnavatele = 4,
    Pátá_pracovní_poměr_u_téhož_zaměstnavatele = 5,
    Šestý_pracovní_poměr_u_téhož_zaměstnavatele = 6,
    Sedmý_pracovní_poměr_u_téhož_zaměstnavatele = 7,
    Osmý_pracovní_poměr_u_téhož_zaměstnavatele = 8,
    Devátý_pracovní_poměru_téhož_zaměstnavatele = 9,
    /// <summary>
    /// Codes 10 to 19 are the first to tenth agreement on work activity with the same employer.
    /// </summary>
    Dohoda_o_pracovní_činnosti = 10,
    Druhá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 11,
    Třetí_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 12,
    Čtvrtá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 13,
    Pátá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 14,
    Šestá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 15,
    Sedmá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 16,
    Osmá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 17,
    Devátá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 18,
    Desátá_dohoda_o_pracovní_činnosti_u_téhož_zaměstnavatele = 19,
    /// <summary>
    /// Codes 20 to 27 are other categories of person, each with a single code.
    /// </summary>
    Domácký_pracovník = 20,
    Pěstouni_osoby_pečující_o_osoby_v_evidenci_ve_zvláštních_případech = 21,
    Smluvní_zaměstnanec = 22,
    Člen_družstva = 23,
    Prokuristé = 24,
    Členové_kolektivních_orgánů_právnických_osob = 25,
    Likvidátoři = 26,
    Společník_jednatel_komanditista_ředitel_OPS = 27,
    /// <summary>
    /// Codes 28 to 36 are the first to ninth agreement to perform work with the same employer.
    /// </summary>
    První_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 28,
    Druhá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 29,
    Třetí_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 30,
    Čtvrtá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 31,
    Pátá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 32,
    Šestá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 33,
    Sedmá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 34,
    Osmá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 35,
    Devátá_dohoda_o_provedení_práce_u_téhož_zaměstnavatele = 36
}
