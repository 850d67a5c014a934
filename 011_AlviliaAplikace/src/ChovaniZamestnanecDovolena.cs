/*
 * Prefills a new leave record from named parameters. The interaction overload reads the form's
 * Parameters, and the data overload reads the parameters passed to it. Both act only in Zalozeni
 * state and share NastavZParametru, which sets the employee, start date and end date and reports
 * whether anything changed.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecDovolena))]
    public class ChovaniZamestnanecDovolena : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Callers put these parameter names into NamedParameters to prefill a leave record that is
        /// being created.
        /// </summary>
        public const string ParametrZamestnanecOid = "zamestnanecDovolenaZamestnanecOid";
        public const string ParametrDatumOd = "zamestnanecDovolenaDatumOd";
        public const string ParametrDatumDo = "zamestnanecDovolenaDatumDo";

        public override void PoNacteniDat(AXInteraction vInterakci)
        {
            base.PoNacteniDat(vInterakci);
            // Acts only when the interacting object is an editable form in the Zalozeni state, so
            // existing records opened for editing are left untouched.
            if (vInterakci?.InteractingObject is FormEditovatelneData form && form.StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (form.FocusedDataObject is ZamestnanecDovolena dovolena)
                {
                    NastavZParametru(dovolena, form.Parameters);
                }
            }
        }

        public override bool PoNacteniDat(DatovyObjekt data, NamedParameters parameters, TypPraceSDatyEnum typEditace)
        {
            if (typEditace == TypPraceSDatyEnum.Zalozeni && data is ZamestnanecDovolena dovolena)
            {
                return NastavZParametru(dovolena, parameters);
            }

            // Other edit states and other data types fall through to the base handling.
            return base.PoNacteniDat(data, parameters, typEditace);
        }

        private static bool NastavZParametru(ZamestnanecDovolena dovolena, NamedParameters? parameters)
        {
            // A missing record or missing parameters count as "nothing changed".
            if (dovolena == null || parameters == null)
            {
                return false;
            }

            bool upraveno = false;

            // Only a positive employee key is looked up. A key that finds no Zamestnanec in the
            // record's Session leaves the employee unchanged.
            if (parameters.TryGetParameter<int>(ParametrZamestnanecOid) is int oid && oid > 0)
            {
                var zamestnanec = dovolena.Session.GetObjectByKey<Zamestnanec>(oid);
                if (zamestnanec != null)
                {
                    dovolena.Zamestnanec = zamestnanec;
                    upraveno = true;
                }
            }

            // DateTime.MinValue counts as "not supplied". The time part is dropped, so 5 March
            // 14:30 is stored as 5 March 00:00.
            if (parameters.TryGetParameter<DateTime>(ParametrDatumOd) is DateTime datumOd && datumOd != DateTime.MinValue)
            {
                dovolena.DatumOd = datumOd.Date;
                upraveno = true;
            }

            // The end date is handled after the start date on purpose, because it is clamped
            // against the DatumOd value that was possibly just set.
            if (parameters.TryGetParameter<DateTime>(ParametrDatumDo) is DateTime datumDo && datumDo != DateTime.MinValue)
            {
                var datum = datumDo.Date;
                // An end date before the start is raised to the start. For example, DatumOd 10
                // March and a parameter of 5 March give DatumDo 10 March.
                dovolena.DatumDo = datum < dovolena.DatumOd.Date ? dovolena.DatumOd.Date : datum;
                upraveno = true;
            }

            return upraveno;
        }
    }
}
