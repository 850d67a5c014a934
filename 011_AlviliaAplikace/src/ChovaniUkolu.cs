/*
 * Handles reloads, button clicks, lookups and creation defaults for tasks. A reload inside a card
 * focused on an order also reloads linked ZakazkaPlan books. A button column sets or clears the
 * done flag by saving, and writes it directly to the database when the save fails. The Cislo
 * member fills a new task from a downloaded issue or otherwise opens the issue page, and a task
 * created from a focused task becomes its subtask.
 */
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Octokit;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Alvilia.Aplikace.Ukol))]
    public class ChovaniUkolu: ChovaniAktivitVAplikaci
    {
        public void PrevedUkolyNa()
        {

        }

        /// <summary>
        /// This applies only when the parent form is a FormKarta focused on a Zakazka; each
        /// AXFormControl whose action opens a ZakazkaPlan book is reloaded, skipping books already
        /// reloading.
        /// </summary>
        public override void OnDataReloading(IAXInteractive zPrvku)
        {
            if (zPrvku.Form?.ParentForm is FormKarta fk && fk.FocusedDataObject is Zakazka zakazka)
            {
                foreach (var df in fk.DataFields.OfType<Alvilia.Aplikace.Forms.AXFormControl>())
                {
                    if (df.TlacitkoAkce?.Akce?.InteractingObject is FormKniha fmk && !fmk.IsReloading && fmk.DataType == typeof(ZakazkaPlan))
                    {
                        fmk.ReloadData();
                    }
                }
            }
        }
        public override async void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // A button column click with an integer key sets Splneno, where a null Tag means done
            // and any Tag means not done. The method then returns, without the Cislo handling or
            // the base call.
            if (zPrvku is AxButtonColumn axc)
            {
                int oid;
                if (dat.Key is int i)
                {
                    oid = i;
                    bool ulozeno;
                    using (var space = new DatovyProstor<Ukol>())
                    {
                        var ukol = space.Session.GetObjectByKey<Ukol>(oid);
                        ukol.Splneno = axc.Tag == null;
                        ulozeno = space.Save();
                        if (!ulozeno)
                        {
                            SupervisorCore.ShowException(space.Exception);
                        }
                        else
                        {
                            // Tasks that need a quantity are passed to OpravData with their key
                            // only after a successful save, before the view reloads.
                            if(ukol.NutnoZadatMnozstvi) { ChovaniAplikace.OpravData(typeof(Ukol), dat.Key);}
                            axc.Form.ReloadData();
                        }
                    }
                    // After a failed save the requested flag is written straight to the database,
                    // bypassing the object, and the view is reloaded.
                    if (!ulozeno)
                    {
                        using var session = SupervisorCore.GetSession();
                        session.FastUpdate<Ukol>(x => x.Oid == oid, ("Splneno", (object)(axc.Tag == null)));
                        axc.Form.ReloadData();
                    }
                    return;
                }
            }

            if (jakodClen == nameof(Ukol.Cislo))
            {
                var cislo = dat.GetValue<int>(nameof(Ukol.Cislo));
                var ukol = dat as Ukol;
                // Only a new task owned by a DatovyProstor is filled from the issue with that
                // number; any other case opens the issue's address.
                if (ukol != null && ukol.DatovyProstor != null && ukol.IsNew)
                {
                    var issue = await Alvilia.Komunikace.Core.Github.DownloadIssue(cislo);
                    Ukol.NastvUkolPodleGithubu(ukol, issue, ukol.DatovyProstor);
                }
                else
                {
                    SupervisorCore.OpenUrl($"https://issues.example/ukoly/issues/{cislo}");
                }

            }
            // The base handler runs after the Cislo handling, for every click that is not a button
            // column with an integer key.
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }
        public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(Ukol) };
        }

        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            // Resitele gets a checkbox lookup of users mapped to ResitelUkolu, filtered by the
            // same CRM criteria as the solver lookup.
            if (jakoClen == nameof(Ukol.Resitele))
            {
                var z = new ZaskrtavaciHledacekInfo<Uzivatel, ResitelUkolu>(proPrvek);
                z.CustomCriteria += Info_CustomCriteria;
                return z;
            }
            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }

        private void Info_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = CriteriaOperator.Parse($"AktivniCRM==true or (AktivniCRM==null and Role.AktivniCRM)");

        }

        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);

            if (veFormu is FormEditovatelneData fd && fd.FocusedDataObject is Ukol ukol)
            {
                // While a new task is created in a form focused on another task, the new one
                // becomes its subtask; the parent and category are fetched by key in the new
                // task's session, because XPO objects from another session cannot be assigned.
                if (fd.StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    ((Ukol)data).NadUkol = data.Session.GetObjectByKey<Ukol>(ukol.Key);
                    if (ukol.Kategorie!=null) { ((Ukol)data).Kategorie = data.Session.GetObjectByKey<KategorieAktivity>(((KategorieAktivity)ukol.Kategorie).Oid); }
                    ((Ukol)data).Nazev = ((Ukol)ukol).Nazev;
                    // Only links with a set Objekt are copied, each as a new link in the new
                    // session pointing to the same GUID.
                    foreach (var o in ukol.Objekty.Where(x => x.Objekt != null))
                    {
                        ((Ukol)data).Objekty.Add(new VazbaAktivityNaGUID(data.Session) { Objekt= data.Session.GetObjectByKey<AXGUID>(o.Objekt.GUID) });
                    }
                }
            }
        }
    }
}
