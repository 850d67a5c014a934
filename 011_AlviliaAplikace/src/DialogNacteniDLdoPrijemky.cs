/*
 * Fills a receipt, passed in through doklad, with product movements copied from an existing
 * document chosen by its number. Init builds a numeric field for that number, lookups for a
 * movement type and a warehouse, and a load button. On click, each movement of the source
 * document, in row order, becomes a new movement on the receipt. Every new row gets the chosen
 * type and warehouse and is linked back to its source row by a VazbaRadkuPrevodky record, after
 * which the dialog closes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog pro doplnění příjemky pohyby materiálu z vybrané dodací listu.
    /// </summary>
    public class DialogNacteniDLdoPrijemky : Forms.FormKlasik

    {
        /// <summary>
        /// Pro předání aktuálně zadávané příjemky.
        /// </summary>
        public Prijemka doklad;

        private AXTextDataField cisloDLTextCOntrol;
        private AXLookUpControl dpLookup;
        private AXLookUpControl skladLookup;
        private AXButtonDataField ButtonNacist;

        public DialogNacteniDLdoPrijemky(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            cisloDLTextCOntrol = new AXTextDataField(this, "cisloPrijemkyTextCOntrol");
            // Prefills the number from HS_Obj of the receipt; this requires doklad to be set
            // before Init runs, and HS_Obj is used only when it parses as an integer.
            if (doklad != null && !string.IsNullOrWhiteSpace(doklad.HS_Obj) && int.TryParse(doklad.HS_Obj, out var cisloHsObj))
            {
                cisloDLTextCOntrol.Data = cisloHsObj;
            }
            cisloDLTextCOntrol.Caption = "DL číslo";
            cisloDLTextCOntrol.AlwaysEditable = true;
            cisloDLTextCOntrol.Enabled = true;
            // Declares the field's value as int. The click handler relies on this when it tests
            // whether Data is int.
            cisloDLTextCOntrol.DataMemberInfo = new AXMemberInfo(typeof(int));
            Add(cisloDLTextCOntrol);

            dpLookup = new AXLookUpControl(this, nameof(dpLookup));
            dpLookup.Caption = "DP";
            // Both lookups take their class metadata from the current DataSpace session, so they
            // offer persistent DruhPohybuMaterialu and Sklad objects.
            dpLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(DruhPohybuMaterialu));
            dpLookup.DataMemberInfo = new AXMemberInfo(typeof(DruhPohybuMaterialu));
            dpLookup.AlwaysEditable = true;
            Add(dpLookup);

            skladLookup = new AXLookUpControl(this, nameof(skladLookup));
            skladLookup.Caption = "Sklad";
            skladLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Sklad));
            skladLookup.DataMemberInfo = new AXMemberInfo(typeof(Sklad));
            skladLookup.AlwaysEditable = true;
            Add(skladLookup);

            ButtonNacist = new AXButtonDataField(this);
            ButtonNacist.Name = "ButtonNacist";
            ButtonNacist.Caption = "Načíst";
            Add(ButtonNacist);
            ButtonNacist.Clicked += ButtonNacist_Clicked;
        }

        public override string SerializationType => base.SerializationType;

        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            // The number, movement type and warehouse must all hold values of the expected types.
            // If any is missing, nothing is copied and a message is shown instead.
            if (cisloDLTextCOntrol.Data is int cislo && dpLookup.Data is DruhPohybuMaterialu dp && skladLookup.Data is Sklad sklad)
            {
                // Selects every movement whose document number equals the entered one, sorted by
                // CisloRadku, so the new rows keep the source order.
                var qu = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Cislo == cislo).OrderBy(x => x.CisloRadku);
                var prvniPohyb = true;
                foreach (var pohyb in qu)
                {
                    // The partner is taken from the first movement only. A null document or a null
                    // Subjekt there leaves the receipt's Subjekt unchanged.
                    if (prvniPohyb)
                    {
                        prvniPohyb = false;
                        if (pohyb?.Doklad?.Subjekt != null)
                        {
                            doklad.Subjekt = pohyb.Doklad.Subjekt;
                        }
                    }
                    // The new row is created in the receipt's session and added to its
                    // PohybyProduktu before its fields are filled in.
                    var nPrijem = new PohybProduktu(doklad.Session);
                    doklad.PohybyProduktu.Add(nPrijem);//Propojení pohybu s příjemkou
                    nPrijem.DP = dp;//nastavení DP
                    nPrijem.Sklad = sklad;//nastavení skaldu
                    nPrijem.Produkt = pohyb.Produkt;
                    // The series is copied only when the source has one; otherwise the new row
                    // keeps its default.
                    if (pohyb.Serie != null)
                    {
                        nPrijem.Serie = pohyb.Serie;
                    }
                    nPrijem.Text1 = pohyb.Text1;
                    nPrijem.Mnozstvi = pohyb.Mnozstvi;
                    // The source row's cost price becomes the new row's revenue price, while
                    // quantity, text and product are copied unchanged.
                    nPrijem.CenaVynos = pohyb.CenaNaklad;
                    // The link record pairs the new receipt row as Prijem with the source row as
                    // Vydej, in the receipt's session.
                    var vazbaPrenos = new VazbaRadkuPrevodky(doklad.Session);
                    vazbaPrenos.Prijem = nPrijem;
                    vazbaPrenos.Vydej = pohyb;
                }

                // The dialog closes after the loop even when no movement matched, in which case
                // the receipt is left unchanged.
                Close(true);

            }
            else
            {
                SupervisorCore.ShowDialogMessage($"Chyba - nezadány povinné údaje (příjemka, DP nebo sklad)");
            }

        }

    }
}
