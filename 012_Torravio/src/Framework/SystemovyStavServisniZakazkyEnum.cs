/*
 * Eight service order states, numbered 0 to 7 in declaration order.
 */
namespace Torravio.Framework
{
    public enum SystemovyStavServisniZakazkyEnum
    {
        Přijato, Probíhá, Externí_opravna, Dokončeno, Předáno, Uzavřeno, Stornováno, Fakturovat_výrobci
    }
}
