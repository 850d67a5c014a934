/*
 * Task named "KnihaDataInfo" that opens a FormKniha list of DataInfo records, created without
 * passing this task.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaDataInfo : Uloha
{
    public KnihaDataInfo()
    {
        Name = "KnihaDataInfo";
        Caption = "Informace o datech";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKniha<DataInfo>();
    }
}
