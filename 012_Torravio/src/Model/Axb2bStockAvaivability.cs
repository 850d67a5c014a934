/*
 * Stock figures for one product in one warehouse: quantity in stock, reservations, and days until
 * it is available.
 */
namespace Torravio.Model
{
    public class Axb2bStockAvaivability : Axb2bCodeName
    {
        public int ProductOid { get; set; }
        public int WarehouseOid { get; set; }
        public string WarehouseName { get; set; }
        public double InStock { get; set; }
        public double Reservations { get; set; }
        public int AvaivableInDays { get; set; }
    }
}
