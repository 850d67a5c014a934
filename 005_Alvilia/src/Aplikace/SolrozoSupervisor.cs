namespace Alvilia.Aplikace
{
    /// <summary>
    /// Supervisor aplikace instalace Solrozo (dotykový terminál): aplikace Alvilia, u které platí
    /// <see cref="SupervisorKlasikCore.JeSolrozo"/>.
    /// </summary>
    public class SolrozoSupervisor : SupervisorKlasikCore
    {
    }
}
