/*
 * Warehouse entity that carries only the inherited Oid, Code and Name.
 */
namespace Torravio.Model
{
    public class Axb2bWarehouse : Axb2bCodeName
    {
    }
}
