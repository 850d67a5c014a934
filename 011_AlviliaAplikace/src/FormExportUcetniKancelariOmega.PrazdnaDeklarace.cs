using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace;

public partial class FormExportUcetniKancelariOmega : FormKlasik
{
}
