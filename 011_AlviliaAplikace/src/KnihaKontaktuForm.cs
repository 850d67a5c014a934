/*
 * Builds a contact book form over KontakBase with a bulk e-mail action. The action collects
 * unique, non-blank addresses from the selected rows and fetches the rest in one query before
 * handing the list to SupervisorCore.SendEmail.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class KnihaKontaktuForm : FormKniha<KontakBase>
    {
        AXMenuButton TlacitkoHromadnePosty;
        public KnihaKontaktuForm(AXFormTask task = null)
            : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoHromadnePosty = PridejTlacitkoAkce("Hromadný email", TlacitkoHromadnePosty_Clicked, "Mail");

            TlacitkoHromadnePosty.Enabled = true;
        }

        private void TlacitkoHromadnePosty_Clicked(object sender, EventArgs e)
        {
            // Loaded rows use the contact's own ThisString as the address. Unloaded rows are
            // looked up as Subjekt by Oid, and that subject's default e-mail is taken, so the two
            // paths read different sources.
            const string fieldName = "ThisString";
            var emails = new List<string>();
            var keytobeloaded = new List<int>();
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

            // The list keeps first-seen order: addresses from loaded rows come first, then queried
            // ones, and duplicates across both are dropped.
            if (keytobeloaded.Count > 0)
                foreach (var emailAddress in this.DataSpace.Query<Subjekt>().Where(x => keytobeloaded.Contains(x.Oid)).Select(x => x.VychoziEmail.ThisString))
                    if (!string.IsNullOrWhiteSpace(emailAddress) && !emails.Contains(emailAddress))
                        emails.Add(emailAddress);

            // When nothing usable was collected, no mail is started.
            if (emails.Count > 0)
            {
                SupervisorCore.SendEmail(emails);
            }
        }
    }
}
