/*
 * Builds a one-row report that confirms an employee's average gross and net monthly earnings. The
 * user picks an employee in the lookup, which stores the personal number and clears any shown
 * averages. The user also sets a "Ke dni" date and a processing date. DejData then loads the
 * employee, sets the employment end date to "Ke dni" for the calculation in
 * BLMzdyZalnovio.DejPrumeryProPracovniUrad, restores the end date, and writes the results into the
 * read-only fields. DejObjektPopisu supplies the report header: company details captured when the
 * form is constructed, and preparer contacts that DejData reads from the last payroll report
 * header, so DejData must run first for those contacts to be filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormPotvrzeniOPrumernemVydelku : FormSestavaTyp2<Zamestnanec>
    {
        private AXLookUpControl ZamestnanecHledacek;
        private AXDateTimeDataField KeDni;
        private AXTextDataField PrumernyHruby;
        private AXTextDataField PrumernyCisty;
        private AXDateTimeDataField ZpracovanoDne;
        /// <summary>
        /// Personal number (OsobniCislo) of the employee chosen in the lookup, or 0 when none is
        /// chosen; DejData filters the query by this number rather than by the lookup object.
        /// </summary>
        private int ZamestnanecCislo;

        public FormPotvrzeniOPrumernemVydelku() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            ZamestnanecHledacek = new(this, nameof(ZamestnanecHledacek))
            {
                Caption = "Zaměstnanec",
                DataMemberInfo = typeof(Zamestnanec),
                Mask = "ThisString",
                AlwaysEditable = true
            };

            // The DataChanged handler keeps ZamestnanecCislo and the shown averages in step with
            // the lookup.
            ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
            Add(ZamestnanecHledacek);

            // The two average fields are disabled, so only DejData fills them; ClearGUI empties
            // them when the employee changes.
            PrumernyCisty = new(this, nameof(PrumernyCisty))
            {
                Caption = "Průměrný čistý",
                AlwaysEditable = true,
                Enabled = false
            };
            PrumernyCisty.SetDataType(typeof(string));
            Add(PrumernyCisty);

            PrumernyHruby = new(this, nameof(PrumernyHruby))
            {
                Caption = "Průměrný hrubý",
                AlwaysEditable = true,
                Enabled = false
            };

            PrumernyHruby.SetDataType(typeof(string));
            Add(PrumernyHruby);

            ZpracovanoDne = new(this, nameof(ZpracovanoDne))
            {
                Caption = "Zpracováno dne",
                Enabled = true,
                AlwaysEditable = true
            };

            Add(ZpracovanoDne);
            // Both dates start at the current date and time when the form initialises, and the
            // user can change them.
            ZpracovanoDne.Data = DateTime.Now;

            KeDni = new AXDateTimeDataField(this, nameof(KeDni))
            {
                Caption = "Ke dni",
                Enabled = true,
                AlwaysEditable = true
            };

            KeDni.SetDataType(typeof(DateTime));
            Add(KeDni);
            KeDni.Data = DateTime.Now;

            Podminky.PridejPodminku<Zamestnanec>(nameof(Zamestnanec), nameof(Zamestnanec), "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
        }

        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        /// <summary>
        /// Picking an employee stores the number and clears the old averages, so figures from the
        /// previous employee are not shown. Clearing the lookup only resets the number to 0.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            Zamestnanec zam = ZamestnanecHledacek.Data as Zamestnanec;
            if (zam != null)
            {
                ZamestnanecCislo = zam.OsobniCislo;
                ClearGUI();
            }
            else
            { 
                ZamestnanecCislo = 0;
            }
        }

        /// <summary>
        /// Update is called after each assignment so the disabled controls show the emptied value.
        /// </summary>
        private void ClearGUI()
        {
            PrumernyCisty.Data = null;
            PrumernyCisty.Update();
            PrumernyHruby.Data = null;
            PrumernyHruby.Update();
        }

        public override List<string> DejVarianty()
        {
            // DejData builds rows only when ZvolenaVarianta equals this exact string; any other
            // variant gives null with no message.
            return new List<string> { "Průměrný výdělek" };
        }

        public override IList DejData()
        {
            IList dataSestavy = null;
            // Loads every HlavickaHlaseniMzdy into memory; no ordering is applied before the last
            // element is taken.
            var hlavicky = DatovyProstor.Session.
                Query<HlavickaHlaseniMzdy>().
                Select(hl => hl).ToList();
            
            HlavickaHlaseniMzdy hl = hlavicky.LastOrDefault();

            // With no header, the three preparer fields keep their earlier values (empty strings
            // on first use).
            if (hl != null)
            {
                VyhotovilJmeno = hl.ZpracovalJmeno + " " + hl.ZpracovalPrijmeni;
                VyhotovilTelefon = hl.KontaktniTelefon;
                VyhotovilEmail = hl.KontaktniEmail;
            }

            // Without a chosen employee the user sees a message and the method returns null.
            if (ZamestnanecHledacek.Data is Zamestnanec)
            {
                if (ZvolenaVarianta == "Průměrný výdělek")
                {
                    // Projects the employee with the stored personal number into a report row; the
                    // first match becomes MujPrumernyPrijem.
                    var result2 = from Zam in DejQuery()
                                  where Zam.OsobniCislo == ZamestnanecCislo
                                  select new PrumernyPrijem()
                                  {
                                      ZamOid = Zam.Oid,
                                      Jmeno = Zam.Osoba.Jmeno,
                                      Prijmeni = Zam.Osoba.Prijmeni,
                                      DatumNarozeni = Zam.DatumNarozeni,
                                      DruhCinnostiNazev = Zam.VydelecnaCinnost.Nazev,
                                      ZamestnanOd = Zam.DatumNastupu,
                                      ZamestnanDo = Zam.DatumUkonceni,
                                      Ulice = Zam.Ulice,
                                      Obec = Zam.Obec,
                                      PSC = Zam.PSC
                                  };

                    MujPrumernyPrijem = result2.ToList().FirstOrDefault();

                    decimal PrumernyHrubyZaMesic = 0;
                    decimal PrumernyCistyZaMesic = 0;

                    // Reloads the persistent employee by Oid, because the calculation needs the
                    // entity itself and the private address is read from it.
                    var zamestnanec = DatovyProstor.Session.GetObjectByKey<Zamestnanec>(MujPrumernyPrijem.ZamOid);

                    // Replaces Ulice with the street and house number of the private contact's
                    // seat; the null-conditional chain passes null when any link is missing.
                    MujPrumernyPrijem.Ulice = PostovniAdresa.UrciUliciACislo(zamestnanec?.Osoba?.SoukromaVazba?.Sidlo);

                    // "Ke dni" must hold a DateTime; otherwise a message is shown and null is
                    // returned.
                    if (!(KeDni.Data is DateTime keDniDatum))
                    {
                        SupervisorCore.ShowDialogMessage("Není zadáno datum Ke dni");
                        return dataSestavy;
                    }
                    // The original end date is saved so the employee entity is left as it was
                    // after the calculation. Example: an employee with no end date and Ke dni 31
                    // March is computed as ending on 31 March, then reset to null.
                    DateTime? datumZakonceniZam = new DateTime?(DateTime.MinValue);
                    datumZakonceniZam = zamestnanec.DatumUkonceni;
                    zamestnanec.DatumUkonceni = keDniDatum;
                    MujPrumernyPrijem.ZamestnanDo = keDniDatum;
                    // The averages come back through the two ref arguments.
                    BLMzdyZalnovio.DejPrumeryProPracovniUrad(zamestnanec, MujPrumernyPrijem.ZamestnanDo.Value, ref PrumernyHrubyZaMesic, ref PrumernyCistyZaMesic, null);
                    zamestnanec.DatumUkonceni = datumZakonceniZam;

                    MujPrumernyPrijem.PrumernyHruby = PrumernyHrubyZaMesic;
                    MujPrumernyPrijem.PrumernyCisty = PrumernyCistyZaMesic;

                    // The (int) cast drops the fraction for display, e.g. 25432.78 shows as 25432,
                    // while the report row keeps the full decimal.
                    PrumernyCisty.Data = (int)PrumernyCistyZaMesic;
                    PrumernyCisty.Update();

                    PrumernyHruby.Data = (int)PrumernyHrubyZaMesic;
                    PrumernyHruby.Update();

                    // The report data source is always a list with this one row.
                    dataSestavy = new List<PrumernyPrijem>
                    {
                        MujPrumernyPrijem
                    };
                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec");
                return dataSestavy;
            }

            return dataSestavy;
        }

        public override object DejObjektPopisu()
        {
            // Anonymous header object; ZpracovanoDne and KeDni are read from the fields when this
            // is called, so later edits by the user are reflected.
            return new
            {
                PopisCriteria = DejPopisCriteria(),
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                ZpracovanoDne = ZpracovanoDne.Data,
                KeDni = KeDni.Data,
                VyhotovilJmeno,
                VyhotovilTelefon,
                VyhotovilEmail
            };
        }

        /// <summary>
        /// These initializers run once per form instance and copy the licence owner's name, ID and
        /// registered address.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;

        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;

        public string Company_Street { get; set; } =
                PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
                
        public string Company_Street_Number { get; set; } =
                PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);

        public string Company_City { get; set; } =
                SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;

        public string Company_Postal_Code { get; set; } =
                SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

        /// <summary>
        /// Month and year of the current payroll closing, read when the form is constructed.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        private string VyhotovilJmeno = string.Empty;
        private string VyhotovilTelefon = string.Empty;
        private string VyhotovilEmail = string.Empty;
        /// <summary>
        /// Starts as an empty row; each successful DejData run replaces it with the queried row.
        /// </summary>
        private PrumernyPrijem MujPrumernyPrijem = new PrumernyPrijem();

        /// <summary>
        /// One report row holding the employee's identity, address, employment period and the two
        /// computed averages.
        /// </summary>
        public class PrumernyPrijem : AXBindableObjectBase
        {
            public int ZamOid { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public int CisloZamestnance { get; set; }
            public Nullable<DateTime> DatumNarozeni { get; set; }
            public decimal PrumernyCisty { get; set; }
            public decimal PrumernyHruby { get; set; }
            public DateTime ZamestnanOd { get; set; }
            public Nullable<DateTime> ZamestnanDo { get; set; }
            public string DruhCinnostiNazev { get; set; }
            public string Ulice { get; set; }
            public string Obec { get; set; }
            public string PSC { get; set; }
            public string DalsiSdeleni { get; set; }
        }
    }
}
