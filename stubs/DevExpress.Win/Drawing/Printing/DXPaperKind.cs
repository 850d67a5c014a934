// Stand-in for DevExpress.Drawing.Printing.DXPaperKind (DevExpress isn't served): report paper sizes.
namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind { Custom = 0, Letter = 1, Legal = 5, A3 = 8, A4 = 9, A5 = 11, B4 = 12, B5 = 13, A6 = 70 }
}
