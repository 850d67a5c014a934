/*
 * Provides a card form over a Zamestnanec that builds its OborVZDkod from a chain of pickers:
 * year, municipality, school and field. Choosing a KodVZD_Obec filters the school lookup through
 * CustomCriteria and clears the school, the field list and the code. Choosing a school loads its
 * distinct fields and clears the code. Choosing a field finds the matching KodVZD_Skola and writes
 * the code as year.RedIzo.KodOboruKkov. KartaKodVzdelani is the task that opens this form.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typový formulář pro kartu KodVzdelani
    /// </summary>
    public class FormKartaKodVzdelani : FormKarta<Zamestnanec>
    {
        /// <summary>
        /// Konstruktor instance formuláře.
        /// </summary>
        public FormKartaKodVzdelani(AXFormTask task = null) : base(task) { }

        private AXComboEdit comboRok;
        private AXLookUpControl hledacekObec;
        private AXLookUpControl hledacekSkola;
        private AXComboEdit comboObor;

        /// <summary>
        /// Selections shared across handlers: VybranaSkola is set when a chosen field resolves to a
        /// school row and reset when the school is cleared.
        /// </summary>
        KodVZD_Obec VybranaObec;
        KodVZD_Skola VybranaSkola;

        /// <summary>
        /// Prvotní inicializace DV.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Years run from 1991 through the current year inclusive. The current year is
            // preselected, and the combo is editable, so other values can be typed.
            List<int> roky = new List<int>();
            int rok = 1991;
            while (rok <= DateTime.Now.Year)
            {
                roky.Add(rok);
                rok += 1;
            }

            this.comboRok = new AXComboEdit(this, "rok");
            this.comboRok.Caption = "Rok";
            this.comboRok.Editable = true;
            this.comboRok.Enabled = true;
            this.comboRok.Data = DateTime.Now.Year;
            foreach (var item in roky)
            {
                this.comboRok.Items.Add(item);
            }
            this.Add(comboRok);

            var obce = this.DatovyProstor.Session.Query<KodVZD_Obec>().Select(x => x.GUID.KratkyPopis).ToList();
            this.hledacekObec = new AXLookUpControl(this, "hledcekobec");
            this.hledacekObec.Caption = "Obec hledacek";
            this.hledacekObec.DataMemberInfo = typeof(KodVZD_Obec);
            this.hledacekObec.Mask = "ThisString";
            this.hledacekObec.AlwaysEditable = true;
            // The municipality raises only DataChanged here; the school lookup reads the chosen
            // municipality through its CustomCriteria handler.
            this.hledacekObec.DataChanged += this.HledacekObec_DataChanged;
            this.Add(hledacekObec);
            

            this.hledacekSkola = new AXLookUpControl(this, "hledcekskola");
            this.hledacekSkola.Caption = "Škola hledacek";
            // The school lookup lists KodVZD_Skola_Lookup rows, while fields and codes are read
            // from KodVZD_Skola rows matched by PlnyNazevSkoly.
            this.hledacekSkola.DataMemberInfo = typeof(KodVZD_Skola_Lookup);
            this.hledacekSkola.Mask = "ThisString";
            this.hledacekSkola.AlwaysEditable = true;
            this.hledacekSkola.CustomCriteria += this.HledacekSkola_CustomCriteria;
            this.hledacekSkola.DataChanged += this.HledacekSkola_DataChanged;
            this.Add(hledacekSkola);

            this.comboObor = new AXComboEdit(this, "obor");
            this.comboObor.Caption = "Obor";
            this.comboObor.SelectedIndexChanged += this.ComboObor_SelectedIndexChanged;
            this.Add(comboObor);
        }

        /// <summary>
        /// A chosen school refills the field combo and clears any code already on the employee.
        /// Clearing the school empties the combo and VybranaSkola.
        /// </summary>
        private void HledacekSkola_DataChanged(object sender, EventArgs e)
        {
            var selectedSkola = this.hledacekSkola.Data;

            if (selectedSkola is KodVZD_Skola_Lookup skola)
            {
                // Entries read "KodOboruKkov-NazevOboru", are sorted by code and are deduplicated.
                // ComboObor_SelectedIndexChanged later matches a school row by finding both parts
                // inside this text.
                var obory = this.DatovyProstor.Session.Query<KodVZD_Skola>().Where(x => x.PlnyNazevSkoly == skola.PlnyNazevSkoly).OrderBy(x => x.KodOboruKkov).Select(x => x.KodOboruKkov + "-" + x.NazevOboru ).Distinct().ToList();

                this.comboObor.Items.Clear();
                this.comboObor.Data = null;
                var zamestnanec = this.FocusedData.FocusedDataObject as Zamestnanec;
                if (zamestnanec is not null)
                {
					zamestnanec.OborVZDkod = string.Empty;
				}

                foreach (var item in obory)
                {
                    this.comboObor.Items.Add(item);
                }

                this.comboObor.Update();
            }
            else
            {
                this.VybranaSkola = null;
				this.comboObor.Items.Clear();
				this.comboObor.Data = null;
				this.comboObor.Update();
			}
        }

        /// <summary>
        /// ANDs a Misto equality condition, with the value trimmed, onto any existing criteria.
        /// With no municipality or a blank Misto, the school list stays unfiltered.
        /// </summary>
        private void HledacekSkola_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var selectedObec = hledacekObec.Value as KodVZD_Obec;

            if (selectedObec == null || string.IsNullOrWhiteSpace(selectedObec.Misto))
                return;

            var cond = CriteriaOperator.Parse("Misto = ?", selectedObec.Misto.Trim());

            if (e.Criteria != null)
            {
                e.Criteria = new GroupOperator(GroupOperatorType.And, e.Criteria, cond);
            }
            else
            {
                e.Criteria = cond;
            }
        }



        /// <summary>
        /// A negative SelectedIndex means nothing is selected, so the code is left unchanged.
        /// </summary>
        private void ComboObor_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (this.comboObor.SelectedIndex >= 0)
            {
				var rok = this.comboRok.Data.ToString();
				var skola = this.hledacekSkola.Data as KodVZD_Skola_Lookup;
                var obor = this.comboObor.Data?.ToString();

                var konecnyObor = string.Empty;

				// The row must have the same full school name, and both its field code and field
				// name must appear in the combo text; the first such row is taken.
				this.VybranaSkola = this.DatovyProstor.Session.Query<KodVZD_Skola>().Where(x => x.PlnyNazevSkoly == skola.PlnyNazevSkoly && obor.Contains(x.NazevOboru) && obor.Contains(x.KodOboruKkov)).FirstOrDefault();

                if (VybranaSkola != null)
				{
					// For year R, RedIzo X and KodOboruKkov K, the code is "R.X.K". If no row
					// matched, the employee's code is not touched.
					konecnyObor = rok + "." + this.VybranaSkola.RedIzo + "." + this.VybranaSkola.KodOboruKkov;

					var zamestnanec = this.FocusedData.FocusedDataObject as Zamestnanec;
					if (zamestnanec is not null)
					{
						zamestnanec.OborVZDkod = konecnyObor;
					}
				}
			}
        }

        /// <summary>
        /// Choosing a municipality clears the field list and the code, and resets the school picker
        /// so a school from another place cannot stay selected. Clearing the municipality empties
        /// the field list and the code but leaves the school picker as it is.
        /// </summary>
        private void HledacekObec_DataChanged(object sender, EventArgs e)
        {
            var selectedObec = this.hledacekObec.Data as KodVZD_Obec;

			if (selectedObec is not null)
			{
                this.VybranaObec = selectedObec;
				var skoly = this.DatovyProstor.Session.Query<KodVZD_Skola>().Where(x => x.Misto == VybranaObec.Misto).Distinct().ToList()
				  .GroupBy(s => s.RedIzo)
				  .Select(g => g.First())
				  .OrderBy(s => s.ZkracenyNazevSkoly) // teprve až zde
				  .ToList();

				this.comboObor.Items.Clear();
                this.comboObor.Data = null;
                var zamestnanec = this.FocusedData.FocusedDataObject as Zamestnanec;
                if (zamestnanec is not null)
                {
                    zamestnanec.OborVZDkod = string.Empty;
                }
				this.comboObor.Update();

				this.hledacekSkola.Data = null;
				this.hledacekSkola.Update();
			}
            else
            {
                this.VybranaObec = null;
                this.comboObor.Items.Clear();
                this.comboObor.Data = null;
                this.comboObor.Update();
                var zamestnanec = this.FocusedData.FocusedDataObject as Zamestnanec;
                if (zamestnanec is not null)
                {
                    zamestnanec.OborVZDkod = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Úloha pro kartu KodVzdelani.
    /// </summary>
    public class KartaKodVzdelani : Uloha
    {
        /// <summary>
        /// Konstruktor instance úlohy.
        /// </summary>
        public KartaKodVzdelani()
        {
            Name = "KartaKodVzdelani";
            Caption = "KodVzdelani";
        }

        /// <summary>
        /// Přepíše metodu na získání instance formuláře s vlastním formulářem.
        /// </summary>
        /// <returns></returns>
        protected override object GetFormInternal()
        {
            return new FormKartaKodVzdelani(this);
        }
    }
}
