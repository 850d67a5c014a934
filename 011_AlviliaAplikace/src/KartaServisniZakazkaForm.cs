#define Servis

using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class KartaServisniZakazkaForm : FormZakazka<ServisniZakazka>
    {
        int _KlicPRKNacteni;
        #region Konstruktory
        /// <summary>
        /// Vytvoří novou instanci. Tento konstruktor je povinný, 
        /// jelikož je používán pro načítání z formulářové sestavy
        /// a dynamickými tisky.
        /// </summary>
        /// <param name="task">Úloha vyvolávající  formulář formuláře</param>
        public KartaServisniZakazkaForm(AXFormTask task = null)
            : base(task)
        {

        }
        #endregion

        public override void GenerujMenu()
        {
            base.GenerujMenu();
        }
        private void tlacitkoPrevodNaPujcovnu_Clicked(object sender, EventArgs e)
        {
            try
            {
                ServisniZakazka z = Data as ServisniZakazka;
                if (z != null)
                {
                    if(z.Session.Query<Sklad>().Where(x=>x.JeSkladPujcovny).Any() == false)
                    {
                        SupervisorCore.ShowDialogMessage("Pouze s modulem Půjčovna", "");
                        return;
                    }

                    if (z.PrevodkaNaPujcovnu is not null)
                    {
                        if (SupervisorCore.ShowDialogMessage($"Převodka stroje na půjčovnu již existuje {z.PrevodkaNaPujcovnu.ThisString}", "", AXDialogButtons.YesNoCancel, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
                        {
                            ChovaniAplikace.OpravData(typeof(Prevodka), z.PrevodkaNaPujcovnu.Oid);
                        }
                    }
                    else
                    {

                        SupervisorCore.ShowWaitWindow("Připravuje se převodka");
                        var posledniFormDokladu = ChovaniAplikace.ZalozData(this, typeof(Prevodka)) as FormDokladPrevodka;

                        if (posledniFormDokladu is not null)
                        {
                            posledniFormDokladu.oidZeServisniZakazky = z.Oid;
                            if (posledniFormDokladu.StavEditace == TypPraceSDatyEnum.Zalozeni)
                            {
                                posledniFormDokladu.NactiPrevodNaPucovnu();
                            }
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        #region Parametry

        /// <summary>
        /// Klíč PRK, která se načte do servisní zakázky.
        /// </summary>
        [Parameter]
        public int KlicPrijemkyKNacteni
        {
            get { return _KlicPRKNacteni; }
            set { _KlicPRKNacteni = value; }
        }
        #endregion
        protected override void Init()
        {
            base.Init();                            
        }

        public void PridejPrijmkuZPrevodu()
        {
        }

        public override void PoNacti()
        {
            base.PoNacti();
#if Servis
            if (StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (KlicPrijemkyKNacteni > 0)
                {
                    ServisniZakazka zakazka = Collection.FocusedObject as ServisniZakazka;
                    if (zakazka == null)
                        return;

                    zakazka.DoplnPrijemkuZPrevodu(KlicPrijemkyKNacteni);   
                }
            }
#endif
        }
    }
}
