using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class VypocetDovoleneForm : FormSestavaTyp2<Zamestnanec>
    {
        #region Component Designer generated code

        private AXLookUpControl ZamestnanecHledacek;
        public int ZamestnanecCislo;
        private AXButtonDataField buttonVypocet;
        private AXButtonDataField buttonZapsat;
        private AXButtonDataField buttonNacist;
         
        public string Company_Name { get; set; } = "Vzorová společnost, spol. s r.o.";
        public string Company_ID { get; set; } = "12345678";
        public string Company_VS { get; set; } = "1234567890";
        public string ZamestnaniMalehoRozsahu { get; set; } = "N";
        public string Company_Street { get; set; } = "Ukázková";
        public string Company_Street_Number { get; set; } = "1/1";
        public string Company_City { get; set; } = "Vzorov";
        public string Company_Postal_Code { get; set; } = "100 00";
        public string CisloCSSZ { get; set; } = "891";
        private AXSpinControl spinRok;
        private AXSpinControl spinMesic;
        List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();
        private AXTextDataField NarokNaDovolenou;
        private AXTextDataField Prescas;
        public class MesicniUdaj //Vnitřní třída pro jednotlivé měsíce
        {
            public decimal pracovniDny { get; set; }

            public decimal pracovniHodiny { get; set; }

            public decimal denniUvazek { get; set; }

            public decimal tydenniUvazek { get; set; }

            public int mesic { get; set; }

            public decimal dnyNeschopnosti { get; set; }

            public decimal dnyDovolene { get; set; }

            public decimal odpracovaneDny { get; set; }
            public decimal odpracovaneHodiny { get; set; }
        }
        public class RocniUdaj //Vnitřní třída pro jednoltivé zam.
        {
            public decimal dovolenaPrevodHodin { get; set; }
            public decimal dovolenaNarok { get; set; }
        }
        public class MujZamestnanec
        {
            public int Cislo { get; set; }

            public string Jmeno { get; set; }

            public string Prijmeni { get; set; }

            public decimal NarokNaDovolenou { get; set; }

            public decimal RocniNarok { get; set; }

            public decimal PrevodHodin { get; set; }

            public decimal CerpanaDovolena { get; set; }

            public List<MesicniUdaj> MesicniUdaje = new List<MesicniUdaj>();

            public RocniUdaj RocniUdaje = new RocniUdaj();
            
            public List<decimal> PocetDniVNeschopnosti = new List<decimal>();

        }
        int zaRok;
        int kMesici;
        public int AktualniRok;
        public int AktualniMesic;

        public VypocetDovoleneForm(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            this.ReadOnly = false;
            this.AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
            this.AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
            
            NarokNaDovolenou = new AXTextDataField(this, "NarokNaDovolenou");
            NarokNaDovolenou.Caption = "Nárok na dovolenou";
            NarokNaDovolenou.AlwaysEditable = true;
            this.Add(this.NarokNaDovolenou);

            Prescas = new AXTextDataField(this, "Prescas");
            Prescas.Caption = "Přesčas";
            Prescas.AlwaysEditable = true;
            this.Add(this.Prescas);

            this.buttonNacist = new AXButtonDataField(this, "Načíst z databáze");
            this.buttonNacist.Caption = "Načíst z databáze";
            this.buttonNacist.Clicked += ButtonNacist_Clicked;
            this.buttonNacist.Enabled = true;
            this.Add(this.buttonNacist);

            this.buttonZapsat = new AXButtonDataField(this, "Zapsat do databáze");
            this.buttonZapsat.Caption = "Zapsat do databáze";
            this.buttonZapsat.Clicked += ButtonZapsat_Clicked;
            this.buttonZapsat.Enabled = true;
            this.Add(this.buttonZapsat);

            this.buttonVypocet = new AXButtonDataField(this, "Výpočet dovolené");
            this.buttonVypocet.Caption = "Výpočet dovolené";
            this.buttonVypocet.Clicked += ButtonVypocet_Clicked;
            this.buttonVypocet.Enabled = true;
            this.Add(this.buttonVypocet);

            this.spinRok = new AXSpinControl(this, "Rok");
            this.spinRok.Caption = "Rok";
            spinRok.Data= AktualniRok;
            this.Add(this.spinRok);

            this.spinMesic = new AXSpinControl(this, "Mesic");
            this.spinMesic.Caption = "Mesic";
            spinMesic.Data = 12;
            this.Add(this.spinMesic);

            this.ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
            this.ZamestnanecHledacek.Caption = "Zaměstnanec";
            this.ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
            this.ZamestnanecHledacek.Mask = "ThisString";
            this.ZamestnanecHledacek.AlwaysEditable = true;
            this.ZamestnanecHledacek.DataChanged += new EventHandler(this.ZamestnanecHledacek_DataChanged);
            this.ZamestnanecHledacek.CustomCriteria += new CustomCriteriaHandler(this.ZamestnanecHledacek_CustomCriteria);
            this.Add(this.ZamestnanecHledacek);


            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "This", "Zaměstnanec",
                VariantaPodminkySestavyEnum.Where);
        }



        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = new DevExpress.Data.Filtering.NullOperator("DatumUkonceni");
        }



        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            Zamestnanec mojeData = ZamestnanecHledacek.Data as Zamestnanec;
            if (mojeData != null)
            {
                this.ZamestnanecCislo = mojeData.OsobniCislo;
            }
            else
            {
                this.ZamestnanecCislo = 0;
            }
        }
        public override List<string> DejVarianty()
        {
            List<string> vObj = new List<string>();

            vObj.Add("Výpočet nároku na dovolenou");
           

            return vObj;
        }



        public override IList DejData()
        {
            MojiZamestnanci.Clear();


            IList isObj = null;
            zaRok = Int32.Parse(spinRok.Data.ToString());
            kMesici = Int32.Parse(spinMesic.Data.ToString());
            if (this.ZvolenaVarianta == "Výpočet nároku na dovolenou")
            {
                List<Zamestnanec> data = (from z in DejQuery()
                                          where z.VydelecnaCinnost.Kod == "PRP"
                                          && ((z.DatumUkonceni == null) || (z.DatumUkonceni.Value.Year == zaRok))
                                          select z).ToList();

                foreach (Zamestnanec z in data)
                {
                    MujZamestnanec mujZam = new MujZamestnanec();
                    mujZam.Jmeno = z.Osoba.Jmeno;
                    mujZam.Prijmeni = z.Osoba.Prijmeni;
                    mujZam.Cislo = z.OsobniCislo;
                    for (int i = 0; i < 12; i++)
                    {
                        MesicniUdaj mesicniUdaj = new MesicniUdaj();
                        mujZam.MesicniUdaje.Add(mesicniUdaj);
                    }

                    var mesicniGroups = (from ms in this.DataSpace.Session.Query<MzdovaSlozka>()
                                        where ms.SkupinaDokladu.Zamestnanec.OsobniCislo == mujZam.Cislo &&
                                        ms.SkupinaDokladu.Doklad.Rok == zaRok && ms.DruhMzdy.PracovniDny == true
                                        group ms by new { ms.SkupinaDokladu.Doklad.Mesic }
                                         into zs
                                         select new
                                         {
                                             Mesic = zs.Key.Mesic,
                                             ZamOid = zs.Max(x => x.SkupinaDokladu.Zamestnanec.OsobniCislo),
                                             ZamestnanecJmeno = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                                             ZamestnanecPrijmeni = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                                             Dny = zs.Sum(x => x.Dny),
                                             Hodiny = zs.Sum(x => x.Hodiny)
                                         }).ToList();
                    var udaje = (from mu  in this.DataSpace.Session.Query<ZamestnanecMesic>()
                                 where mu.Zamestnanec.OsobniCislo == mujZam.Cislo && mu.Rok == zaRok
                                 select new MesicniUdaj {
                                    pracovniDny = mu.PracovniDny,
                                    pracovniHodiny = mu.PracovniHodiny,
                                    denniUvazek = mu.DenniUvazek,
                                    tydenniUvazek = mu.TydenniUvazek,
                                    mesic = mu.Mesic
                                 
                                 }).ToList();

                    foreach (MesicniUdaj item in udaje.OfType<MesicniUdaj>())
                    {
                        mujZam.MesicniUdaje[item.mesic - 1] = item;
                    }

                    foreach (var db in mesicniGroups)
                    {
                        mujZam.MesicniUdaje[db.Mesic - 1].odpracovaneDny = db.Dny;


                        mujZam.MesicniUdaje[db.Mesic - 1].odpracovaneHodiny = db.Hodiny;


                        if (db.Hodiny > 0)
                        {
                            mujZam.MesicniUdaje[db.Mesic - 1].mesic = db.Mesic;
                        }
                    }

                    var rokUdaje = (from ru in this.DataSpace.Session.Query<ZamestnanecRok>()
                                    where ru.Zamestnanec.OsobniCislo == mujZam.Cislo && ru.Rok == zaRok
                                    select new RocniUdaj {
                                       dovolenaPrevodHodin = ru.DovolenaPrevodHodin,
                                       dovolenaNarok = ru.DovolenaNarokHodin
                                    }).ToList();
                   
                    foreach (RocniUdaj item in rokUdaje.OfType<RocniUdaj>())
                    {

                        mujZam.PrevodHodin = item.dovolenaPrevodHodin;
                        mujZam.RocniUdaje = item;

                    }
                    var neschopnosti = (from item in this.DataSpace.Session.Query<ZamestnanecDovolena>()
                                       where item.Zamestnanec.OsobniCislo == mujZam.Cislo &&
                                   (item.DatumOd.Year == zaRok || item.DatumDo.Year == zaRok)
                                       select item).ToList();
                    foreach (ZamestnanecDovolena item in neschopnosti)
                    {
                        UrciDnyDovolene(item, mujZam);
                    }
                    mujZam.CerpanaDovolena = mujZam.MesicniUdaje.Sum(x => x.dnyDovolene * x.denniUvazek);
                    DejPrescas(mujZam);
                    MojiZamestnanci.Add(mujZam);
                }
                isObj = MojiZamestnanci;
            }

            return isObj;
        }

        private decimal DejPrescas(MujZamestnanec zam)
        {
            decimal prescas = 0;
            foreach (MesicniUdaj udaj in zam.MesicniUdaje)
            {
                if (udaj.mesic >0)
                {
                    prescas += (udaj.odpracovaneHodiny - udaj.pracovniHodiny);
                }
            }
            return prescas;
        }

        private void UrciDnyVNeschopnosti(ZamestnanecNemocenska nem, MujZamestnanec zam)
        {
            DateTime datumDo = DateTime.MinValue;
            DateTime datumOd = DateTime.MinValue;
            DateTime dodt = DateTime.MinValue;
            DateTime doott = DateTime.MinValue;
            DateTime konecRoku = DateTime.Parse(this.zaRok.ToString() + "-12-31");
            if (!nem.DatumDo.HasValue)//neschopnost je od data .. a trvá
            {
                datumOd = nem.Datum;
                datumDo = konecRoku;
            }
            else if (nem.DatumDo.Value.Year == zaRok + 1)
            {
                datumOd = nem.Datum;
                datumDo = DateTime.Parse("31.12." + zaRok.ToString());
            }
            else if (nem.Datum.Year == zaRok - 1)
            {
                datumOd = DateTime.Parse("1.1." + zaRok.ToString());
                datumDo = nem.DatumDo.GetValueOrDefault(konecRoku) ;
            }
            else //má svůj počátek i konec v daném roce
            {
                datumOd = nem.Datum;
                datumDo = nem.DatumDo.GetValueOrDefault(konecRoku);
            }

            if (datumDo != DateTime.MinValue)
            {
                if (datumDo.Month - datumOd.Month == 0)
                {
                    zam.MesicniUdaje[datumOd.Month - 1].dnyNeschopnosti += BLMzdy.DejDnyVObdobi(
                        datumOd, datumDo, BLMzdy.KtereDnyEnum.Kalendářní_dny);
                }
                else
                {
                    for (int i = 0; i <= (datumDo.Month - datumOd.Month); i++)
                    {
                        if (i == 0) //první měsíc nemoci
                        {
                            dodt = datumOd;
                            doott = DateTime.Parse(DateTime.DaysInMonth(datumOd.Year, datumOd.Month) + "." + datumOd.Month + "." + datumOd.Year);
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyNeschopnosti += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                    BLMzdy.KtereDnyEnum.Kalendářní_dny));
                            }
                           
                        }

                        else if (i == (datumDo.Month - datumOd.Month))
                        {
                            dodt = DateTime.Parse("1." + datumDo.Month + "." + datumDo.Year);
                            doott = datumDo;
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyNeschopnosti += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                BLMzdy.KtereDnyEnum.Kalendářní_dny));
                            }
                        }
                        else
                        {
                            dodt = DateTime.Parse("1." + (datumOd.Month + i) + "." + datumOd.Year);
                            doott = DateTime.Parse(DateTime.DaysInMonth(datumOd.Year, datumOd.Month + i) + "." + (datumOd.Month + i) + "." + datumOd.Year);
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyNeschopnosti += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                BLMzdy.KtereDnyEnum.Kalendářní_dny));
                            }
                        }

                    }


                }


            }
        }
        private void UrciDnyDovolene(ZamestnanecDovolena dov, MujZamestnanec zam)
        {
            DateTime datumDo = DateTime.MinValue;
            DateTime datumOd = DateTime.MinValue;
            DateTime dodt = DateTime.MinValue;
            DateTime doott = DateTime.MinValue;
            datumOd = dov.DatumOd;
            datumDo = dov.DatumDo;
            if (datumDo != DateTime.MinValue)
            {
                if (datumDo.Month - datumOd.Month == 0)
                {
                    zam.MesicniUdaje[datumOd.Month - 1].dnyDovolene += BLMzdy.DejDnyVObdobi(
                        datumOd, datumDo, BLMzdy.KtereDnyEnum.Kalendářní_dny);
                    if (dov.PulDen == true)
                    {
                        zam.MesicniUdaje[datumOd.Month - 1].dnyDovolene -= 0.5m;
                    }
                }

                else
                {
                    for (int i = 0; i <= (datumDo.Month - datumOd.Month); i++)
                    {
                        if (i == 0) //první měsíc dovolené
                        {
                            dodt = datumOd;
                            doott = DateTime.Parse(DateTime.DaysInMonth(datumOd.Year, datumOd.Month) + "." + datumOd.Month + "." + datumOd.Year);
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyDovolene += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                    BLMzdy.KtereDnyEnum.Kalendářní_dny));
                            }

                        }

                        else if (i == (datumDo.Month - datumOd.Month))
                        {
                            dodt = DateTime.Parse("1." + datumDo.Month + "." + datumDo.Year);
                            doott = datumDo;
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyDovolene += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                       BLMzdy.KtereDnyEnum.Kalendářní_dny));
                                if (dov.PulDen == true)
                                {
                                    zam.MesicniUdaje[datumOd.Month - 1 ].dnyDovolene -= 0.5m;
                                }
                            }
                        }
                        else
                        {
                            dodt = DateTime.Parse("1." + (datumOd.Month + i) + "." + datumOd.Year);
                            doott = DateTime.Parse(DateTime.DaysInMonth(datumOd.Year, datumOd.Month + i) + "." + (datumOd.Month + i) + "." + datumOd.Year);
                            if (zam.MesicniUdaje[datumOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[datumOd.Month - 1 + i].dnyDovolene += (BLMzdy.DejDnyVObdobi(dodt, doott,
                                    BLMzdy.KtereDnyEnum.Kalendářní_dny));
                            }
                        }

                    }


                }


            }
        }

        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            if (MojiZamestnanci.Count > 0)
                NarokNaDovolenou.Data = MojiZamestnanci[0].RocniUdaje.dovolenaNarok;
        }

        private void ButtonZapsat_Clicked(object sender, EventArgs e)
        {
        }

        private void Vypocet()
        {
            int dovKoef = 5;
            decimal posledniPracovniHodiny = 0;
            decimal posledniDenniUvazek = 0;
            decimal posledniTydenniUvazek = 0;
            decimal poslednipracovniDny = 0;
            decimal mesicniNarok = 0;
            decimal nekratDovolenou = 0;
            decimal nekrNeschop = 0;
            decimal nekratHod12 = 0;


            bool nekrat12 = false;

            foreach (MujZamestnanec item in this.MojiZamestnanci)
            {
                nekratDovolenou = 0;
                nekratHod12 = 0;
                nekrNeschop = 0;
                nekrat12 = false;
                decimal clobec = 0;
                for (int i = 0; i < item.MesicniUdaje.Count; i++)
                {

                    if (item.MesicniUdaje[i].mesic != 0)
                    {
                        posledniPracovniHodiny = item.MesicniUdaje[i].pracovniHodiny;
                        posledniDenniUvazek = item.MesicniUdaje[i].denniUvazek;
                        posledniTydenniUvazek = item.MesicniUdaje[i].tydenniUvazek;
                        poslednipracovniDny = posledniDenniUvazek * 5;


                        mesicniNarok = Math.Round(
                            (
                            (posledniPracovniHodiny - (item.MesicniUdaje[i].dnyNeschopnosti * posledniDenniUvazek))
                            /
                            poslednipracovniDny), 1);


                        clobec += mesicniNarok;
                        nekratDovolenou += mesicniNarok * (Math.Round((poslednipracovniDny * dovKoef) / 52, 3));
                        
                        if(!nekrat12)
                        {
                            nekratHod12 += (item.MesicniUdaje[i].dnyNeschopnosti);
                        }
                        if((nekratHod12/5) > 20){
                            nekrat12 = true;
                        }
                        else
                        {
                            nekrNeschop += (item.MesicniUdaje[i].dnyNeschopnosti/5 * (Math.Round((poslednipracovniDny * dovKoef) / 52, 3)));
                        }


                    }
                }
                if (clobec >= 4)
                {
                    nekratDovolenou = Math.Truncate(nekratDovolenou);
                    item.NarokNaDovolenou = nekratDovolenou + item.PrevodHodin;
                    if (clobec >= 12)
                    {
                        item.NarokNaDovolenou += Math.Truncate(nekrNeschop);
                    }
                }

            }
        }

        private void ButtonVypocet_Clicked(object sender, EventArgs e)
        {
        }
        

        public override object DejObjektPopisu()
        {
            var popis = new
            {
                Criteria = DejPopisCriteria(),
                DateNow = DateTime.Now,
                Company_Name = this.Company_Name,
                Company_ID = this.Company_ID,
                Company_VS = this.Company_VS,
                Company_Street = this.Company_Street,
                Company_Street_Number = this.Company_Street_Number,
                Company_City = this.Company_City,
                Company_Postal_Code = this.Company_Postal_Code,
                CisloCSSZ = this.CisloCSSZ,
                Rok = zaRok,
                MesicOd = kMesici


            };
            return popis;
        }
        #endregion
    }
}
