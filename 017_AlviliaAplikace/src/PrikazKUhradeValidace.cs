/*
 * Adds the bank account to the validated properties and keeps a payment order's currency and line
 * numbers in step with its edits. OnChanged numbers unnumbered lines when a saved, live order
 * becomes editable in a writable data space. It copies the account's currency whenever the account
 * is set. On saving it deletes zero-amount lines and then renumbers. NastavHodnotyPodleSablony
 * fills the description, account, currency and one new line per template line from a payment order
 * template.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace;

[AXProxyAttribute(typeof(PrikazKUhrade))]
public class PrikazKUhradeValidace : DokladValidace<PrikazKUhrade>
{
    public PrikazKUhradeValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override Collection<string> PropertiesToValidate
    {
        get
        {
            Collection<string> vlastnosti = base.PropertiesToValidate;
            vlastnosti.Add("BankovniUcet");
            return vlastnosti;
        }
    }

    public override void OnChanged(PrikazKUhrade data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        if (e.BecomeEditable && !data.IsNew && !data.IsDeleted && !DataSpace.ReadOnly)
            DoplnCislaRadku(data.Radky);

        if (e.Reason == IAXObjectChangedReasonEnum.Setting && !data.IsDeleted
            && e.PropertyName == nameof(PrikazKUhrade.BankovniUcet))
        {
            // A cleared account also clears the currency.
            data.Mena = data.BankovniUcet?.Mena;
        }

        if (e.Reason == IAXObjectChangedReasonEnum.Saving)
        {
            // Change events stay suspended while the lines are deleted, and the finally block
            // resumes them even if a Delete throws.
            data.Radky.SuspendChangedEvents();
            try
            {
                // ToList takes a snapshot first, so the query isn't enumerated while Delete
                // changes the rows it reads.
                foreach (var smazat in data.Radky.Where(x => x.Castka == 0).ToList())
                    smazat.Delete();
            }
            finally
            {
                data.Radky.ResumeChangedEvents();
            }

            // Renumbering runs after the deletions because deleted lines are skipped when finding
            // the highest number.
            DoplnCislaRadku(data.Radky);
        }
    }

    /// <summary>
    /// Doplní chybějící čísla řádků postupně za nejvyšší existující číslo.
    /// </summary>
    internal static void DoplnCislaRadku(IEnumerable<RadekPrikazuKUhrade> radky)
    {
        var aktivni = radky.Where(x => !x.IsDeleted).ToList();
        // With active numbers 3, 7, 0 and 0, the maximum is 7, so the two unnumbered lines get 8
        // and 9 in Oid order. When no line is numbered, DefaultIfEmpty yields 0 and numbering
        // starts at 1. Existing gaps are left as they are.
        var maximum = aktivni.Where(x => x.CisloRadku > 0).Select(x => x.CisloRadku).DefaultIfEmpty().Max();

        foreach (var radek in aktivni.Where(x => x.CisloRadku <= 0).OrderBy(x => x.Oid))
            radek.CisloRadku = ++maximum;
    }


    public override void NastavHodnotyPodleSablony(PrikazKUhrade data)
    {
        base.NastavHodnotyPodleSablony(data);

        if (data.Sablona is not SablonaPrikazKUhrade)
            return;

        SablonaPrikazKUhrade sablona = (SablonaPrikazKUhrade)data.Sablona;

        if (sablona is not null)
        {
            // This is null when there is no previous document and is read only by the Opakovat
            // variant.
            PrikazKUhrade? dokladOpakovani = (PrikazKUhrade)data.PredchazejiciDoklad;

            if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                data.Popis = sablona.PopisHodnota;
            else if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && dokladOpakovani != null)
                data.Popis = dokladOpakovani.Popis;

            if (sablona.BankovniUcet is not null)
            {
                data.BankovniUcet = sablona.BankovniUcet;
                data.Mena = sablona.BankovniUcet.Mena;
            }

            foreach (var radek in sablona.Radky)
            {
                RadekPrikazuKUhrade radekPrikazu = new RadekPrikazuKUhrade(data.Session);
                data.Radky.Add(radekPrikazu);
            }
        }
    }

}
