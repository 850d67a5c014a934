using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
    {
    }
}
