/*
 * Adds a Code and a Name to the Oid-carrying base for lookup-style entities.
 */
namespace Torravio.Model
{
    public class Axb2bCodeName : Axb2bBase
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
