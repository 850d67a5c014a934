/*
 * Handles vacation records (SubjektDovolena): restricts the Subjekt lookup and prefills new
 * records from named parameters. The Subjekt lookup only offers subjects with PorizujeDochazku
 * set, added with AND to any criteria already present. Both PoNacteniDat overloads act only on
 * records being created (Zalozeni) and both delegate to NastavZParametru. That method reads the
 * subject key and the two dates from the keys in the constants below, falling back to equivalent
 * employee-prefixed keys. It then fills the state and request date defaults.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SubjektDovolena))]
    public class ChovaniSubjektDovolena : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Parameter keys that NastavZParametru reads first, before its employee-prefixed
        /// fallbacks.
        /// </summary>
        public const string ParametrSubjektOid = "subjektDovolenaSubjektOid";
        public const string ParametrDatumOd = "subjektDovolenaDatumOd";
        public const string ParametrDatumDo = "subjektDovolenaDatumDo";

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Subjekt")
            {
                var filtrVyhrazeneDochazky = new BinaryOperator("PorizujeDochazku", true);
                // ANDing keeps any filter set earlier instead of replacing it.
                info.Criteria = info.Criteria == null ? filtrVyhrazeneDochazky : (info.Criteria & filtrVyhrazeneDochazky);
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override void PoNacteniDat(AXInteraction vInterakci)
        {
            // The base runs first; the prefill then applies only to a new record focused in a
            // FormEditovatelneData, and its return value is discarded.
            base.PoNacteniDat(vInterakci);
            if (vInterakci?.InteractingObject is Forms.FormEditovatelneData fed &&
                fed.StavEditace == TypPraceSDatyEnum.Zalozeni &&
                fed.FocusedDataObject is SubjektDovolena dovolena)
            {
                NastavZParametru(dovolena, fed.Parameters);
            }
        }

        public override bool PoNacteniDat(DatovyObjekt data, NamedParameters parameters, TypPraceSDatyEnum typEditace)
        {
            if (typEditace == TypPraceSDatyEnum.Zalozeni &&
                data is SubjektDovolena dovolena)
            {
                // For new records the base overload is not called; the result tells whether a
                // subject or a date was set.
                return NastavZParametru(dovolena, parameters);
            }
            return base.PoNacteniDat(data, parameters, typEditace);
        }

        private static bool NastavZParametru(SubjektDovolena dovolena, NamedParameters parameters)
        {
            if (dovolena == null || parameters == null)
                return false;

            bool zmeneno = false;

            var subjektOid = parameters.TryGetParameter<int>(ChovaniSubjektDovolena.ParametrSubjektOid);
            // A key of zero or less counts as not given, which triggers the employee fallback.
            if (subjektOid <= 0)
            {
                var zamestnanecOid = parameters.TryGetParameter<int>("zamestnanecDovolenaZamestnanecOid");
                if (zamestnanecOid > 0)
                {
                    // The employee key is turned into the Oid of its Osoba; a missing employee or
                    // person gives 0 and leaves Subjekt untouched.
                    subjektOid = dovolena.Session.GetObjectByKey<Zamestnanec>(zamestnanecOid)?.Osoba?.Oid ?? 0;
                }
            }

            if (subjektOid > 0)
            {
                var subjekt = dovolena.Session.GetObjectByKey<Subjekt>(subjektOid);
                if (subjekt != null)
                {
                    dovolena.Subjekt = subjekt;
                    zmeneno = true;
                }
            }

            var datumOd = parameters.TryGetParameter<System.DateTime>(ChovaniSubjektDovolena.ParametrDatumOd);
            // DateTime.MinValue counts as not given, so the employee-prefixed key is tried next.
            if (datumOd == System.DateTime.MinValue)
                datumOd = parameters.TryGetParameter<System.DateTime>("zamestnanecDovolenaDatumOd");
            if (datumOd != System.DateTime.MinValue)
            {
                // Only the date part is stored, so a passed time of day is dropped.
                dovolena.DatumOd = datumOd.Date;
                zmeneno = true;
            }

            var datumDo = parameters.TryGetParameter<System.DateTime>(ChovaniSubjektDovolena.ParametrDatumDo);
            if (datumDo == System.DateTime.MinValue)
                datumDo = parameters.TryGetParameter<System.DateTime>("zamestnanecDovolenaDatumDo");
            if (datumDo != System.DateTime.MinValue)
            {
                var datumDoNormalized = datumDo.Date;
                // DatumDo is clamped to be no earlier than DatumOd, whether DatumOd came from the
                // parameters or was already on the record; for example, DatumDo on the 3rd with
                // DatumOd on the 5th stores the 5th.
                dovolena.DatumDo = datumDoNormalized < dovolena.DatumOd.Date ? dovolena.DatumOd.Date : datumDoNormalized;
                zmeneno = true;
            }

            // The defaults below do not set zmeneno, so they alone never make the method return
            // true.
            if (!dovolena.Stav.HasValue)
            {
                dovolena.Stav = StavDovoleneEnum.Plan;
            }

            if (dovolena.DatumZadosti == System.DateTime.MinValue)
            {
                dovolena.DatumZadosti = System.DateTime.Today;
            }

            return zmeneno;
        }
    }
}
