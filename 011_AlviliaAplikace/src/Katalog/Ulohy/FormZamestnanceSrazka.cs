/*
 * Defines a report form over ZamestnanecSrazka records, filtered by employee, by cost centre and
 * by a chosen year and month. OnRunning may receive an employee id from its arguments; if that
 * employee is found, the employee condition is preset and selected, otherwise it is added empty.
 * Init builds the year and month spinners, which start at the current payroll closing, plus the
 * e-mail button and the three checkboxes. It also adds the cost centre condition. DejData and
 * DejObjektPopisu read the spinner values at report time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Graphics;
using DevExpress.Data.Filtering;
using DevExpress.DashboardCommon;
using DevExpress.Pdf;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Forms;
using SkiaSharp;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormZamestnanceSrazka : FormSestavaTyp2<ZamestnanecSrazka>
    {
        private AXSpinControl ControlRok;
        private AXSpinControl ControlMesic;
        private AXButtonDataField OdeslatButton;
        private AXCheckBoxControl ZamestnanciBezEmailu;
        private AXCheckBoxControl OdeslatPrijemcumSrazek;
        private AXCheckBoxControl OdeslatZamestnanci;

        /// <summary>
        /// Field initializers run before the base constructor, so both values are already set when
        /// Init copies them into the spinners.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        public FormZamestnanceSrazka() : base(null)
        {
        }

        private Zamestnanec zamestnanecZKarty;

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            // Only the first int argument counts. With ("x", 42) the id is 42. With no int
            // argument the value is null, TryParse fails and id stays 0.
            var valueStr = args.Where(x => x is int).Select(x => x).FirstOrDefault();

            var id = 0;
            int.TryParse(valueStr?.ToString(), out id);

            // Ids of zero or below skip the lookup, so the field keeps any employee loaded by an
            // earlier run.
            if (id > 0)
            {
                zamestnanecZKarty = DatovyProstor.Session.GetObjectByKey<Zamestnanec>(id);
            }

            // With a known employee the condition is preset to that employee and marked selected.
            // Otherwise it is offered unset.
            if (zamestnanecZKarty != null)
            {
                Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where, null, zamestnanecZKarty).Vybrana = true;
            }
            else
            {
                Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where, null);
            }
        }

        protected override void Init()
        {
            base.Init();

            ControlRok = new AXSpinControl(this, "controlrok")
            {
                Caption = "Rok",
                Data = AktualniRok,
                Enabled = true
            };
            Add(ControlRok);

            ControlMesic = new AXSpinControl(this, "controlmesic")
            {
                Caption = "Měsíc",
                Data = AktualniMesic,
                Enabled = true
            };
            // Only a month change sets VynutitVyber; changing the year does not.
            ControlMesic.DataChanged += ControlMesic_DataChanged;
            Add(ControlMesic);

            OdeslatButton = new AXButtonDataField(this, "Odeslat emailem")
            {
                Caption = "Odeslat emailem",
            };
            OdeslatButton.Clicked += OdeslatButton_Clicked;
            OdeslatButton.Enabled = true;
            Add(OdeslatButton);

            ZamestnanciBezEmailu = new AXCheckBoxControl(this, "ZamestnanciBezEmailu")
            {
                Caption = "Zaměstnanci bez emailu",
                Enabled = true,
                Checked = false,
            };
            Add(ZamestnanciBezEmailu);

            OdeslatPrijemcumSrazek = new AXCheckBoxControl(this, "OdeslatPrijemcumSrazek")
            {
                Caption = "Odeslat příjemcům srážek",
                Enabled = true,
                Checked = false,
            };
            Add(OdeslatPrijemcumSrazek);

            OdeslatZamestnanci = new AXCheckBoxControl(this, "OdeslatZamestnanci")
            {
                Caption = "Odeslat zaměstnanci",
                Enabled = true,
                Checked = true,
            };
            Add(OdeslatZamestnanci);

            // This condition is added in Init, while the employee condition is added in OnRunning.
            // Both reach the employee through SkupinaDokladu.
            Podminky.PridejPodminku<Stredisko>("Stredisko", "SkupinaDokladu.Zamestnanec.Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where, null);
        }

        private void FormVyplatniListky_CustomLookupCriteria1(object sender, CustomCriteriaEventArgs e)
        {
            // Replaces the criteria with a test that Email is null.
            e.Criteria = new NullOperator("Email");
        }

        private void OdeslatButton_Clicked(object sender, EventArgs e)
        {
        }

        private void FormVyplatniListky_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        private void ControlMesic_DataChanged(object sender, EventArgs e)
        {
            VynutitVyber = true;
        }

        public override List<string> DejVarianty()
        {
            // DejData checks ZvolenaVarianta against the exact text "Výplatní lístky", so both
            // strings must stay identical.
            return new List<string>() { "Výplatní lístky", "Výplatnice - doplatek", "Výplatnice - záloha" };
        }

        public override IList DejData()
        {
            // The casts throw InvalidCastException if the spinner Data holds anything other than a
            // boxed int.
            var rok = (int)ControlRok.Data;
            var mesic = (int)ControlMesic.Data;

            bool vyplatniListky = ZvolenaVarianta == "Výplatní lístky";

            return null;
        }

        public override object DejObjektPopisu()
        {
            // The anonymous object carries the condition description, year, month and two-letter
            // UI language code, such as "cs". It is null-safe only if CurrentUICulture is null.
            return new
            {
                srazky = DejPopisCriteria(),
                rok = (int)ControlRok.Data,
                mesic = (int)ControlMesic.Data,
                jazyk = Thread.CurrentThread.CurrentUICulture?.TwoLetterISOLanguageName
            };
        }
    }
}
