/*
 * Holds monthly totals as public mutable fields: Fond as a float and five TimeSpan amounts,
 * Evidovano, Vykazano, VykazanaAbsence, VykazanaPrace and PlacenaAbsence, each starting at zero so
 * a new instance holds no totals yet.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using System;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Properties;
using DevExpress.XtraEditors.Controls;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace Alvilia.Aplikace.Společné
{
    public class NapocetSmenZaMesic {
        public float Fond = 0;
        public TimeSpan Evidovano = TimeSpan.Zero;
        public TimeSpan Vykazano = TimeSpan.Zero;
        public TimeSpan VykazanaAbsence = TimeSpan.Zero;
        public TimeSpan VykazanaPrace = TimeSpan.Zero;
        public TimeSpan PlacenaAbsence = TimeSpan.Zero;
    }
}
