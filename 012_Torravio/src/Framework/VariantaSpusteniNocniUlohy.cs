/*
 * Night job schedule: never is 0, every night is 1 and Sunday is 2.
 */
namespace Torravio.Framework
{
    public enum VariantaSpusteniNocniUlohy
    {
        Nikdy, Každou_noc, V_neděli
    }
}
