/*
 * Enumerates image kinds for editing actions, record navigation, view types, contact fields,
 * printing and a few more, with consecutive explicit values from 0 to 26.
 */
namespace Torravio.Framework
{
    public enum ImageTypeEnum
    {
        Add = 0,
        Delete = 1,
        Save = 2,
        New = 3,
        Open = 4,
        Edit = 5,
        Cancel = 6,
        Refresh = 7,
        First = 8,
        Prev = 9,
        Next = 10,
        Last = 11,
        Calendar = 12,
        Grid = 13,
        Tree = 14,
        Category = 15,
        Email = 16,
        Address = 17,
        Phone = 18,
        Close = 19,
        Print = 20,
        PrintPreview = 21,
        PrintDesigner = 22,
        OpenAndEdit = 23,
        Detail = 24,
        Maintain = 25,
        CP = 26,
    }
}
