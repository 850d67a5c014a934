/*
 * Form that starts a recalculation of stock prices, either for all stock items or for one chosen
 * product. Init builds the controls and wires the handlers. The variant combo enables the product
 * lookup and the protocol checkbox, and the checkbox in turn enables the warehouse-group lookup.
 * The "..." link on the file field opens a save dialog that fills in the protocol path. After a
 * confirmation, the button sends one product's Oid, with optional protocol codes, to
 * BLSklady.PrepoctiSkladoveCenyMesicniCore, or calls BLSkladyCore.PrepoctiSkladoveCeny for
 * everything. Both the handlers and the button compare the combo's text against the literal item
 * strings, so renaming an item means changing those comparisons too.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class PrepocetSkladovychCenForm : FormKlasik
{
    private AXMemoDataField MemoDataFieldProtokol;
    private AXTextDataField TxtBoxJmenoSouboru;
    private AXTextDataField TxtBoxPolozka;
    private AXTextDataField TxtBoxSklad;
    private AXComboEdit comboVariantaVseJedna;
    private AXCheckBoxControl checkBoxProtokol;
    private AXLookUpControl polozkaLookUp;
    private AXLookUpControl skupinaSkladuLookUp;

    public PrepocetSkladovychCenForm(Torravio.Framework.AXFormTask task = null)
        : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();
        var button1 = new AXButtonDataField(this, "opravaButton");
        button1.Caption = "Přepočti skladové ceny";
        Add(button1);
        button1.Clicked += opravaButton_Clicked;

        MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
        MemoDataFieldProtokol.Caption = "Protokol";
        Add(MemoDataFieldProtokol);
        // No name is passed to the constructor. The name is set in the initializer instead, and
        // the data type is fixed to string just below.
        TxtBoxPolozka = new AXTextDataField(this, null)
                        {
                            Name = "TxtBoxPolozka",
                            Caption = "Kód produktu"
                        };
        TxtBoxPolozka.SetDataType(typeof(string));
        TxtBoxPolozka.Data = "";
        TxtBoxPolozka.AlwaysEditable = true;
        Add(TxtBoxPolozka);
        TxtBoxSklad = new AXTextDataField(this, null)
                      {
                          Name = "TxtBoxSklad",
                          Caption = "Kód skladu"
                      };
        TxtBoxSklad.SetDataType(typeof(string));
        TxtBoxSklad.Data = "";
        TxtBoxSklad.AlwaysEditable = true;
        Add(TxtBoxSklad);
        TxtBoxJmenoSouboru = new AXTextDataField(this, null)
                             {
                                 Name = "TxtBoxJmenoSouboru",
                                 Caption = "Soubor k uložení protokolu"
                             };
        // With the hypertext setting and the lookup button type, the field shows a "..." button.
        // That button raises LinkOpened, which is handled by TxtBoxJmenoSouboru_LinkOpened.
        TxtBoxJmenoSouboru.IsHypertext = true;
        TxtBoxJmenoSouboru.HyperlinkType = AXControl.HyperlinkButtonTypeEnum.Lookup;
        TxtBoxJmenoSouboru.HyperlinkText = "...";
        TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
        Add(TxtBoxJmenoSouboru);

        comboVariantaVseJedna = new AXComboEdit(this, "comboVariantaVseJedna")
                                {
                                    Caption = "Varianta přepočtu",
                                    Enabled = true
                                };
        comboVariantaVseJedna.Items.Add("Všechny skladové položky");
        comboVariantaVseJedna.Items.Add("Pouze jedna položka");
        Add(comboVariantaVseJedna);
        // The default is set before DataChanged is subscribed, so this assignment cannot run
        // ComboVariantaVseJedna_DataChanged. The explicit Enabled = false settings below reproduce
        // the "all items" state that the handler would produce.
        comboVariantaVseJedna.Data = "Všechny skladové položky";
        comboVariantaVseJedna.DataChanged += ComboVariantaVseJedna_DataChanged;
        polozkaLookUp = new AXLookUpControl(this, "polozkaLookUp")
                        {
                            Caption = "Produkt",
                            Enabled = true
                        };
        polozkaLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Produkt));
        polozkaLookUp.AlwaysEditable = true;
        Add(polozkaLookUp);
        polozkaLookUp.Enabled = false;
        checkBoxProtokol = new AXCheckBoxControl(this, "checkBoxProtokol")
                           {
                               Caption = "Uložit protokol o přepočetu",
                               Enabled = true,
                               Checked = false
                           };

        Add(checkBoxProtokol);
        checkBoxProtokol.Enabled = false;
        checkBoxProtokol.DataChanged += CheckBoxProtokol_DataChanged;
        skupinaSkladuLookUp = new AXLookUpControl(this, "skupinaSkladuLookUp")
                              {
                                  Caption = "Pro skladovou skupinu",
                                  Enabled = true
                              };
        skupinaSkladuLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(SkupinaSkladu));
        skupinaSkladuLookUp.AlwaysEditable = true;
        skupinaSkladuLookUp.Enabled        = false;
        Add(skupinaSkladuLookUp);
        comboVariantaVseJedna.Click();
    }

    private void CheckBoxProtokol_DataChanged(object sender, EventArgs e)
    {
        // Only a boolean true enables the warehouse-group lookup. False, null or any other value
        // disables it.
        if (checkBoxProtokol.Data is bool b && b)
        {
            skupinaSkladuLookUp.Enabled =  true;
        }
        else
        {
            skupinaSkladuLookUp.Enabled =  false;  
        }
    }

    private void ComboVariantaVseJedna_DataChanged(object sender, EventArgs e)
    {
        // Single-product mode turns on the product lookup and the protocol checkbox and resets the
        // checkbox to unticked. The group lookup is disabled directly here, so this does not
        // depend on the checkbox handler running.
        if (comboVariantaVseJedna.Data.ToString() == "Pouze jedna položka")
        {
            skupinaSkladuLookUp.Enabled = false;
            polozkaLookUp.Enabled = true;
            checkBoxProtokol.Enabled = true;
            checkBoxProtokol.Data = false;
            polozkaLookUp.Enabled = true;
        }
        else
        {
            // Any other combo text counts as "all items". The product lookup, the checkbox and the
            // group lookup are all disabled, and the checkbox is cleared.
            skupinaSkladuLookUp.Enabled = false;
            polozkaLookUp.Enabled = false;
            checkBoxProtokol.Enabled = false;
            checkBoxProtokol.Data = false;
            polozkaLookUp.Enabled = false;
        }
    }

    private void TxtBoxJmenoSouboru_LinkOpened(object sender,
                                               EventArgs      e)
    {
        // The dialog suggests a default file name with an xlsx extension. Only an OK result stores
        // the chosen path in the field, and cancelling leaves the previous value.
        using var saveFileDialog1 =
            new System.Windows.Forms.SaveFileDialog();
        saveFileDialog1.FileName      = "Protokol_přepočtu_cen";
        saveFileDialog1.AddExtension  = true;
        saveFileDialog1.DefaultExt    = "xlsx";
        if (saveFileDialog1.ShowDialog() ==
            System.Windows.Forms.DialogResult.OK)
        {
            TxtBoxJmenoSouboru.Data = saveFileDialog1.FileName;
        }
    }

    private void opravaButton_Clicked(object sender, EventArgs e)
    {
        // Nothing runs unless the user confirms the warning with OK.
        var odpoved = SupervisorCore.ShowDialogMessage(
            "Úlohu lze bezpečně spouštět pouze v době, kdy se nepracuje se skladovými doklady.\r\nPřejete si úlohu opravdu spustit?",
            "Upozornění",
            SupervisorCore.AXDialogButtons.OKCancel,
            SupervisorCore.AXDialogIcons.Exclamation);
        if (odpoved == SupervisorCore.AXDialogResultEnum.OK)
        {
            if (comboVariantaVseJedna.Data.ToString() == "Pouze jedna položka" )
            {

                     
                Produkt polozka = null;
                
                // If the lookup holds anything other than a Produkt, polozka stays null, and the
                // user sees a message before the method returns.
                if ( polozkaLookUp.Data is Produkt) 
                polozka = (Produkt)polozkaLookUp.Data;
                if(polozka == null)
                {
                    SupervisorCore.ShowDialogMessage("Nezadáná položka k přepočtu");
                    return;
                }

                // The price-list and group codes stay empty unless the protocol box is ticked and
                // both a file path and a warehouse group are given.
                string kodCenik ="";
                string kodSkupinaSkladu = "";
                if (checkBoxProtokol.Data is bool b && b)
                {

                    if ((TxtBoxJmenoSouboru.Data is string c) && (skupinaSkladuLookUp.Data is SkupinaSkladu d))
                    {
                        kodCenik = polozka.Kod;
                        kodSkupinaSkladu = d.Kod;
                        string vystup = c;

                    }
                    else
                    {
                        // With incomplete protocol input, only this message is shown, and the
                        // recalculation below still runs with empty codes.
                        SupervisorCore.ShowDialogMessage("Protokol nebude vytvořen - nekompletní zadání");
                    }
                }



                // The product's Oid is passed as a one-element list. The file path comes straight
                // from the text field, whether or not the protocol was requested.
                BLSklady.PrepoctiSkladoveCenyMesicniCore(kodCenik, kodSkupinaSkladu, (string)TxtBoxJmenoSouboru.Data,
                new List<int> { polozka.Oid });
                }
            else
            {
                 // The all-items path ignores the product, protocol, file and group inputs.
                 BLSkladyCore.PrepoctiSkladoveCeny();
            }
        }

    }
}
