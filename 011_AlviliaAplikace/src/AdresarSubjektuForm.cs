/*
 * Builds a generic directory form for a Subjekt type and adds a bulk e-mail action to its menu.
 * The action gathers unique, non-blank default e-mail addresses from the selected rows and passes
 * them to SupervisorCore.SendEmail. Rows whose address is not loaded have their keys collected,
 * and those addresses are then fetched in a single query. ZahrnoutSubjekty maps the form's type
 * argument to a subject filter value.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class AdresarSubjektuForm<T> : FormKniha<T>
        where T : Subjekt
    {
        AXMenuButton TlacitkoHromadnePosty;

        public AdresarSubjektuForm(AXFormTask task = null)
            : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // The button is added after the base menu is generated, and the field keeps it so it
            // can be enabled on the next line.
            TlacitkoHromadnePosty = PridejTlacitkoAkce("Hromadný email", TlacitkoHromadnePosty_Clicked, "outlook%20inspired/mailmerge");

            TlacitkoHromadnePosty.Enabled = true;
        }

        private async void ZobrazitSaldoSubjektu_Clicked(object sender, EventArgs e)
        {
            var idSubjektu = this.FocusedDataObject?.GetValue<int?>("Oid");
            if (idSubjektu > 0)
            {
                var aplikaceForm = await new SestavaSaldoOperativni().RunEx();
                if (aplikaceForm is FormSestavaSaldoOperetivni postover)
                {
                    postover.NastavSubjekt(idSubjektu);
                    postover.Show();
                }
            }
            else
                SupervisorCore.ShowDialogMessage("Není označen žádný subjekt");
        }

        private void TlacitkoHromadnePosty_Clicked(object sender, EventArgs e)
        {
            const string fieldName = "VychoziEmail.ThisString";
            var emails = new List<string>();
            var keytobeloaded = new List<int>();
            // Loaded rows give their address directly, and unloaded rows only add their key. For
            // example, three selected rows holding "a", "a" and a blank value give the single
            // address "a".
            foreach (AXViewRecord row in this.Tabulka.SelectedDataObjects)
            {
                if (row.IsPropertyLoaded(fieldName))
                {
                    var emailAddress = row.GetValue<string>(fieldName);
                    if (!string.IsNullOrWhiteSpace(emailAddress) && !emails.Contains(emailAddress))
                        emails.Add(emailAddress);
                }
                else
                    keytobeloaded.Add((int)row.Key);
            }

            // The query runs only when at least one row lacked the field. It filters Subjekt by
            // Oid against the collected keys and applies the same blank and duplicate checks, so
            // queried addresses follow the loaded ones.
            if (keytobeloaded.Count > 0)
                foreach (var emailAddress in this.DataSpace.Query<Subjekt>().Where(x => keytobeloaded.Contains(x.Oid)).Select(x => x.VychoziEmail.ThisString))
                    if (!string.IsNullOrWhiteSpace(emailAddress) && !emails.Contains(emailAddress))
                        emails.Add(emailAddress);

            // No mail is started when no usable address was found.
            if (emails.Count > 0)
            {
                SupervisorCore.SendEmail(emails);
            }
        }

        public SestavaSubjektuEnum ZahrnoutSubjekty
        {
            // The comparison matches the exact type, so a type derived from Firma but not Firma
            // itself falls through to VsechnySubjekty. For example, Osoba gives FirmaOsoby and
            // Subjekt gives VsechnySubjekty.
            get => typeof(T) == typeof(Firma) ? SestavaSubjektuEnum.Firma : typeof(T) == typeof(Pobocka) ? SestavaSubjektuEnum.Pobocka :
                typeof(T) == typeof(Osoba) ? SestavaSubjektuEnum.FirmaOsoby : SestavaSubjektuEnum.VsechnySubjekty;
        }
    }
}
