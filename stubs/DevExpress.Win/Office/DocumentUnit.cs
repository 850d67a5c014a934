// Stand-in for DevExpress.Office.DocumentUnit (DevExpress isn't served): the unit of document measures.
namespace DevExpress.Office
{
    public enum DocumentUnit { Document, Inch, Millimeter, Centimeter, Point }
}
