using System.Data;
using System.Globalization;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;

using DevExpress.Data.Linq.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraVerticalGrid;
using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    /// <summary>
    /// Procedura JMHZ_RegistraceForm
    /// </summary>
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        /// <summary>
        /// Handles the DataChanged event of the VydalaKrajskaPobocka control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void VydalaKrajskaPobocka_DataChanged(object? sender, EventArgs e)
        {
            // While the form is being filled from the displayed employee's data, the controls
            // raise DataChanged too. This flag stops those programmatic changes from being written
            // back into the employee record they were just read from. The same guard opens every
            // combo handler in this file.
            if (_plnimFormular)
            {
                return;
            }

            // ZobrazenyZamestnanec can be -1, or past the end of the list, when no employee is
            // shown. In that case there is no record to write into, so the change is dropped.
            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum KrajskaPobockaEnum
            if (zdroj.Data is KrajskaPobockaEnum vydalaJako_Enum)
            {
                // The record keeps this value as a plain int, so the enum is cast here. Any value
                // the combo does not hold as a KrajskaPobockaEnum, including a cleared combo, is
                // stored as Nezadano rather than left unchanged.
                MojiZamestnanci[this.ZobrazenyZamestnanec].VydalaKrajskaPobocka = (int)vydalaJako_Enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].VydalaKrajskaPobocka = (int)KrajskaPobockaEnum.Neuvedeno;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the TypDokladu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TypDokladu_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum TypDokladuEnum
            if (zdroj.Data is TypDokladuEnum typ_dokladu_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].TypDokladu = typ_dokladu_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].TypDokladu = TypDokladuEnum.Neuvedeno;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the TypDanoveIdentifikace control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TypDanoveIdentifikace_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum TypDanoveRezidenceEnum
            if (zdroj.Data is TypDanoveRezidenceEnum typ_danove_rez_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].TypDanoveRezidence = typ_danove_rez_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].TypDanoveRezidence = TypDanoveRezidenceEnum.Neuvedeno;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the DruhPracovnihoOpravneni control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DruhPracovnihoOpravneni_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            var combo = sender as AXComboEdit;
            if (combo == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum DruhPracovnihoOpravneniEnum
            if (combo.Data is DruhPracovnihoOpravneniEnum druh_pracovniho_opravneni_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhPracovnihoOpravneni = (int)druh_pracovniho_opravneni_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhPracovnihoOpravneni = (int)DruhPracovnihoOpravneniEnum.Neuvedeno;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the DuvodProVolnyPristup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DuvodProVolnyPristup_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            var zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum DuvodProVolnyPristupNaTrhPraceEnum
            if (zdroj.Data is DuvodProVolnyPristupNaTrhPraceEnum duvod_volny_pristup_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodProVolnyPristup = (int)duvod_volny_pristup_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodProVolnyPristup = (int)DuvodProVolnyPristupNaTrhPraceEnum.Neuvedeno;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the ZdravotniOmezeni control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ZdravotniOmezeni_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum ZdravotniPostizeniEnum
            if (zdroj.Data is ZdravotniPostizeniEnum zdravotni_omezeni_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZdravotnihoOmezeni = zdravotni_omezeni_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZdravotnihoOmezeni = ZdravotniPostizeniEnum.Žádné;
            }

            return;
        }

        /// <summary>
        /// Vymazávací podpora pro AXComboEdit (resetuje vazbu na data a nastaví selektor na prázdné).
        /// </summary>
        private void VymazCombo(AXComboEdit combo)
        {
            combo.Data = null;
            combo.Update();
        }

        /// <summary>
        /// Nastaví enum do combo pokud hodnota je definovaná (nebo null => nic).
        /// </summary>
        private void NastavEnumDoComba<TEnum>(AXComboEdit combo, int? hodnota) where TEnum : struct, Enum
        {
            // A stored int becomes a combo value only if it is a defined member of TEnum. A value
            // of null or an undefined number, such as 99 for an enum without a member 99, clears
            // the combo instead of showing a raw number.
            combo.Data = hodnota.HasValue && Enum.IsDefined(typeof(TEnum), hodnota.Value)
                ? (TEnum)Enum.ToObject(typeof(TEnum), hodnota.Value)
                : (object)null;
            combo.Update();
        }

        /// <summary>
        /// Handles the DataChanged event of the KategorizaceRizika control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void KategorizaceRizika_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum KategorizaceRizikaEnum
            if (zdroj.Data is KategorizaceRizikaEnum kategorizace_rizika_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].KategorizaceRizika = (int)kategorizace_rizika_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].KategorizaceRizika = (int)KategorizaceRizikaEnum.Nezadano;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the PracovniRezim control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PracovniRezim_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum PracovniRezimEnum
            if (zdroj.Data is PracovniRezimEnum pracovni_rezim_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].PracovniRezim = (int)pracovni_rezim_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].PracovniRezim = (int)PracovniRezimEnum.Nezadano;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the DuvodUkonceni control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DuvodUkonceni_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            if (zdroj.Data is DuvodUkonceniZamestnani duvod_ukonceni_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodUkonceni = duvod_ukonceni_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodUkonceni = DuvodUkonceniZamestnani.Nezadano;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the DuvodNeposkytnuti control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DuvodNeposkytnuti_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            if (zdroj.Data is DuvodNeposkytnutiPodpory duvod_neposkytnuti_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodNeposkytnuti = duvod_neposkytnuti_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DuvodNeposkytnuti = DuvodNeposkytnutiPodpory.Nezadano;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the PraceProbihaPrevazne control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PraceProbihaPrevazne_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum PraceProbihaPrevazneEnum
            if (zdroj.Data is PraceProbihaPrevazneEnum pp_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].PraceProbihaPrevazne = (int)pp_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].PraceProbihaPrevazne = (int)PraceProbihaPrevazneEnum.Nezadano;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the TypPP control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TypPP_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            var zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum DruhZamestnaniZamestnance
            if (zdroj.Data is DruhZamestnaniZamestnance druh_zamestnani_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZamestnani = druh_zamestnani_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZamestnani = DruhZamestnaniZamestnance.Pracovně_právní_vztah;
            }

            return;
        }

        /// <summary>
        /// Handles the DataChanged event of the DruhZamestnani control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DruhZamestnani_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((this.ZobrazenyZamestnanec < 0) || (this.ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            AXComboEdit? zdroj = sender as AXComboEdit;
            if (zdroj == null)
            {
                return; // Neplatný zdroj
            }

            // AXComboEdit wrapper pro enum DruhZamestnaniZamestnance
            if (zdroj.Data is DruhZamestnaniZamestnance druh_zamestnani_enum)
            {
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZamestnani = druh_zamestnani_enum;
            }
            else
            {
                // pokud je data null, tak nastav default hodnotu
                MojiZamestnanci[this.ZobrazenyZamestnanec].DruhZamestnani = DruhZamestnaniZamestnance.Pracovně_právní_vztah;
            }

            return;
        }

        /// <summary>
        /// Reflects any changes made to the selected cizi nositel stat.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CizNositel_Stat_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            // If no country is selected, or the selection is not a ZemeItem, an empty string is
            // stored as the country code instead of null.
            ZemeItem? Data = this.CizNositel_Stat.Data as ZemeItem;

            DatovyZaznam.CizNositel_Stat = Data?.Kod ?? string.Empty; ;
        }

        /// <summary>
        /// Reflects any changes made to the selected stat.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatVeStateRezidence_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            ZemeItem? Data = this.StatVeStateRezidence.Data as ZemeItem;

            DatovyZaznam.StatRezidentstvi = Data?.Kod ?? string.Empty;
        }

        /// <summary>
        /// Reflects any changes made to the selected stat.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatKteryDokladVydal_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            ZemeItem? Data = this.StatKteryDokladVydal.Data as ZemeItem;

            DatovyZaznam.StatKteryDokladVydal = Data?.Kod ?? string.Empty;
        }

        /// <summary>
        /// Reflects any changes made to the selected stat.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatPrislusnostiKCizimStatPredpisum_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            ZemeItem? Data = this.StatPrislusnostiKCizimStatPredpisum.Data as ZemeItem;
            DatovyZaznam.StatPrislusnostiKCizimStatPredpisum = Data?.Kod ?? string.Empty;
        }

        /// <summary>
        /// Reflects any changes made to the selected state.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void StatniObcanstvi_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            ZemeItem? Data = this.StatniObcanstvi.Data as ZemeItem;
            DatovyZaznam.StatniObcanstvi = Data?.Kod ?? string.Empty;
        }

        /// <summary>
        /// Reflects any changes made to the selected stát narození.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatNarozeni_DataChanged(object? sender, EventArgs e)
        {
            if (_plnimFormular)
            {
                return;
            }

            if ((ZobrazenyZamestnanec < 0) || (ZobrazenyZamestnanec >= MojiZamestnanci.Count))
            {
                return;
            }

            MujZamestnanec DatovyZaznam = MojiZamestnanci[this.ZobrazenyZamestnanec];
            ZemeItem? Data = this.StatNarozeni.Data as ZemeItem;
            DatovyZaznam.StatNarozeni = Data?.Kod ?? string.Empty;
        }

        /// <summary>
        /// Handles the Clicked event of the ButtonOdeslatPresVREP control.
        /// Odesílá REGZEC hlášení přes VREP (Vnější rozhraní pro elektronické podání).
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private async void ButtonOdeslatPresVREP_Clicked(object? sender, EventArgs e)
        {
            if (MojiZamestnanci.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrána žádná data", string.Empty,
                    AXDialogButtons.OK, AXDialogIcons.Warning);
                return;
            }

            // Only a TypZameru of zero or less produces a REGZEC report. Any other value makes the
            // click do nothing.
            if (TypZameru <= 0)
            {
                try
                {
                    XDocument? doc = VygenerujREGZEC();

                    if (doc != null)
                    {
                        // Připravím poznámku
                        string poznamka = string.Empty;
                        // The date is formatted with the current culture's calendar but a fixed
                        // day.month.year pattern. For example, 5 March gives "05.03.yyyy".
                        string datum_generovani = DateTime.Now.ToString("dd.MM.yyyy");

                        // AkcePodani values 1 to 4 each choose a note text. Any other value leaves
                        // the note empty, and the empty note is still used to find the new VREP
                        // record.
                        if (AkcePodani == 1)
                        {
                            poznamka = "Oznamení o nástupu do zaměstnání " + datum_generovani;
                        }
                        else if (AkcePodani == 2)
                        {
                            poznamka = "Oznamení o skončení zaměstnání " + datum_generovani;
                        }
                        else if (AkcePodani == 3)
                        {
                            poznamka = "Změna údajů  " + datum_generovani;
                        }
                        else if (AkcePodani == 4)
                        {
                            poznamka = "Storno   " + datum_generovani;
                        }

                        // Odeslání přes VREP
                        XmlDocument xml_doc = BLKomunikaceMzdy.ToXmlDocument(doc!);

                        // Zjistím poslední OID záznamu před odesláním, abych mohl najít nový záznam
                        int posledni_oid = DejPosledniOidVrepZpravy();

                        // Odešli ZPRÁVU PŘES VREP API
                        await BLKomunikaceMzdy.OdesliVREPZpravu(
                            TypVREPZpravy.ODESLANA_ZPRAVA,
                            null,
                            xml_doc,
                            null,
                            poznamka);

                        // Najdi nově vytvořený záznam a link ho na REGZEC
                        VrepZpravaReference? nova_zprava = NajdiNovouVrepZpravu(posledni_oid, poznamka);
                        // The REGZEC entry is saved in the sent state right after the awaited call
                        // returns, whether or not a matching VREP record was found. An exception
                        // from the send stops this save and is shown by the catches below.
                        UlozRegzecHlaseni(doc!, REGZECZpusobOdeslaniEnum.VREP, REGZECStavHlaseniEnum.ODESLANA_DATOVA_ZPRAVA, DejNazevRegzecSouboru(), null, nova_zprava?.Oid, nova_zprava?.CorrelationID);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // The wait form is hidden here because errors from generating or sending the
                    // report arrive as InvalidOperationException and are shown as a warning. Other
                    // exception types are shown by the general catch below.
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowDialogMessage(ex.Message, string.Empty,
                        AXDialogButtons.OK, AXDialogIcons.Warning);
                }
                catch (Exception ex)
                {
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// Handles the Clicked event of the ButtonOdeslatPresDS control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private async void ButtonOdeslatPresDS_Clicked(object? sender, EventArgs e)
        {
            try
            {
                if (MojiZamestnanci.Count == 0)
                {
                    SupervisorCore.ShowDialogMessage("Nejsou vybrána žádná data", string.Empty,
                        AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }

                if (TypZameru <= 0) // REGZEC
                {
                    try
                    {
                        XDocument? doc = VygenerujREGZEC();

                        if (doc != null)
                        {
                            // The file name carries only the month and the day, for example
                            // regzec_0305.xml. Two sends on the same day produce the same name.
                            string nazevSouboru = $"regzec_";
                            nazevSouboru += $"{DateTime.Now.ToString("MMdd")}";
                            nazevSouboru += ".xml";

                            // Konverze XDocument na byte[]
                            byte[] dataSouboru;

                            // XDocument do MemoryStream
                            using (MemoryStream ms = new())
                            {
                                // The document is saved into memory so that it can be sent as a
                                // byte attachment without writing a file to disk.
                                doc.Save(ms);
                                dataSouboru = ms.ToByteArray();
                            }

                            // The recipient data box ID is taken from the first statutory
                            // deduction with code "SP". If no such row exists, or its ID is null,
                            // nothing is sent and the user sees a warning instead.
                            string? ossz = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP")
                                .Select(x => x.IDDatoveSchranky).FirstOrDefault();

                            if (ossz is not null)
                            {
                                SupervisorCore.ShowWaitWindow("Odesílám hlášení REGZEC.", string.Empty);

                                List<byte[]> attachments = new() { dataSouboru };
                                List<string> attachmentsNazvyDOC_PDF = new() { nazevSouboru };
                                // The message subject uses the invariant culture, so the date is
                                // always eight digits, for example 05032025.
                                string datovaZprava = $"REGZEC - Akce {AkcePodani} - {DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture)}";

                                bool odeslano = await BLKomunikaceMzdy.PosliDatovouZpravu(
                                    ossz,
                                    datovaZprava,
                                    attachmentsNazvyDOC_PDF,
                                    attachments);

                                // The wait window is closed before the result dialog appears so
                                // that it does not cover the dialog.
                                SupervisorCore.HideWaitForm();

                                if (odeslano)
                                {
                                    // The report is saved as sent only when the data box call
                                    // reports success. A failed send saves nothing.
                                    UlozRegzecHlaseni(doc!, REGZECZpusobOdeslaniEnum.Datova_schranka, REGZECStavHlaseniEnum.ODESLANA_DATOVA_ZPRAVA, nazevSouboru);

                                    SupervisorCore.ShowDialogMessage("Hlášení změn bylo odesláno.", string.Empty,
                                                                     AXDialogButtons.OK, AXDialogIcons.Info);
                                }
                                else
                                {
                                    SupervisorCore.ShowDialogMessage("Hlášení změn nebylo odesláno.", string.Empty,
                                                                     AXDialogButtons.OK, AXDialogIcons.Warning);
                                }
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", string.Empty,
                                    AXDialogButtons.OK, AXDialogIcons.Warning);
                            }
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // HideWaitForm is called here and again in the finally block. This path
                        // closes the wait window before the warning dialog is shown.
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage(ex.Message, string.Empty,
                            AXDialogButtons.OK, AXDialogIcons.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Any other exception is shown by the outer catch. The finally block makes sure
                // the wait window never stays open after the handler ends, whichever path it
                // takes.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Handles the CustomCriteria event of the ZamestnanecHledacek control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomCriteriaEventArgs"/> instance containing the event data.</param>
        private void ZamestnanecHledacek_CustomCriteria(object? sender, Torravio.Framework.CustomCriteriaEventArgs e)
        {
        }

        /// <summary>
        /// Handles the DataChanged event of the ZamestnanecHledacek control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ZamestnanecHledacek_DataChanged(object? sender, EventArgs e)
        {
            // Choosing an employee in the finder copies the employee's personal number into
            // ZamestnanecCislo. Clearing the finder also clears the number.
            if (this.ZamestnanecHledacek.Data is Zamestnanec data)
            {
                this.ZamestnanecCislo.Data = data.OsobniCislo;
            }
            else
            {
                this.ZamestnanecCislo.Data = null;
            }
        }

        /// <summary>
        /// Handles the DataChanged event of the VyplacenoVPlneVysi control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void VyplacenoVPlneVysi_DataChanged(object? sender, EventArgs e)
        {
            if (this.ZobrazenyZamestnanec >= 0)
            {
                // The sender must be an AXCheckBoxControl whose Data holds a bool. A null Data
                // value throws at this cast.
                this.MojiZamestnanci[this.ZobrazenyZamestnanec].VyplacenoVPlneVysi = (bool)((AXCheckBoxControl)sender!).Data!;
            }
        }

        /// <summary>
        /// Handles the DataChanged event of the NaleziOdstupne control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NaleziOdstupne_DataChanged(object? sender, EventArgs e)
        {
            // All severance-related inputs are enabled or disabled together, following this
            // checkbox.
            if (((AXCheckBoxControl)sender!).Checked == true)
            {
                this.OdstupnePar67Odst1.Enabled = true;
                this.OdstupnePar67Odst2.Enabled = true;
                this.Odchodne.Enabled = true;
                this.Odbytne.Enabled = true;
                this.VyplacenoVPlneVysi.Enabled = true;
            }
            else
            {
                this.OdstupnePar67Odst1.Enabled = false;
                this.OdstupnePar67Odst2.Enabled = false;
                this.Odchodne.Enabled = false;
                this.Odbytne.Enabled = false;
                this.VyplacenoVPlneVysi.Enabled = false;
            }

            // The checkbox state is written to the record only when an employee index is set. The
            // control states above are switched either way.
            if (this.ZobrazenyZamestnanec >= 0)
            {
                this.MojiZamestnanci[this.ZobrazenyZamestnanec].NaleziOdstupne = (bool)((AXCheckBoxControl)sender).Data!;
            }
        }

        /// <summary>
        /// Handles the DataChanged event of the MalehoRozsahuZamestnani control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MalehoRozsahuZamestnani_DataChanged(object? sender, EventArgs e)
        {
            if (this.ZobrazenyZamestnanec >= 0)
            {
                this.MojiZamestnanci[this.ZobrazenyZamestnanec].MalehoRozsahuZamestnani = (bool)((AXCheckBoxControl)sender!).Data!;
            }
        }

        /// <summary>
        /// Handles the Clicked event of the PredchazejiciZamestnanec control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PredchazejiciZamestnanec_Clicked(object? sender, EventArgs e)
        {
            // The index moves back only when the employee is not already the first. The data
            // source and the insurance period table are then rebound to the newly shown record
            // before ZmenaDatZamestnanec runs.
            if (this.ZobrazenyZamestnanec > 0)
            {
                this.ZobrazenyZamestnanec--;
                this.datasource2.Data = this.MojiZamestnanci[this.ZobrazenyZamestnanec];
                this.TabulkaDobaPojistneho.Data = this.MojiZamestnanci[this.ZobrazenyZamestnanec].DobyPojisteni;
                this.NasledujiciZamestnanec.Enabled = true;

                ZmenaDatZamestnanec();
            }

            if (this.ZobrazenyZamestnanec == 0)
            {
                // Hmatám, abych synchronně změnil vlastnost
                // Jinak lze vyřešit asynchronně
                SynchronizingObject.BeginInvoke(new Action(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(200);
                    this.NasledujiciZamestnanec.Enabled = true;
                    this.PredchazejiciZamestnanec.Enabled = false;
                }), null);
            }
        }

        /// <summary>
        /// Handles the Clicked event of the NasledujiciZamestnanec control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NasledujiciZamestnanec_Clicked(object? sender, EventArgs e)
        {
            // The index moves forward only while a next employee exists. With a single employee
            // the index stays at 0 and the end-of-list branch below runs at once.
            if (this.ZobrazenyZamestnanec < this.MojiZamestnanci.Count - 1)
            {
                this.ZobrazenyZamestnanec++;
                this.datasource2.Data = this.MojiZamestnanci[this.ZobrazenyZamestnanec];
                this.TabulkaDobaPojistneho.Data = this.MojiZamestnanci[this.ZobrazenyZamestnanec].DobyPojisteni;
                this.PredchazejiciZamestnanec.Enabled = true;

                ZmenaDatZamestnanec();
            }

            if (this.ZobrazenyZamestnanec == this.MojiZamestnanci.Count - 1)
            {
                // Hmatám, abych synchronně změnil vlastnost
                // Jinak lze vyřešit asynchronně
                SynchronizingObject.BeginInvoke(new Action(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(200);
                    this.NasledujiciZamestnanec.Enabled = false;
                    this.PredchazejiciZamestnanec.Enabled = true;
                }), null);
            }
        }
    }
}
