namespace Alvilia.Aplikace;

/// <summary>
/// Numbering starts at 1, so a default of zero is not a named member of this enum.
/// </summary>
public enum DruhZamestnaniZamestnance : int
{
    Pracovně_právní_vztah = 1, //- příloha č. 1
    Služební_poměr_ze_zákona = 2 //— příloha č. 4
}
