/*
 * Employment termination reasons, implicitly numbered from Nezadano = 0 upward in declaration
 * order.
 */
namespace Alvilia.Aplikace;
public enum DuvodUkonceniZamestnani
{
    Nezadano = 0,
    Ukončení_PP_cizince_či_osoby_bez_státní_příslušnosti,
    Dohodou_se_zaměstnavatelem,
    Výpověď_ze_strany_zaměstnance,
    Organizační_důvody,
    Zdravotní_důvody,
    Zaměstnanec_nesplňuje_předpoklady,
    Porušení_povinností_zaměstnance_zvláště_hrubým_způsobem,
    Soustavné_méně_závažné_porušení_povinností_zaměstnance,
    Porušení_režimu_dočasné_práce_neschopného_zvlášť_hrubým_způsobem,
    Okamžité_zrušení_pracovního_poměru_z_důvodu_pravomocného_odsouzení,
    Porušení_podstatné_povinnosti_zaměstnavatelem,
    /// <summary>
    /// Counting from Nezadano = 0, Doba_určitá is 12 and Ostatní 15, so inserting a member shifts
    /// stored values.
    /// </summary>
    Doba_určitá,
    Ve_zkušební_době_zaměstnavatelem,
    Ve_zkušební_době_zaměstnancem,
    Ostatní
}
