/*
 * Two lookups: stock availability by product oid, and any Axb2bBase-derived object by oid.
 */
namespace Torravio.Model
{
    public interface IAxb2bGetInStockAvaivability
    {
        Axb2bStockAvaivability GetInStockAvaivability(int productOid);
    }

    public interface IAxb2bStore
    {
        T GetObjectByKey<T>(int oid) where T : Axb2bBase;
    }
}
