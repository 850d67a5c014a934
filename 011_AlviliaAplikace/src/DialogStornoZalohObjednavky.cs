/*
 * Shows the number, Eshop number and customer of an order as read-only text, a memo with
 * popisZaloh, a three-way radio choice for the advance, and the Stornovat and Přerušit buttons.
 * The caller must fill objednavkaCislo, objednavkaHSObj, objednavkaOdberatel, popisZaloh and
 * jakstorno before Init, because Init copies them into the controls only once. Both buttons close
 * the form, but only Stornovat sets stornovat. Afterwards the caller reads stornovat and zpusob,
 * which is derived from the radio index.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class DialogStornoZalohObjednavky : Forms.FormKlasik
    {
        private AXButtonDataField ButtonPresusit;
        private AXButtonDataField ButtonStorno;
        private AXRadioEdit RadioEDitTypImportu;
        private AXMemoDataField MemoZalohaPopis;
        private AXTextDataField TxtObjednavkaCislo;
        private AXTextDataField TxtObjednavkaHsObj;
        private AXTextDataField TxtObjednavkaOdberatel;
        /// <summary>
        /// An empty or whitespace value, including the default "", hides and disables the radio
        /// group in Init.
        /// </summary>
        public string popisZaloh="";
        /// <summary>
        /// This sets the initial radio selection. Its numeric value is used directly as the item
        /// index: 0, 1 and 2 map to the three items in the order they are added.
        /// </summary>
        public Doklad.ZpusobStornaZalohyEnum jakstorno;
        public bool stornovat;
        public string objednavkaCislo;
        public string objednavkaHSObj;
        public string objednavkaOdberatel;

        public DialogStornoZalohObjednavky(AXFormTask task = null)
            : base(task)
        {
        }
        protected override void Init()
        {
            base.Init();
            this.TxtObjednavkaCislo = new AXTextDataField(this, "TxtObjednavkaCislo");
            this.TxtObjednavkaCislo.Caption = "Objednávka";
            // string.Format turns a null objednavkaCislo into an empty string. The two fields
            // below receive the raw value, which may be null.
            this.TxtObjednavkaCislo.Data = string.Format("{0}", objednavkaCislo);
            this.TxtObjednavkaCislo.ReadOnly = true;
            this.Add(this.TxtObjednavkaCislo);
            this.TxtObjednavkaHsObj = new AXTextDataField(this, "TxtObjednavkaHsObj");
            this.TxtObjednavkaHsObj.Caption = "Číslo Eshop";
            this.TxtObjednavkaHsObj.Data = objednavkaHSObj;
            this.TxtObjednavkaHsObj.ReadOnly = true;
            this.Add(this.TxtObjednavkaHsObj);
            this.TxtObjednavkaOdberatel = new AXTextDataField(this, "TxtObjednavkaOdberatel");
            this.TxtObjednavkaOdberatel.Caption = "Odběratel";
            this.TxtObjednavkaOdberatel.Data = objednavkaOdberatel;
            this.TxtObjednavkaOdberatel.ReadOnly = true;
            this.Add(this.TxtObjednavkaOdberatel);
            this.RadioEDitTypImportu = new AXRadioEdit(this, "RadioEDitTypAkce");
            this.RadioEDitTypImportu.Caption = "Varianta storna zálohy";
            this.RadioEDitTypImportu.AlwaysEditable = true;
            // The item order matters because zpusob maps the index back to the enum: index 0 gives
            // 0, index 1 gives 1, and any other index gives 2.
            this.RadioEDitTypImportu.Items.AddRange(new string[]
            {
                "Ponechat zálohu",
                "Vynulovat zálohu",
                "Vytvořit storno zálohy"
            }.ToList<string>());
            this.Add(this.RadioEDitTypImportu);
            // The index is set after the items exist, so it points to a real item when jakstorno
            // is 0, 1 or 2.
            this.RadioEDitTypImportu.SelectedIndex = (int?)this.jakstorno;
            this.ButtonStorno = new AXButtonDataField(this, null)
            {
                Name = "ButtonStorno",
                Caption = "Stornovat"
            };
            this.ButtonStorno.Clicked += new EventHandler(this.ButtonStorno_Clicked);
            this.Add(this.ButtonStorno);
            this.ButtonPresusit = new AXButtonDataField(this, null)
            {
                Name = "ButtonPresusit",
                Caption = "Přerušit"
            };
            this.ButtonPresusit.Clicked += new EventHandler(this.ButtonPresusit_Clicked);
            this.Add(this.ButtonPresusit);
            MemoZalohaPopis = new AXMemoDataField(this, "MemoZalohaPopis");
            MemoZalohaPopis.Caption = "Zálohy";
            MemoZalohaPopis.Data = popisZaloh;
            Add(MemoZalohaPopis);
            // A hidden radio group keeps the index it got from jakstorno, so zpusob still returns
            // a value from it.
            if (String.IsNullOrWhiteSpace(popisZaloh))
            {
                RadioEDitTypImportu.Visible = false;
                RadioEDitTypImportu.Enabled = false;
            }
        }

        /// <summary>
        /// This reads the control, so it is meaningful only after Init. For example, index 0 gives
        /// 0 and index 1 gives 1. With no selection (null), GetValueOrDefault returns 0 but
        /// HasValue is false, so the first test fails, the second test fails, and the result is 2.
        /// </summary>
        public Doklad.ZpusobStornaZalohyEnum zpusob
        {
            get
            {
                Doklad.ZpusobStornaZalohyEnum operace = (Doklad.ZpusobStornaZalohyEnum)0;
                int? selectedIndex = this.RadioEDitTypImportu.SelectedIndex;
                int num = 0;
                if (selectedIndex.GetValueOrDefault() == num & selectedIndex.HasValue)
                {
                    operace = (Doklad.ZpusobStornaZalohyEnum)0;
                }
                else
                {
                    selectedIndex = this.RadioEDitTypImportu.SelectedIndex;
                    if (selectedIndex.GetValueOrDefault() == 1)
                    {
                        operace = (Doklad.ZpusobStornaZalohyEnum)1;
                    }
                    else
                    {
                        operace = (Doklad.ZpusobStornaZalohyEnum)2;
                    }
                }
                return operace;
            }
        }

        public override string GetCaption()
        {
            return "Storno objednávky";
        }
        public override string SerializationType
        {
            get
            {
                return base.SerializationType;
            }
        }

        private void ButtonStorno_Clicked(object sender, EventArgs e)
        {
            this.stornovat = true;
            this.Close(true, false);
        }

        /// <summary>
        /// Closes the form and leaves stornovat false, so the caller can tell an abort from a
        /// Stornovat click.
        /// </summary>
        private void ButtonPresusit_Clicked(object sender, EventArgs e)
        {
            this.Close(true, false);
        }
    }
}
