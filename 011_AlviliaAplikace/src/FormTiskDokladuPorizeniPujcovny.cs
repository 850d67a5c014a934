/*
 * Lists the stock documents of rental acquisitions with a print flag for each and prints the
 * flagged ones on request. NastavData turns a set of rows into one table row per stock document of
 * each acquisition found. The Tisk button walks that table and calls Vytisknout on each flagged
 * document.
 */
using System;
using System.Collections;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class FormTiskDokladuPorizeniPujcovny : Forms.FormKlasik
    {
        private AXViewerControl Tabulka;
        private AXButtonDataField ButtonTisk;
        public FormTiskDokladuPorizeniPujcovny(AXFormTask task = null) : base(task)
        {
        }

        #region Inicializace komponent na fromuláři
        protected override void Init()
        {
            //Tabulka
            Tabulka = new AXViewerControl(this, "tabulka");
            Tabulka.Enabled = true;
            this.Add(Tabulka);

            ButtonTisk = new(this, null) { Name = "ButtonTisk" };
            ButtonTisk.Caption = "Tisk";
            Add(ButtonTisk);
            ButtonTisk.Clicked += ButtonTisk_Clicked;
            base.Init();
        }
        #endregion

        public override string GetCaption() => "Tisk skladových dokladů";

        private void ButtonTisk_Clicked(object sender, EventArgs e)
        {
            // If the table holds no collection of this row type, for example after NastavData
            // received null, the click does nothing.
            if (Tabulka?.Data is UpdatabelCollection<DataProTiskDokladuPujcovny> data)
            {
                foreach (var row in data.Where(x => x.Vytisknout))
                {
                    // Rows without a document are skipped.
                    if (row.Doklad is not null)
                    {
                        row.Doklad.Vytisknout();
                    }
                }
            }
        }

        public override void AfterRun()
        {
            base.AfterRun();
        }

        public void NastavData(IEnumerable zdat)
        {
            // A null input clears the table instead of leaving the previous rows.
            if (zdat is null)
            {
                Tabulka.Data = null;
                return;
            }
            UpdatabelCollection<DataProTiskDokladuPujcovny> data = new();

            foreach (var row in zdat)
            {
                // Only rows that describe a rental acquisition are used; any other rows are
                // ignored. Such a row can be the acquisition itself or a description that
                // GetDataObject resolves in the form's data space.
                if (row is IAXDataDescription dataDesc && dataDesc.DataType == typeof(PorizeniPujcovna))
                {
                    PorizeniPujcovna porizeni;

                    if (row is PorizeniPujcovna)
                        porizeni = (PorizeniPujcovna)row;
                    else
                        porizeni = dataDesc.GetDataObject(this.DatovyProstor) as PorizeniPujcovna;

                    if (porizeni is not null)
                    {
                        foreach (var doc in porizeni.SkladoveDoklady)
                        {
                            // Each new row starts flagged for printing with one copy, so pressing
                            // Tisk without changes prints every listed document.
                            data.Add(new DataProTiskDokladuPujcovny
                            {
                                Doklad = doc.Doklad,
                                Nazev = doc.DruhDokladu.ToString()?.Replace('_', ' '),
                                NaSkladNazev = doc.Sklad?.Nazev,
                                Vytisknout = true,
                                PocetVytisku = 1
                            });
                        }
                    }
                }
            }
            this.Tabulka.Data = data;
        }
    }
}
