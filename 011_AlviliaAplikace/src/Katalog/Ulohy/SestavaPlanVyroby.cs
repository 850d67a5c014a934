/*
 * Provides the production plan as a report task: SestavaPlanVyroby opens FormSestavaPlanVyroby, a
 * report form over products. Init adds date, state and colour parameter inputs next to the product
 * conditions, and any change to them sets VynutitVyber. DejData checks the dates and passes
 * everything to PlanVyrobyData.Nacti. DejObjektPopisu supplies the summary fields the layout
 * reads, and DejSestavy falls back to the built-in layout when no saved one exists.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPlanVyroby : Uloha
    {
        public SestavaPlanVyroby()
        {
            Caption = "Plán výroby";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaPlanVyroby();
        }
    }

    public class FormSestavaPlanVyroby : FormSestavaTyp2<Produkt>
    {
        private AXDateTimeDataField datumOd;
        private AXDateTimeDataField datumDo;
        private AXLookUpControl parametrBarvy;
        private AXRadioEdit stav;

        public FormSestavaPlanVyroby() : base(null)
        {
        }

        public override string SerializationType
        {
            get { return "FormSestavaPlanVyroby"; }
        }

        public override string DejVariantuSerializaceReportu()
        {
            return SerializationType;
        }

        protected override void Init()
        {
            base.Init();
            // Both dates default to today, so the first run covers only orders starting today.
            StayOpenAfterPreview = true;

            var dnes = DateTime.Today;
            datumOd = PridejDatum("DatumOd", "Zahájení výroby od", dnes);
            datumDo = PridejDatum("DatumDo", "Zahájení výroby do", dnes);
            datumOd.DataChanged += ZmenaFiltru;
            datumDo.DataChanged += ZmenaFiltru;

            // These conditions filter the query from DejQuery, which DejData passes to Nacti as
            // the set of allowed products.
            var kod = Podminky.PridejPodminku<Produkt>("Produkt", "this", "Produkt", VariantaPodminkySestavyEnum.Where);
            kod.Mask = "Kod";
            Podminky.PridejPodminku<string>("ProduktNazev", "Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);

            stav = PridejRadio("StavVyroby", "Stav výrobního příkazu", new[] { "Ve výrobě", "Vyrobeno", "Oba stavy" });
            stav.SelectedIndexChanged += ZmenaFiltru;

            parametrBarvy = new AXLookUpControl(this, "ParametrBarvy");
            parametrBarvy.Caption = "Parametr barvy na sérii";
            parametrBarvy.AlwaysEditable = true;
            parametrBarvy.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(ParametrProduktu));
            parametrBarvy.DataChanged += ZmenaFiltru;
            Add(parametrBarvy);

            // Take(2) detects ambiguity: the parameter named Barva RAL is preselected only when
            // exactly one exists. None or several leave the lookup empty.
            var zakladniBarva = PlanVyrobyData.Pristupne<ParametrProduktu>(DataSpace)
                .Where(p => p.Nazev == "Barva RAL")
                .Take(2)
                .ToArray();
            if (zakladniBarva.Length == 1)
            {
                parametrBarvy.Data = zakladniBarva[0];
            }
        }

        private void ZmenaFiltru(object sender, EventArgs e)
        {
            VynutitVyber = true;
        }

        public override IList DejData()
        {
            if (!(datumOd.Data is DateTime od) || !(datumDo.Data is DateTime doData))
            {
                throw new InvalidOperationException("Vyplňte datum zahájení výroby od i do.");
            }

            // The radio index is cast directly, so the order of the options must match the enum
            // values. No selection counts as 0, and an undefined value is rejected by
            // VyberPrikazy.
            var vybraneStavy = (VyberStavuPlanuVyroby) (stav.SelectedIndex ?? 0);
            var data = PlanVyrobyData.Nacti(DataSpace, DejQuery(), od, doData, vybraneStavy, (parametrBarvy.Data as ParametrProduktu)?.Oid);
            // An empty result shows a message but is still returned.
            if (data.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("V uvedeném období nebyly vybrány žádné výrobní příkazy.", "Plán výroby", SupervisorCore.AXDialogButtons.OK, null);
            }
            return data;
        }

        public override object DejObjektPopisu()
        {
            // These property names match the fields the built-in layout reads from Jine; that
            // layout does not use ParametrBarvy.
            return new
            {
                OdeDne = datumOd.Data,
                PoDen = datumDo.Data,
                Stav = DejRadio("StavVyroby"),
                Filtr = DejPopisCriteria(),
                Produkty = DejCriteria() == null ? "Všechny produkty" : "Dle filtru",
                ParametrBarvy = (parametrBarvy.Data as ParametrProduktu)?.Nazev
            };
        }

        public override List<Serializace> DejSestavy()
        {
            var sestavy = base.DejSestavy();
            if (sestavy.Count > 0)
            {
                return sestavy;
            }

            // The layout is built without data only to serialise it, and the stream is rewound
            // before XElement.Load reads it.
            using var report = PlanVyrobyReport.Vytvor(null);
            using var layout = new MemoryStream();
            report.SaveLayoutToXml(layout);
            layout.Position = 0;

            var serializace = Serializace.DejNovouSerializaciObjektu("Plán výroby – A4 na výšku", FormSestava.tridaReportu, SerializationType);
            serializace.Popisek = "Plán výroby";
            serializace.Viditelna = true;
            // This is reached only when the base returned no reports, so this layout becomes the
            // default.
            serializace.Vychozi = sestavy.Count == 0;
            serializace.XmlSerialization = XElement.Load(layout);
            sestavy.Add(serializace);
            return sestavy;
        }
    }
}
