/*
 * How loan days are counted: started 24-hour blocks are 0 and started days are 1.
 */
namespace Torravio.Framework
{
    public enum VypocetDnuZapujckyEnum
    {
        Zapocatych_24hodin=0,
        Zapocaty_den=1
    }
}
