using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using Klasik.Accounting.Report;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Reporting.Core;
using Klasik.Dokumenty.Core;
using Alvilia.Komunikace.Core;
using Klasik.Reporting.Core;
using Klasik.Unrefactored;

namespace Alvilia.Aplikace;

public partial class FormExportUcetniKancelariOmega : FormKlasik
{
}
