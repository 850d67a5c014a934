namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxSerialization</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxSerialization : IAxDataObject
    {
        IAxCompilation Compilation { get; set; }
        IAxRole Role { get; set; }
        IAxUser User { get; set; }
        int? CompilationId { get; set; }
        int? RoleId { get; set; }
        int? UserId { get; set; }
        String Class { get; set; }
        String Data { get; set; }
        String Description { get; set; }
        String Name { get; set; }
        String Variant { get; set; }
    }
}
