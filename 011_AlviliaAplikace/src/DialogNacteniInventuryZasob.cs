/*
 * Collects the choices for loading an inventory stock list: warehouse, product conditions, sort
 * order, nonzero-balance and prefill options, and a cutoff date. Each control writes its value
 * back into a public property or field (VybranySklad, RazeniInventury, PouzeNenulove,
 * DoplnitSkutecnost, odeDne) through its change handler. Init sets the warehouse, prefill and date
 * controls from values the caller assigned beforehand. The load button reads the warehouse and
 * date once more and closes with an OK result, after which the caller reads those members.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class DialogNacteniInventuryZasob : FormSestavaTyp1<Produkt>
    {
        AXLookUpControl skladyLookup;
        private Sklad _vybranySklad;

        public RazeniInventuryEnum RazeniInventury { get; set; }

        public DialogNacteniInventuryZasob()
        {
        }

        public override bool? DecideIsDialog()
        {
            return true;
        }

        protected override void Init()
        {
            base.Init();

            IsNested = true;
            skladyLookup = new AXLookUpControl(this, "skladyLookup");
            skladyLookup.Caption = "Sklad";
            skladyLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Sklad));
            skladyLookup.DataMemberInfo = new AXMemberInfo(typeof(Sklad));
            skladyLookup.DataChanged += SkladyLookup_DataChanged;
            skladyLookup.AlwaysEditable = true;
            // A warehouse the caller set before Init appears preselected.
            if (VybranySklad != null)
            {
                skladyLookup.Data = VybranySklad;
            }
            this.Add(skladyLookup);


            // Product filter conditions offered to the user, each added with the Where variant.
            Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktKod", "Kod", "Kód produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Nazev", "Název produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "MS", "MS", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Typ", "Typ produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Dodavatel", "Dodavatel", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Vyrobce>("Vyrobce", "Vyrobce", "Výrobce", Forms.VariantaPodminkySestavyEnum.Where);

            // Sort choice with two options; Radio_SelectedIndexChanged turns its index into
            // RazeniInventury.
            this.PridejRadio("razeniVyberu", "Řadit vybraná data", new string[] { "Dle skladu a kódu produktu", "Dle skladu a názvu produktu" }).SelectedIndexChanged += Radio_SelectedIndexChanged;

            // Matches the checkbox below, which also starts checked, so the property and the
            // control agree before any change.
            PouzeNenulove = true;

            checkPouzeNenuloveZustatky = new AXCheckBoxControl(this)
            {
                Name = "checkPouzeNenuloveZustatky",
                Checked = true,
                Caption = "Pouze položky s nenulovým zůstatkem"
            };
            checkPouzeNenuloveZustatky.DataChanged += CheckPouzeNenuloveZustatky_DataChanged;
            this.Add(checkPouzeNenuloveZustatky);

            checkDoplnitSkutecnost = new AXCheckBoxControl(this)
            {
                Name = "checkDoplnitSkutecnost",
                Checked = true,
                Caption = "Předvyplnit skutečnost dle evidence"
            };
            checkDoplnitSkutecnost.DataChanged += CheckDoplnitSkutecnost_DataChanged;
            // Only an explicit false from the caller disables the checkbox; null becomes false on
            // the next line but leaves it enabled, so a caller's false locks prefill off while
            // null lets the user turn it on.
            if(DoplnitSkutecnost == false)
            {
                checkDoplnitSkutecnost.Enabled = false;
            }
            DoplnitSkutecnost = DoplnitSkutecnost ?? false;
            // Replaces the Checked = true from the initializer, so the initial state follows the
            // property.
            checkDoplnitSkutecnost.Checked = DoplnitSkutecnost.Value;
            this.Add(checkDoplnitSkutecnost);

            ButtonImport = new AXButtonDataField(this)
            {
                Name = "ButtonImport",
                Caption = "Načti"
            };

            this.Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            ShowDeleteButton = false;
            ShowOKButton = true;

            dateEditOdeDne = new AXDateTimeDataField(this, "dateEditOdeDne");
            dateEditOdeDne.Caption = "Poslední inventura před datem";
            // Starts empty unless the caller set odeDne before Init.
            dateEditOdeDne.Data = null;
            if (odeDne != null)
            {
                dateEditOdeDne.Data = odeDne;
            }
            dateEditOdeDne.DataChanged += DateEditOdeDne_DataChanged;
            Add(dateEditOdeDne);
        }
        public DateTime? odeDne;
        private AXDateTimeDataField dateEditOdeDne;
        private void DateEditOdeDne_DataChanged(object sender, EventArgs e)
        {
            // Anything other than a DateTime, such as a cleared field, resets odeDne to null.
            object data = dateEditOdeDne.Data;
            if(data is DateTime)
            {
                DateTime result = (DateTime)data;
                odeDne = (DateTime?)result;
            }
            else
            {
                odeDne = null;
            }

        }

        private void SkladyLookup_DataChanged(object sender, EventArgs e)
        {
            // Clearing the lookup leaves VybranySklad at the last warehouse picked.
            if (skladyLookup?.Data is Sklad s)
            {
                VybranySklad = s;
            }
        }

        private AXButtonDataField ButtonImport;
        private AXCheckBoxControl checkPouzeNenuloveZustatky;
        private AXCheckBoxControl checkDoplnitSkutecnost;

        public Sklad VybranySklad
        {
            get => _vybranySklad;
            set => _vybranySklad = value;
        }
        private void CheckDoplnitSkutecnost_DataChanged(object sender, EventArgs e)
        {
            DoplnitSkutecnost = checkDoplnitSkutecnost.Checked;
        }

        private void CheckPouzeNenuloveZustatky_DataChanged(object sender, EventArgs e)
        {
            PouzeNenulove = checkPouzeNenuloveZustatky.Checked;
        }

        private void Radio_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is AXRadioEdit)
            {
                // Index 1 sorts by name, any other index by code; the default is whatever
                // RazeniInventury already held.
                if (((AXRadioEdit)sender).SelectedIndex == 1)
                {
                    RazeniInventury = RazeniInventuryEnum.Nazev;
                }
                else
                {
                    RazeniInventury = RazeniInventuryEnum.Kod;
                }
            }
        }

        /// <summary>
        /// Vrací titulek dialogu.
        /// </summary>
        public override string GetCaption()
        {
            return "Načtení soupisu zásob";
        }

        /// <summary>
        /// Serialized under the local name of the runtime type, so a subclass is serialized under
        /// its own name.
        /// </summary>
        public override string SerializationType => this.GetType().GetLocalName();

        public bool PouzeNenulove { get; set; }

        public bool? DoplnitSkutecnost { get; set; }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // The controls are read again at click time; a value that is not a warehouse leaves
            // the previous VybranySklad in place.
            if (skladyLookup.Data is Sklad)
            {
                VybranySklad = (Sklad)skladyLookup.Data;
            }
            // A cleared date field gives null here.
            odeDne = (DateTime?)dateEditOdeDne.Data;
            // The caller loads the list on OK, as after the dialog's OK button.
            this.AXDialogResult = SupervisorCore.AXDialogResultEnum.OK;
            this.Close(true);
        }

        private bool _vybratOK;
        private string nazevObsahuje;

        public bool vybratOK
        {
            get => _vybratOK;
            set => _vybratOK = value;
        }

        public string NazevObsahuje
        {
            get => nazevObsahuje;
            set => nazevObsahuje = value;
        }
    }
}
