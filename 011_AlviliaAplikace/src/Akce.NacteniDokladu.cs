/*
 * Search-picker actions that pull records chosen in a lookup into the document open in a
 * FormDoklad, plus a line-listing action, a line-book action and a small subject dialog. Each
 * picker subclass sets TypDat in its constructor to the type being searched and may narrow the
 * search through DejFiltrHledacku. In PredejVyhledanouHodnotu it collects the integer keys of the
 * rows selected in InteractingObject and hands them to a loading method of the target document.
 * Loading errors come back through a ref string and are shown with ShowDialogMessage. The two
 * pickers that filter by centre cache their result in a static field, so the first call fixes the
 * filter for later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Loads selected goods receipts (Prijemka) into a DodaciList.
    /// </summary>
    [AXProxy]
    public class NacteniPrijemekDoDLAkce : AkceOtevreniHledacku
    {
        public NacteniPrijemekDoDLAkce()
        {
            TypDat = typeof(Prijemka);
        }

        /// <summary>
        /// Adds no condition of its own, so the base search filter is used unchanged.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Does nothing unless the creator form is a FormDoklad holding a DodaciList and
        /// InteractingObject exposes a selection. The selected rows are read from that selection,
        /// and each key is cast to Int32, so a key boxed as another type throws. If no error text
        /// comes back and the template has SkocitNaDalsiRAdekPoZadaniEANu set, a new row is
        /// inserted in the PohybyProduktu grid of the main pane. If that grid or pane is absent,
        /// the null-conditional chain turns the insert into a no-op.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            FormDoklad formDokladu = Creator.Form as FormDoklad;
            if (formDokladu != null)
            {
                DodaciList doklad = formDokladu.Doklad as DodaciList;
                if (doklad != null && InteractingObject is IAXDataSelectionProvider)
                {
                    IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                    List<Int32> oidyDatFormulare = new List<Int32>();
                    foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                    {
                        oidyDatFormulare.Add((Int32)prvek.Key);
                    }
                    // An empty selection leaves the document untouched and shows nothing.
                    if (oidyDatFormulare.Count > 0)
                    {
                        String chyba = null;
                        doklad.NactiPohybyZPrijemek(oidyDatFormulare, ref chyba);
                        if (!String.IsNullOrWhiteSpace(chyba))
                            SupervisorCore.ShowDialogMessage(chyba);
                        else
                        if (doklad.Sablona?.SkocitNaDalsiRAdekPoZadaniEANu == true)
                            ((Creator.Form as FormData)?.MainPane?.Controls.FirstOrDefault(x => x is AXViewerControl && x.FieldName == "PohybyProduktu") as AXViewerControl)?.InsertRow();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads issued orders (ObjednavkaVystavena) into a Prijemka.
    /// </summary>
    [AXProxy]
    public class NacteniObjednavekDoPrijemkyAkce : AkceOtevreniHledacku
    {
        public NacteniObjednavekDoPrijemkyAkce()
        {
            TypDat = typeof(ObjednavkaVystavena);
        }

        /// <summary>
        /// Limits the search to orders of the document's subject; for example, subject Oid 42 gives
        /// PravniSubjekt.Oid = 42. Without a loaded document or subject, the base filter applies.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                FormDoklad formDokl = ((FormDoklad)Creator.Form);
                if (formDokl.Doklad != null && formDokl.DokladSubjekt != null)
                {
                    BinaryOperator op = new BinaryOperator("PravniSubjekt.Oid", formDokl.DokladSubjekt.Oid);
                    return op;
                }
            }

            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Resolves the Prijemka from the creator form, then passes the selected keys to
        /// NactiPohybyZObjednavekVystavenych with false as the second argument. No error text is
        /// collected or shown on this path.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            Prijemka doklad = null;
            if (Creator.Form is FormDoklad)
                if (((FormDoklad)Creator.Form).Doklad is Prijemka)
                    doklad = (Prijemka)((FormDoklad)Creator.Form).Doklad;

            if (doklad != null && InteractingObject is IAXDataSelectionProvider)
            {
                IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                List<Int32> oidyDatFormulare = new List<Int32>();
                foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                {
                    oidyDatFormulare.Add((Int32)prvek.Key);
                }
                if (oidyDatFormulare.Count > 0)
                {
                    doklad.NactiPohybyZObjednavekVystavenych(oidyDatFormulare, false);
                }
            }
        }
    }

    [AXProxy]
    public class NacteniDLDoPrijemkyAkce : AkceOtevreniHledacku
    {
        /// <summary>
        /// Shared by every instance of this class and filled on the first DejFiltrHledacku call. It
        /// holds the Oid of the logged-in user's Stredisko if some Sklad belongs to it, otherwise
        /// 0. It is not recomputed afterwards, even if the logged-in role changes.
        /// </summary>
        private static int? filtrovatzastredisko;

        public NacteniDLDoPrijemkyAkce()
        {
            TypDat = typeof(DodaciList);
        }

        public override CriteriaOperator DejFiltrHledacku()
        {
            if (!filtrovatzastredisko.HasValue)
            {
                var s = Role.RolePrihlasenehouzivatele.Stredisko;
                if (s != null)
                {
                    var oid = s.Oid;
                    // A short-lived session is opened only for the existence check and disposed
                    // straight after.
                    using (Session session = SupervisorCore.GetSession())
                    {
                        filtrovatzastredisko = session.Query<Sklad>().Any(x => x.Stredisko.Oid == oid) ? oid : 0;
                    }
                }
                else
                    filtrovatzastredisko = 0;
            }
            // Example: a Stredisko with Oid 7 that owns a warehouse yields
            // PohybyProduktu[NaSklad.Stredisko.Oid = 7 and VazbaNaPrimovyDokladString is
            // null].exists(). That matches notes with at least one movement into a warehouse of
            // that centre whose VazbaNaPrimovyDokladString is null. A cached 0 falls back to the
            // base filter.
            if (filtrovatzastredisko > 0)
                return CriteriaOperator.Parse($"PohybyProduktu[NaSklad.Stredisko.Oid = {filtrovatzastredisko} and VazbaNaPrimovyDokladString is null].exists()");
            else
                return base.DejFiltrHledacku();
        }
        /// <summary>
        /// Loads the selected delivery notes through NactiPohybyZDL. Error text is shown only when
        /// that call returns false and the text is not blank, so a false result with an empty
        /// message stays silent.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            Prijemka doklad = null;
            if (Creator.Form is FormDoklad)
                if (((FormDoklad)Creator.Form).Doklad is Prijemka)
                    doklad = (Prijemka)((FormDoklad)Creator.Form).Doklad;

            if (doklad != null && InteractingObject is IAXDataSelectionProvider)
            {
                IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                List<Int32> oidyDatFormulare = new List<Int32>();
                foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                {
                    oidyDatFormulare.Add((Int32)prvek.Key);
                }
                if (oidyDatFormulare.Count > 0)
                {
                    String chyba = "";
                    if (!doklad.NactiPohybyZDL(oidyDatFormulare, ref chyba))
                        if (!String.IsNullOrWhiteSpace(chyba))
                            SupervisorCore.ShowDialogMessage(chyba);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same centre filter as NacteniDLDoPrijemkyAkce but searches Vydejka; its static
    /// cache is separate from that class's.
    /// </summary>
    [AXProxy]
    public class NacteniVYDoPrijemkyAkce : AkceOtevreniHledacku
    {
        private static int? filtrovatzastredisko;
        public NacteniVYDoPrijemkyAkce()
        {
            TypDat = typeof(Vydejka);
        }

        public override CriteriaOperator DejFiltrHledacku()
        {
            if (!filtrovatzastredisko.HasValue)
            {
                var s = Role.RolePrihlasenehouzivatele.Stredisko;
                if (s != null)
                {
                    var oid = s.Oid;
                    using (Session session = SupervisorCore.GetSession())
                    {
                        filtrovatzastredisko = session.Query<Sklad>().Any(x => x.Stredisko.Oid == oid) ? oid : 0;
                    }
                }
                else
                    filtrovatzastredisko = 0;
            }
            if (filtrovatzastredisko > 0)
                return CriteriaOperator.Parse($"PohybyProduktu[NaSklad.Stredisko.Oid = {filtrovatzastredisko} and VazbaNaPrimovyDokladString is null].exists()");
            else
                return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Passes the selected Vydejka keys to the Prijemka's NactiPohybyZDL, with the same rule
        /// for showing errors.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            Prijemka doklad = null;
            if (Creator.Form is FormDoklad)
                if (((FormDoklad)Creator.Form).Doklad is Prijemka)
                    doklad = (Prijemka)((FormDoklad)Creator.Form).Doklad;

            if (doklad != null && InteractingObject is IAXDataSelectionProvider)
            {
                IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                List<Int32> oidyDatFormulare = new List<Int32>();
                foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                {
                    oidyDatFormulare.Add((Int32)prvek.Key);
                }
                if (oidyDatFormulare.Count > 0)
                {
                    String chyba = "";
                    if (!doklad.NactiPohybyZDL(oidyDatFormulare, ref chyba))
                        if (!String.IsNullOrWhiteSpace(chyba))
                            SupervisorCore.ShowDialogMessage(chyba);
                }
            }
        }
    }

    /// <summary>
    /// Loads received orders (ObjednavkaDosla) into a Vydejka.
    /// </summary>
    [AXProxy]
    public class NacteniObjednavekDoVydejkyAkce : AkceOtevreniHledacku
    {
        public NacteniObjednavekDoVydejkyAkce()
        {
            TypDat = typeof(ObjednavkaDosla);
        }

        /// <summary>
        /// From a FormDoklad this never falls back to the base filter. It returns a Zakazka.Oid
        /// condition when the document is a Doklad with a Zakazka, and null otherwise.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                FormDoklad formDokl = ((FormDoklad)Creator.Form);
                CriteriaOperator op = null;
                if (formDokl.Doklad != null)
                {
                    var doklad = formDokl.Doklad as Doklad;
                    if (doklad != null && doklad.Zakazka != null)
                        op &= new BinaryOperator("Zakazka.Oid", doklad.Zakazka.Oid);
                }
                return op;
            }

            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Follows the DodaciList loader: errors from NactiPohybyZObjednavekDoslych are shown, and
        /// on success the template flag can add a fresh row to the PohybyProduktu grid.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            if (Creator.Form is FormDoklad)
            {
                FormDoklad formDokl = ((FormDoklad)Creator.Form);
                var doklad = formDokl.Doklad as Vydejka;
                if (doklad != null && InteractingObject is IAXDataSelectionProvider)
                {
                    IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                    List<Int32> oidyDatFormulare = new List<Int32>();
                    foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                    {
                        oidyDatFormulare.Add((Int32)prvek.Key);
                    }
                    if (oidyDatFormulare.Count > 0)
                    {
                        String chyba = null;
                        doklad.NactiPohybyZObjednavekDoslych(oidyDatFormulare, ref chyba);
                        if (!String.IsNullOrWhiteSpace(chyba))
                            SupervisorCore.ShowDialogMessage(chyba);
                        else
                        if (doklad.Sablona?.SkocitNaDalsiRAdekPoZadaniEANu == true)
                            ((Creator.Form as FormData)?.MainPane?.Controls.FirstOrDefault(x => x is AXViewerControl && x.FieldName == "PohybyProduktu") as AXViewerControl)?.InsertRow();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads goods receipts into a FakturaDosla.
    /// </summary>
    [AXProxy]
    public class NacteniPRdoFDAkce : AkceOtevreniHledacku
    {
        public NacteniPRdoFDAkce()
        {
            TypDat = typeof(Prijemka);
        }

        /// <summary>
        /// Every path returns the base filter.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                FormDoklad formDokl = ((FormDoklad)Creator.Form);
                if (formDokl.Doklad != null && formDokl.DokladSubjekt != null)
                {
                    BinaryOperator op = new BinaryOperator("PravniSubjekt.Oid", formDokl.DokladSubjekt.Oid);
                    return base.DejFiltrHledacku();
                }
            }
            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Unlike the other loaders, any false result from NactiPohybyZPrijemek opens the message
        /// dialog, even when chyba is still empty.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            FakturaDosla doklad = null;
            if (Creator.Form is FormDoklad)
                if (((FormDoklad)Creator.Form).Doklad is FakturaDosla)
                    doklad = (FakturaDosla)((FormDoklad)Creator.Form).Doklad;

            if (doklad != null && InteractingObject is IAXDataSelectionProvider)
            {
                IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                List<Int32> oidyDatFormulare = new List<Int32>();
                foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                {
                    oidyDatFormulare.Add((Int32)prvek.Key);
                }
                if (oidyDatFormulare.Count > 0)
                {
                    String chyba = "";
                    if (!doklad.NactiPohybyZPrijemek(oidyDatFormulare, ref chyba))
                        SupervisorCore.ShowDialogMessage(chyba);
                }
            }
        }
    }

    /// <summary>
    /// Link action listing PohybProduktu rows whose Doklad.Oid is among the keys selected in the
    /// calling element.
    /// </summary>
    [AXProxy]
    public class PohybyProduktuNaDokladuAkce : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    /// <summary>
    /// Opens a PohybProduktu book limited to the documents selected in the caller and keeps it in
    /// step with that selection.
    /// </summary>
    [AXProxy]
    public class RadkyPrijemkyAkce : AkceMeziEditovatelnymiFormy
    {
        /// <summary>
        /// Appends the Doklad.Oid filter to the caller's parameters; Union also drops duplicate
        /// parameters.
        /// </summary>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params Object[] sParametry)
        {
            return ChovaniAplikace.OtevriKnihu(zPrvku, typeof(PohybProduktu), sParametry.Union(new object[] { new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku()) }).ToArray ());
        }

        /// <summary>
        /// When the selection changes, a FormEditovatelneData interacting object has its collection
        /// criteria replaced by the new key list before the base handling runs.
        /// </summary>
        public override void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {
            if (InteractingObject is FormEditovatelneData)
                ((FormEditovatelneData)InteractingObject).Collection.Criteria = new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
    
    /// <summary>
    /// Editable form with one lookup of Subjekt records, captioned DP, whose chosen Oid is exposed
    /// through SubjektOid.
    /// </summary>
    public class DialogNacteniCenASlev: FormKlasik
    {
        public Vydejka doklad;

        AXLookUpControl subjektLookup;
        public DialogNacteniCenASlev(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// ReadOnly is cleared and AlwaysEditable is set so the lookup accepts input. The
        /// DataChanged handler is attached before the control is added.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            ReadOnly = false;

            subjektLookup = new AXLookUpControl(this, "dpLookup");
            subjektLookup.Caption = "DP";
            subjektLookup.LookupClassinfo = this.DataSpace.Session.GetClassInfo(typeof(Subjekt));
            subjektLookup.DataMemberInfo = new AXMemberInfo(typeof(Subjekt));
            subjektLookup.AlwaysEditable = true;
            subjektLookup.DataChanged += SubjektLookup_DataChanged;
            this.Add(subjektLookup);
        }

        private void SubjektLookup_DataChanged(object sender, EventArgs e)
        {
            // Null when the lookup is cleared or holds something other than a Subjekt.
            SubjektOid = (subjektLookup.Data as Subjekt)?.Oid;
        }

        public int? SubjektOid { get; set; }

    }
}
