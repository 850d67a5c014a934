/*
 * Limits the bank-account lookup on a received advance to the accounts of the advance's subject.
 * When an account is picked, its fields are copied into the control's current account, or into a
 * new one in the form's session, instead of linking the picked object itself.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZalohaDosla))]
    public class ChovaniZalohyDosle : ChovaniDokladu
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            switch (jakoClen)
            {
                case nameof(ZalohaDosla.BankovniUcet):
                    {
                        if (data is ZalohaDosla zo)
                        {
                            if (zo.Subjekt == null)
                            {
                                // The criterion 0=1 is never true, so the lookup stays empty until
                                // a subject is set.
                                info.Criteria = BinaryOperator.Parse("0=1");
                            }
                            else
                            {
                                // Matches each account's Subjekt.Oid with the advance's subject.
                                info.Criteria = new BinaryOperator(nameof(BankovniUcet.Subjekt) + "." + nameof(Subjekt.Oid), zo.Subjekt.Oid);
                            }
                        }
                        // The copy handler is attached whatever type the data is, even when no
                        // criteria were set above.
                        info.CustomLookedUpObject += Info_CustomLookedUpObject;
                        break;
                    }
            }

            // The base is called after the criteria and handler are set.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        private void Info_CustomLookedUpObject(HledacekInfo info, CustomLookedUpValueArgs e)
        {
            // Runs only when the picked value is a BankovniUcet and the lookup control provides
            // data.
            if (e.VyhledanaHodnota is BankovniUcet bu && info.Control is IAXDataProvider dp)
            {
                BankovniUcet bu1;
                if (dp.Data is BankovniUcet bu2)
                {
                    bu1 = bu2;
                }
                else
                {
                    // The new account is created in the form's data space, which is cast to
                    // Session.
                    bu1 = new BankovniUcet((Session)info.Control.Form.DataSpace);
                }

                if (bu1 != null)
                {
                    // Only the number, bank code, bank, IBAN, BIC and the VAT-register flag are
                    // copied from the picked account.
                    bu1.Cislo = bu.Cislo;
                    bu1.KodBanky = bu.KodBanky;
                    bu1.Banka = bu.Banka;
                    bu1.IBAN = bu.IBAN;
                    bu1.BIC = bu.BIC;
                    bu1.ZverejnenVRegistruPlatcuDPH = bu.ZverejnenVRegistruPlatcuDPH;
                    // After copying, the account is refreshed and validated. It is then returned
                    // as the passed value, and Handled is set so the lookup uses the copy.
                    bu1.ThisStringChanged();

                    bu1.ForceObjectValidation();
                    e.PredanaHodnota = bu1;
                    e.Handled = true;
                }
            }
        }
    }
}
