using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.JednotnyInterface;
using Alvilia.Aplikace.Reporting;
using Alvilia.Aplikace.Zakazky.Sestavy;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
    {
    }
}
