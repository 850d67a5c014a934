namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxPerson</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxPerson : IAxSubject
    {
        DateTime DayOfBirth { get; set; }
        String FirstName { get; set; }
        String LastName { get; set; }
        String TitleAfter { get; set; }
        String TitleBefore { get; set; }
    }
}
