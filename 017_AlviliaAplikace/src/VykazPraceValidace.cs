/*
 * Keeps a work report's lines (PohybyPrace) in step with its header. When the header's employee,
 * subcontractor, job or subject changes, OnChanged pushes the new value down to the lines; a
 * subject change first resolves the matching employee or subcontractor record. VymazPohyPrace
 * works in its own data space: it detaches one line from a machine, employee or subcontractor and
 * deletes the line once nothing is left on it. DoplnSubjektDoRadkuVykazuPrace is a batch pass that
 * copies each report's subject to lines that lack one and then saves everything in one call.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Torravio.Model;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VykazPrace))]
    public class VykazPraceValidace : DokladValidace<VykazPrace>
    {
        public VykazPraceValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Vymaže vazby pohybu práce vedoucí na zaměstnance, subdodavatele a stroj
        /// Pokud je pohyb práce sám (bez dalších vazeb), pak je smazán
        /// </summary>
        public static void VymazPohyPrace(int vpoid, int strojoid = 0, int zamoid = 0, int suboid = 0)
        {
            // Runs in its own data space, so the change is saved apart from any space the caller
            // has open. Every failure, including a failed lock or save, ends in the catch and is
            // shown to the user rather than thrown.
            using (var ds = new DatovyProstor<VykazPrace>())
            {
                try
                {
                    var vp = ds.Session.GetObjectByKey<VykazPrace>(vpoid);
                    // The report must be locked for editing before any line is touched; if the
                    // lock fails, nothing is modified.
                    if (!vp.ZablokujKOprave())     
                        throw new Exception("Nepodařilo se zablokovat vykaz prace pro zmenu tzpu prace");

                    // Picks the first line linked to the given machine, subcontractor or employee.
                    // If no line matches, nothing is changed or saved.
                    var ppr = vp.PohybyPrace.FirstOrDefault(x => (x.Stroj != null && x.Stroj.Oid == strojoid) || (x.Subdodavatel != null && x.Subdodavatel.Oid == suboid) ||
                        (x.Zamestnanec != null && x.Zamestnanec.Oid == zamoid));
                    if (ppr != null)
                    {
                        // Only links whose id was passed as positive are cleared. For example,
                        // zamoid 7 with the other ids left at 0 clears just the employee and keeps
                        // a machine on the same line.
                        if (strojoid > 0) ppr.Stroj = null;
                        if (zamoid > 0) ppr.Zamestnanec = null;
                        if (suboid > 0) ppr.Subdodavatel = null;

                        // A line left with no machine, employee or subcontractor is deleted rather
                        // than kept empty.
                        if (ppr.Stroj == null && ppr.Zamestnanec == null && ppr.Subdodavatel == null)
                        {
                            ppr.Delete();
                        }
                        // One save covers both the cleared links and any deletion; on failure the
                        // data space's exception is rethrown into the catch below.
                        if (!ds.Save(true))
                            throw ds.Exception;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(new Exception("Nepodařilo se zařadit do nezatřízeno.", ex));
                }
            }
        }

        /// <summary>
        /// For a Zakazka change the base handler is skipped; every other change goes through it
        /// first.
        /// </summary>
        public override void OnChanged(VykazPrace data, IAXObjectChangedEventArgs e)
                {
            if (e.PropertyName != nameof(data.Zakazka))
                base.OnChanged(data, e);
            switch (e.Reason)
            {
                case IAXObjectChangedReasonEnum.Load:
                    // On load, the PohybPrace validation logic is registered in the report's data
                    // space so the lines are validated too. This is skipped when the report has no
                    // data space.
                    if (data.DatovyProstor != null)
                        data.DatovyProstor.PridejValidacniLogiku(typeof(PohybPrace));
                    break;
                case IAXObjectChangedReasonEnum.PropertyChanged when e.PropertyName == nameof(data.Zamestnanec) && !data.IsDeleted && data.Zamestnanec != null:
                    // Lines with no employee, or still holding the previous header employee,
                    // switch to the new one and lose any subcontractor; lines assigned to another
                    // employee keep it. Example: the header changes from A to B and the lines hold
                    // A, C and none, so A and none become B and C stays.
                    foreach (var item in data.PohybyPrace)
                    {
                        if (item.Zamestnanec != null)
                        {
                            var old = e.OldValue as Zamestnanec;
                            if (old == null || item.Zamestnanec != old)
                                continue;
                        }
                        item.Subdodavatel = null;
                        item.Zamestnanec = data.Zamestnanec;

                    }
                    break;
                case IAXObjectChangedReasonEnum.PropertyChanged when e.PropertyName == nameof(data.Subdodavatel) && !data.IsDeleted && data.Subdodavatel != null:
                    // Mirrors the employee case: lines with no subcontractor, or with the previous
                    // one, get the new subcontractor and lose their employee.
                    foreach (var item in data.PohybyPrace)
                    {
                        if (item.Subdodavatel != null)
                        {
                            var old = e.OldValue as Subdodavatel;
                            if (old == null || item.Subdodavatel != old)
                                continue;
                        }
                        item.Zamestnanec = null;
                        item.Subdodavatel = data.Subdodavatel;
                    }
                    break;
                case IAXObjectChangedReasonEnum.PropertyChanged when e.PropertyName == nameof(data.Zakazka) && !data.IsDeleted && data.Zakazka != null:
                    // Every line takes the new job, whatever it had before.
                    foreach (var item in data.PohybyPrace)
                    {
                            item.Zakazka = data.Zakazka;
                    }
                    break;
            }
            // A subject change resolves the subject to an employee (matched by person) or a
            // subcontractor (matched by subject) and clears the other link. FirstOrDefault leaves
            // the link null when no record matches. The subject is then copied to all lines.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(data.Subjekt) && !data.IsDeleted && data.Subjekt != null)
            {
                if (data.Subjekt.JeZamestnanec)
                {
                    data.Zamestnanec = data.Session.Query<Zamestnanec>().FirstOrDefault(x => x.Osoba.Oid == data.Subjekt.Oid);
                    data.Subdodavatel = null;
                }
                else if (data.Subjekt.JeSubdodavatel)
                {
                    data.Subdodavatel = data.Session.Query<Subdodavatel>().FirstOrDefault(x => x.Subjekt.Oid == data.Subjekt.Oid);
                    data.Zamestnanec = null;
                }
                foreach (var item in data.PohybyPrace)
                {
                    item.Subjekt = data.Subjekt;
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Extends the base list of validated properties with the report's header fields.
                Collection<string> properties = base.PropertiesToValidate;
                properties.Add(nameof(VykazPrace.Subjekt));
                properties.Add(nameof(VykazPrace.Zamestnanec));
                properties.Add(nameof(VykazPrace.Subdodavatel));
                properties.Add(nameof(VykazPrace.Zakazka));
                properties.Add(nameof(VykazPrace.Hodin));
                properties.Add(nameof(VykazPrace.Prace));
                return properties;
            }
        }

        public override void NastavHodnotyPodleSablony(VykazPrace data)
        {
            base.NastavHodnotyPodleSablony(data);
            // Only a SablonaVykazPrace template carries the internal-invoice flag; any other
            // template leaves it unchanged.
            if (!(data.Sablona is SablonaVykazPrace))
                return;
            SablonaVykazPrace Sablona = (SablonaVykazPrace)data.Sablona;

            if (Sablona != null)
                data.JeVnitroFaktura = Sablona.JeVnitrofaktura;
        }
        
        /// <summary>
        /// Doplní subjkety do řádků vykazu práce
        /// </summary>
        [GodFunction]
        public static void DoplnSubjektDoRadkuVykazuPrace()
        {
            using (var dspace = new DatovyProstor<VykazPrace>())
            {
                // ToList loads the matching reports before their lines are changed. Only reports
                // that have a subject and at least one line without one are visited.
                foreach (var dp in dspace.Session.Query<VykazPrace>().Where(x => x.Subjekt != null && x.PohybyPrace.Any(r => r.Subjekt == null)).ToList())
                {
                    foreach (var ppr in dp.PohybyPrace)
                    {
                        if (ppr.Subjekt == null)
                            ppr.Subjekt = dp.Subjekt;
                    }
                }

                // A single save covers all reports; a failure is logged and then rethrown to the
                // caller.
                if (!dspace.Save(true))
                {
                    SupervisorCore.LogException(dspace.Exception);
                    throw dspace.Exception;
                }
            }
        }
    }
}
