/*
 * Declares two purchase-analysis actions that reuse the company-Ico filter base, one opening the
 * query task and one the local task.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzyNakupuSubjektuAkce : AnalyzyProdejuSubjektuAkceBase<AnalyzaNakupuTask>
    {

    }
    public class AnalyzyNakupuSubjektuGrafickyAkce : AnalyzyProdejuSubjektuAkceBase<AnalyzaNakupuTaskLokalni>
    {

    }
}
