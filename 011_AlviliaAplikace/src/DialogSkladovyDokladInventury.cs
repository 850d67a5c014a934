/*
 * Shows a form with four lookups (DruhPohybuMaterialu, Stredisko, Cinnost, Zakazka) and one
 * button, and hands the Oids of the chosen objects back to the caller through public fields. Init
 * builds the controls. NastavTypDokladu sets typDokladu, which decides which Strana the DP lookup
 * filter allows, and it also sets the button caption. When the button is clicked, its handler sets
 * OK, copies the Oid of each filled lookup and closes the form. The caller then reads OK and the
 * Oid fields.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    public class DialogSkladovyDokladInventury : Forms.FormKlasik
    {
        public Vydejka doklad;

        /// <summary>
        /// "V" limits the DP lookup to Strana Výdej. Any other value, including null, limits it to
        /// Příjem.
        /// </summary>
        public string typDokladu = "V";

        public AXDateTimeDataField datetimecontrolKeDni;

        private AXLookUpControl dpLookup;

        private AXLookUpControl strediskoLookup;

        private AXLookUpControl cinnostLookup;

        private AXLookUpControl zakazkaLookup;

        private AXButtonDataField ButtonNacist;
        /// <summary>
        /// These four Oid fields are set only by ButtonNacist_Clicked, and only for a lookup that
        /// holds an object of the expected type. An empty lookup leaves the old value, which is 0
        /// on a new instance.
        /// </summary>
        public int DPOid;
        public int StrediskoOid;
        public int CinnostOid;
        public int ZakazkaOid;
        /// <summary>
        /// In the shown code, only the button sets OK to true. A form closed any other way leaves
        /// it false.
        /// </summary>
        public bool OK;
        public bool Oprava;

        #region Konstruktory a inicializace
        public DialogSkladovyDokladInventury(AXFormTask task = null)
            : base(task)
        {
        }
        /// <summary>
        /// The lookups take their class info from the session of the DataSpace, so base.Init must
        /// run first. Only dpLookup gets a criteria handler; the other three list their class
        /// without a filter.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            dpLookup = new AXLookUpControl(this, "dpLookup");
            this.dpLookup.Caption = "DP";
            this.dpLookup.LookupClassinfo = base.DataSpace.Session.GetClassInfo(typeof(DruhPohybuMaterialu));
            this.dpLookup.DataMemberInfo = new AXMemberInfo(typeof(DruhPohybuMaterialu));
            this.dpLookup.AlwaysEditable = true;
            this.dpLookup.CustomCriteria += dpLookup_CustomCriteria;
            Add(dpLookup);
            strediskoLookup = new AXLookUpControl(this, "strediskoLookup");
            this.strediskoLookup.Caption = "Středisko";
            this.strediskoLookup.LookupClassinfo = base.DataSpace.Session.GetClassInfo(typeof(Stredisko));
            this.strediskoLookup.DataMemberInfo = new AXMemberInfo(typeof(Stredisko));
            this.strediskoLookup.AlwaysEditable = true;
            Add(strediskoLookup);
            cinnostLookup = new AXLookUpControl(this, "cinnostLookup");
            this.cinnostLookup.Caption = "Činnost";
            this.cinnostLookup.LookupClassinfo = base.DataSpace.Session.GetClassInfo(typeof(Cinnost));
            this.cinnostLookup.DataMemberInfo = new AXMemberInfo(typeof(Cinnost));
            this.cinnostLookup.AlwaysEditable = true;
            Add(cinnostLookup);
            zakazkaLookup = new AXLookUpControl(this, "zakazkaLookup");
            this.zakazkaLookup.Caption = "Zakázka";
            this.zakazkaLookup.LookupClassinfo = base.DataSpace.Session.GetClassInfo(typeof(Zakazka));
            this.zakazkaLookup.DataMemberInfo = new AXMemberInfo(typeof(Zakazka));
            this.zakazkaLookup.AlwaysEditable = true;
            Add(zakazkaLookup);
            // The caption set here is generic. NastavTypDokladu replaces it only if it is called
            // after Init, once the button exists.
            ButtonNacist = new AXButtonDataField(this, null)
            {
                Name = "ButtonNacist",
                Caption = "Vytvořit doklad"
            };
            Add(ButtonNacist);
            ButtonNacist.Clicked += new EventHandler(this.ButtonNacist_Clicked);
        }

        /// <summary>
        /// typDokladu is read each time the lookup asks for criteria, so a later NastavTypDokladu
        /// call still changes the filter. For example, "V" gives Strana = Výdej, while "P", "v" or
        /// null gives Strana = Příjem, because the comparison is exact and case-sensitive.
        /// </summary>
        private void dpLookup_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (typDokladu == "V")
                e.Criteria = new BinaryOperator(nameof(DruhPohybuMaterialu.Strana), DruhPrijemVydejEnum.Výdej);
            else
                e.Criteria = new BinaryOperator(nameof(DruhPohybuMaterialu.Strana), DruhPrijemVydejEnum.Příjem);


        }
        #endregion
        public override string SerializationType
        {
            get
            {
                return base.SerializationType;
            }
        }

        /// <summary>
        /// OK is set before the lookups are read, so it is true even when every lookup is empty and
        /// no Oid changes.
        /// </summary>
        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            this.OK = true;
            DruhPohybuMaterialu dpm = dpLookup?.Data as DruhPohybuMaterialu;
            if (dpm != null)
                DPOid = dpm.Oid;
            Stredisko stredisko = strediskoLookup?.Data as Stredisko;
            if (stredisko != null)
                StrediskoOid = stredisko.Oid;
            Cinnost cinnost = cinnostLookup?.Data as Cinnost;
            if (cinnost != null)
                CinnostOid = cinnost.Oid;
            Zakazka zakazka = zakazkaLookup?.Data as Zakazka;
            if (zakazka != null)
                ZakazkaOid = zakazka.Oid;
            Close(true, false);
        }


        public override string GetCaption()
        {
            return "Skladový doklad k inventuře";

        }

        /// <summary>
        /// If this is called before Init, typDokladu is kept but the caption is not set, and Init
        /// then sets it to "Vytvořit doklad". The oprava argument only chooses between the
        /// "Opravit" and "Vytvořit" captions. For example, ("P", true) gives "Opravit příjemku".
        /// </summary>
        public void NastavTypDokladu(string typ, bool oprava)
        {
            typDokladu = typ;
            if (ButtonNacist != null)
            {

                if (typ == "V")
                {
                    if (oprava)
                        ButtonNacist.Caption = "Opravit výdejku";
                    else
                        ButtonNacist.Caption = "Vytvořit výdejku";
                }
                else
                {
                    if (oprava)
                        ButtonNacist.Caption = "Opravit příjemku";
                    else
                        ButtonNacist.Caption = "Vytvořit příjemku";

                }
            }
        }
    }
}
