namespace Alvilia.Aplikace.Katalog.Ulohy
{
    partial class FormSSestavaVykazyPrace2
    {
        /// <summary>
        /// Metoda inicializace dat formuláře.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.datetimeEditControlOd = new Torravio.Framework.Application.AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            this.datetimeEditControlOd.Caption = "Ode dne";
            this.datetimeEditControlOd.Data = System.DateTime.Now.Date;
            this.datetimeEditControlOd.Enabled = true;
            this.Add(this.datetimeEditControlOd);
            this.datetimeEditControlOd.DataChanged += new System.EventHandler(this.DatetimeEditControlOd_DataChanged);
            this.datetimeEditControlDo = new Torravio.Framework.Application.AXDateTimeDataField(this, "datetimeEditControlPoDen");
            this.datetimeEditControlDo.Caption = "Po den";
            this.datetimeEditControlDo.Data = System.DateTime.Now.Date;
            this.datetimeEditControlDo.Enabled = true;
            this.Add(this.datetimeEditControlDo);
            this.Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec");
            this.Podminky.PridejPodminku<PolozkaPrace>("PolozkaPrace", "PolozkaPrace", "Položka");
            this.Podminky.PridejPodminku<Subjekt>("Odberatel", "Doklad.Subjekt", "Odběratel subjekt").CustomCriteria += this.SestavaOdberatelSubjekt_CustomCriteria;
            this.Podminky.PridejPodminku<string>("JmenoOdberatele", "Doklad.PravniSubjektJmeno", "Jméno odběratele");
            this.Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo výkazu práce");
            this.Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada výkazu práce");
            this.Podminky.PridejPodminku<string>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady výkazu práce");
            this.Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko");
            this.Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            this.Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj");
        }

        #region Event handlers
        private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlOd;
        private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlDo;

        private void SestavaOdberatelSubjekt_CustomCriteria(object sender, Torravio.Framework.CustomCriteriaEventArgs e)
        {
            if (this.Podminky.JePodminkaVybrana("Odberatel"))
            {
                Subjekt hodnotaPodminky = this.Podminky.DejHotnotuPodminy<Subjekt>("Odberatel");

                if (hodnotaPodminky != null)
                {
                    if (e.Criteria is DevExpress.Data.Filtering.BinaryOperator binaryOperator)
                    {
                        if (binaryOperator.OperatorType == DevExpress.Data.Filtering.BinaryOperatorType.NotEqual)
                        {
                            e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("Doklad.Subjekt", hodnotaPodminky, binaryOperator.OperatorType) &
                                         new DevExpress.Data.Filtering.BinaryOperator("Doklad.Subjekt.PravniSubjekt", hodnotaPodminky, binaryOperator.OperatorType);
                        }
                        else
                        {
                            e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("Doklad.Subjekt", hodnotaPodminky, binaryOperator.OperatorType) |
                                         new DevExpress.Data.Filtering.BinaryOperator("Doklad.Subjekt.PravniSubjekt", hodnotaPodminky, binaryOperator.OperatorType);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
