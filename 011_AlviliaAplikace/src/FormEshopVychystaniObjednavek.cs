/*
 * Shows, as a dialog, the received orders that are ready to be dispatched, and lets a subclass act
 * on the rows the user selects. The constructor takes three things: an expression that narrows the
 * candidate orders, the caption for the action button, and, through an override of AkceClicked,
 * what that button does. OnRunning builds the controls. AfterShown installs a system filter named
 * "filtrkvybaveni", presets the warehouse and calls nactiobjednavky, which replaces that filter
 * with the criteria from DejDiltrAkce. Each later change of the warehouse or either checkbox
 * recomputes the filter the same way, and the print button previews the selected orders.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using Alvilia.Aplikace.Forms;
using System;
using System.Data;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class FormEshopVychystaniObjednavek : FormKniha<ObjednavkaDosla>
    {
        private AXButtonDataField TlacitkoAkce;
        private AXButtonDataField TlacitkoTiskuPripravy;

        private AXLookUpControl skladyLookup;
        private AXCheckBoxControl pouzeVlastniObj;
        private AXCheckBoxControl bezLokaci;
        /// <summary>
        /// Candidate condition from the subclass; DejDiltrAkce ANDs it onto every computed filter,
        /// and nactiobjednavky does nothing while it is null.
        /// </summary>
        private System.Linq.Expressions.Expression<Func<ObjednavkaDosla, bool>> filtrkvybaveni;
        string nazevAkce;
        public FormEshopVychystaniObjednavek(AXFormTask task, System.Linq.Expressions.Expression<Func<ObjednavkaDosla, bool>> filtrkvybaveni,string akce) : base(task) {
            nazevAkce = akce;
            this.filtrkvybaveni = filtrkvybaveni;
        }
        public override bool? DecideIsDialog()
        {
            return true;
        }
        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            skladyLookup = new AXLookUpControl(this, nameof(skladyLookup));
            skladyLookup.Caption = "Pro sklad";
            skladyLookup.LookupClassinfo = (DataSpace.Session).GetClassInfo(typeof(Sklad));
            skladyLookup.DataMemberInfo = new AXMemberInfo(typeof(Sklad));
            skladyLookup.DataChanged += new EventHandler(SkladyLookup_DataChanged);
            skladyLookup.AlwaysEditable = true;
            this.Add(skladyLookup);

            pouzeVlastniObj = new AXCheckBoxControl(this, "pouzevlastni");
            pouzeVlastniObj.Caption = "pouze vlastní objednávky sklad";
            // Both checkboxes start checked, so the first load already applies the own-orders and
            // no-locations restrictions.
            pouzeVlastniObj.Data = true;
            pouzeVlastniObj.DataChanged += new EventHandler(PouzeVlastniObj_DataChanged);
            pouzeVlastniObj.AlwaysEditable = true;
            this.Add(pouzeVlastniObj);

            bezLokaci = new AXCheckBoxControl(this, "bezlokaci");
            bezLokaci.Caption = "bez lokací";
            bezLokaci.Data = true;
            bezLokaci.DataChanged += new EventHandler(BezLokaci_DataChanged);
            bezLokaci.AlwaysEditable = true;
            this.Add(bezLokaci);

            TlacitkoAkce = new AXButtonDataField(this, "tlakce");
            TlacitkoAkce.Caption = nazevAkce;
            TlacitkoAkce.Clicked += new EventHandler(AkceClicked);
            this.Add(TlacitkoAkce);

            TlacitkoTiskuPripravy = new AXButtonDataField(this, "tltisku");
            TlacitkoTiskuPripravy.Caption = "Tisk";
            TlacitkoTiskuPripravy.Clicked += new EventHandler(TlacitkoTiskuPripravy_Clicked);
            this.Add(TlacitkoTiskuPripravy);
        }

        private void BezLokaci_DataChanged(object sender, EventArgs e)
        {
            nactiobjednavky();
        }

        private void PouzeVlastniObj_DataChanged(object sender, EventArgs e)
        {
            nactiobjednavky();
        }

        private void SkladyLookup_DataChanged(object sender, EventArgs e)
        {
            nactiobjednavky();
        }

        public override void AfterShown()
        {
            // "0=1" matches no row, so the grid stays empty until nactiobjednavky swaps in the
            // real criteria; the named filter must exist before nactiobjednavky runs, because that
            // method only updates a filter it finds.
            Collection.Filters.AddSystemFilter("filtrkvybaveni", DevExpress.Data.Filtering.CriteriaOperator.Parse("0=1"));
            // The warehouse defaults to the one on the logged-in user's role, or stays empty when
            // the role has none.
            skladyLookup.Data = Role.RolePrihlasenehouzivatele.Sklad?.GetDataObject(DataSpace.Session);
            base.AfterShown();
            nactiobjednavky();
        }

        private void nactiobjednavky() {
            // Control changes that fire before AfterShown find no filter here and are ignored.
            var filter = Collection.Filters.SystemFilters.FirstOrDefault(x => x.Name == "filtrkvybaveni");
            if (filter != null && filtrkvybaveni!=null)
            {
                
                SupervisorCore.ShowWaitWindow("probíhá výběr objednávek k vybavení", null);
                CriteriaOperator criteria = DejDiltrAkce();
                filter.SetFilter(criteria, null);
                SupervisorCore.HideWaitForm();
            }
        }
        /// <summary>
        /// Null when no warehouse is chosen; DejDiltrAkce and the dispatch subclass both read it.
        /// </summary>
        protected int? SkladOid => (skladyLookup?.Data as Sklad)?.Oid;
        /// <summary>
        /// The orders allowed to pass are picked by the managed-warehouse type. For Paleta, they
        /// come from DejObjednavkyKVybaveni, which gets the warehouse and both checkboxes, and gets
        /// true for its fifth argument exactly when no warehouse is chosen. For any other type,
        /// they come from VychystejZkouska, which ignores the warehouse and the checkboxes. In both
        /// cases the result is an Oid list combined with the filtrkvybaveni condition, so an order
        /// must be in the list and also satisfy the subclass condition.
        /// </summary>
        public CriteriaOperator DejDiltrAkce() {
            if(BLRizenySklad.Typ == BLRizenySklad.TypRizenehoSkladu.Paleta)
            {
                var kandidati = DataSpace.Query<ObjednavkaDosla>().TransformExpression(filtrkvybaveni);

                return new InOperator("Oid",ObjednavkaDosla.DejObjednavkyKVybaveni(SkladOid, null, null, pouzeVlastniObj.Checked, !SkladOid.HasValue, bezLokaci.Checked)) & kandidati;
            }
            else
            {
                var kandidati = DataSpace.Query<ObjednavkaDosla>().TransformExpression(filtrkvybaveni);

                return new InOperator("Oid", new BLRizenySklad.RizenySkladState().VychystejZkouska(null, false, false, null, true).ToArray()) & kandidati;
            }

        }

        private void TlacitkoTiskuPripravy_Clicked(object sender, EventArgs e)
        {
            Vytiskni();
        }

        public void Vytiskni()
        {
            // Report layout is loaded from the serialization stored for FormSestava.tridaReportu.
            Serializace serializace = Serializace.DejSerializaci(FormSestava.tridaReportu, SerializationType);

            // Uses the first viewer control that has a selection; with nothing selected no preview
            // opens.
            var ovladac = DataFields.FirstOrDefault(x => x is AXViewerControl prohlizec && prohlizec.SelectedDataObjects.Any()) as AXViewerControl;
            if (ovladac != null)
            {
                // Reloads the selected orders by key, so the report gets a fresh collection rather
                // than the grid rows.
                var data = new XPCollection<ObjednavkaDosla>(DatovyProstor, new InOperator("Oid", ovladac.SelectedDataObjects.Select(x => x.Key)));

                new AXReport(serializace, SupervisorCore.ApplicationSupervisor.GetReportDataStructure(data)).PrintPreview(this);
            }
        }


        /// <summary>
        /// Does nothing here; the subclasses override it with their dispatch action.
        /// </summary>
        protected virtual void AkceClicked(object sender, EventArgs e)
        {
            
        }
    }
}
