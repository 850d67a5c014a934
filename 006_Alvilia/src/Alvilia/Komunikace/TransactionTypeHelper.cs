/*
 * Converts TransactionType to and from its two-digit numeric code, for example 5 to "05"; parsing
 * casts whatever integer int.Parse returns.
 */
namespace Alvilia.Komunikace;

public class TransactionTypeHelper
{
    public static string GetTypeCodeAsString(TransactionType transactionType)
    {
        return ((int)transactionType).ToString("00");
    }
    
    public static TransactionType ParseTransactionType(string transactionType)
    {
        return (TransactionType)int.Parse(transactionType);
    }
    
}
