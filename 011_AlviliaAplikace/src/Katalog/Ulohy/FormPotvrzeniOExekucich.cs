/*
 * Drives a report form over ZamestnanecSrazka rows, which the code filters to those whose DruhMzdy
 * code is 520 to 529 and whose DatumDo is empty or not before the current closing period. Picking
 * an employee in the lookup clears the form and lists that employee's matching rows as case-number
 * entries in the combo. Picking an entry shows a prefix of NacteneExekuce in the table, and only
 * DejData fills that list. DejVarianty reads VyplatniDen and offers two variants. DejData reloads
 * processor, employee and deduction data for the Součinnost variant, and DejObjektPopisu then
 * packs the fields, NactenyZamestnanec, ExekuceNaZobrazeni and the licensed company's address into
 * one object.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Graphics;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog;
using Alvilia.Komunikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
   /// <summary>
   /// DejQuery yields ZamestnanecSrazka rows here, and this class adds the controls and state
   /// needed to pick one employee and one case number before the data is built.
   /// </summary>
   public class FormPotvrzeniOExekucich : FormSestavaTyp2<ZamestnanecSrazka>
   {        
     private AXLookUpControl ZamestnanecHledacek;
     private AXViewerControl TabulkaZamestnanecExekuce;
     private AXTextDataField ExekutorskyUrad;
     private AXTextDataField Exekutor;
     private AXTextDataField ExekutorUlice;
     private AXTextDataField ExekutorCisloPopisne;
     private AXTextDataField ExekutorMesto;
     private AXTextDataField ExekutorPSC;
     /// <summary>
     /// NaplnComboCislaJednaci fills this combo in DatumOd order, the same order DejData uses for
     /// NacteneExekuce, so a selected index is used as a row count into that list.
     /// </summary>
     private AXComboEdit ExekutorCisloJednaci;

     private AXTextDataField ZamestnanecJmeno;
     private AXTextDataField ZamestnanecPrijmeni;
     private AXTextDataField ZamestnanecUlice;
     private AXTextDataField ZamestnanecCisloPopisne;
     private AXTextDataField ZamestnanecMesto;
     private AXTextDataField ZamestnanecPSC;
     private AXTextDataField ZamestnanecPocetVyzivovanychDeti;
     private AXDateTimeDataField ZamestnanecZamestnanOd;
     private AXTextDataField ZamestnanecPrumernyCistyVydelek;

     private AXTextDataField Zpracoval;
     private AXTextDataField ZpracovalTel;
     private AXTextDataField ZpracovalEml;
     private AXTextDataField ZpracovalKde;
     private AXDateTimeDataField ZpracovalKdy;

     /// <summary>
     /// DejData copies these from the newest HlavickaHlaseniMzdy. When no header exists they keep
     /// their previous values, which start empty.
     /// </summary>
     public string ZpracovalJmeno = string.Empty;
     public string ZpracovalTelefon = string.Empty;
     public string ZpracovalEmail = string.Empty;

     /// <summary>
     /// Personal number of the selected employee, or 0 when the lookup holds no Zamestnanec. Every
     /// deduction and employee query in the class filters by it.
     /// </summary>
     private int ZamestnanecCislo = 0;

     /// <summary>
     /// Read once when the form object is constructed. Both queries keep rows whose DatumDo falls
     /// in this month or later.
     /// </summary>
     public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
     public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

     /// <summary>
     /// Set from a payroll header in DejVarianty and passed on by DejObjektPopisu. It stays 0 when
     /// no header exists.
     /// </summary>
     private int VyplatniDen = 0;


     /// <summary>
     /// DejData resets the writable properties of this instance by reflection and then replaces it
     /// with a freshly projected one.
     /// </summary>
     private MujZamestnanec NactenyZamestnanec = new MujZamestnanec();

     List<string> NactenaCislaJednaci = new List<string>();
     /// <summary>
     /// NacteneExekuce holds every qualifying deduction loaded by DejData. ExekuceNaZobrazeni is
     /// the prefix of it shown in the table and returned as report data.
     /// </summary>
     private List<Exekuce> NacteneExekuce = new List<Exekuce>();
     private List<Exekuce> ExekuceNaZobrazeni = new List<Exekuce>();
     /// <summary>
     /// Name and seat of the licence owner's company, evaluated at construction. The country code
     /// falls back to CZ when the seat has no Zeme.
     /// </summary>
     public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
     public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo);
     public string Company_Street_Number { get; set; } = PostovniAdresa.UrciCisloDomu(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo);
     public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;
     public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;
     public string Company_Country { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Zeme?.Kod ?? "CZ";

     /// <summary>
     /// Passes null to the base constructor. The form's controls are created in Init.
     /// </summary>
     public FormPotvrzeniOExekucich() : base(null)
     {
     }

     /// <summary>
     /// Builds the employee lookup, the deduction table, the executor fields with the case-number
     /// combo, the employee fields and the processor fields. Only the lookup and the combo get
     /// handlers, and these drive the loading. The other fields are inputs that DejData overwrites
     /// or DejObjektPopisu reads.
     /// </summary>
     protected override void Init()
     {
       base.Init();

       ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
       ZamestnanecHledacek.Caption = "Zaměstnanec";
       ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
       ZamestnanecHledacek.Mask = "ThisString";
       ZamestnanecHledacek.AlwaysEditable = false;
       // Every change of the selected employee clears the form and reloads the case-number combo.
       ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
       this.Add(ZamestnanecHledacek);

       TabulkaZamestnanecExekuce = new AXViewerControl(this, "TabulkaZamestnanecExekuce");
       TabulkaZamestnanecExekuce.Caption = "Exekuce zaměstnance";
       TabulkaZamestnanecExekuce.Enabled = true;
       this.Add(TabulkaZamestnanecExekuce);

       ExekutorskyUrad = new AXTextDataField(this, "ExekutorskyUrad");
       ExekutorskyUrad.Caption = "Exekutorský úřad";
       ExekutorskyUrad.AlwaysEditable = true;             
       this.Add(ExekutorskyUrad);

       Exekutor = new AXTextDataField(this, "Exekutor");
       Exekutor.Caption = "Exekutor";
       Exekutor.AlwaysEditable = true;             
       this.Add(Exekutor);

       ExekutorUlice = new AXTextDataField(this, "ExekutorUlice");
       ExekutorUlice.Caption = "Exekutor ulice";
       ExekutorUlice.AlwaysEditable = true;             
       this.Add(ExekutorUlice);

       ExekutorCisloPopisne = new AXTextDataField(this, "ExekutorCisloPopisne");
       ExekutorCisloPopisne.Caption = "Exekutor číslo popisné";
       ExekutorCisloPopisne.AlwaysEditable = true;             
       this.Add(ExekutorCisloPopisne);

       ExekutorMesto = new AXTextDataField(this, "ExekutorMesto");
       ExekutorMesto.Caption = "Exekutor město";
       ExekutorMesto.AlwaysEditable = true;             
       this.Add(ExekutorMesto);

       ExekutorPSC = new AXTextDataField(this, "ExekutorPSC");
       ExekutorPSC.Caption = "Exekutor PSČ";
       ExekutorPSC.AlwaysEditable = true;             
       this.Add(ExekutorPSC);

       ExekutorCisloJednaci = new AXComboEdit(this, "ExekutorCisloJednaci");
       ExekutorCisloJednaci.Caption = "Exekutor číslo jednací";
       ExekutorCisloJednaci.AlwaysEditable = true;             
       // Changing the selected case number trims the table to a prefix of NacteneExekuce.
       ExekutorCisloJednaci.SelectedIndexChanged += ExekutorCisloJednaci_SelectedIndexChanged;
       this.Add(ExekutorCisloJednaci);

       ZamestnanecJmeno = new AXTextDataField(this, "ZamestnanecJmeno");
       ZamestnanecJmeno.Caption = "Zaměstnanec jméno";
       ZamestnanecJmeno.AlwaysEditable = true;             
       this.Add(ZamestnanecJmeno);

       ZamestnanecPrijmeni = new AXTextDataField(this, "ZamestnanecPrijmeni");
       ZamestnanecPrijmeni.Caption = "Zaměstnanec příjmení";
       ZamestnanecPrijmeni.AlwaysEditable = true;             
       this.Add(ZamestnanecPrijmeni);

       ZamestnanecUlice = new AXTextDataField(this, "ZamestnanecUlice");
       ZamestnanecUlice.Caption = "Zaměstnanec ulice";
       ZamestnanecUlice.AlwaysEditable = true;             
       this.Add(ZamestnanecUlice);

       ZamestnanecCisloPopisne = new AXTextDataField(this, "ZamestnanecCisloPopisne");
       ZamestnanecCisloPopisne.Caption = "Zaměstnanec číslo popisné";
       ZamestnanecCisloPopisne.AlwaysEditable = true;             
       this.Add(ZamestnanecCisloPopisne);

       ZamestnanecMesto = new AXTextDataField(this, "ZamestnanecMesto");
       ZamestnanecMesto.Caption = "Zaměstnanec město";
       ZamestnanecMesto.AlwaysEditable = true;             
       this.Add(ZamestnanecMesto);

       ZamestnanecPSC = new AXTextDataField(this, "ZamestnanecPCS");
       ZamestnanecPSC.Caption = "Zaměstnanec PSČ";
       ZamestnanecPSC.AlwaysEditable = true;             
       this.Add(ZamestnanecPSC);

       ZamestnanecPocetVyzivovanychDeti = new AXTextDataField(this, "PocetVyzivovanychDeti");
       ZamestnanecPocetVyzivovanychDeti.Caption = "Počet vyživovaných dětí";
       ZamestnanecPocetVyzivovanychDeti.AlwaysEditable = true;             
       this.Add(ZamestnanecPocetVyzivovanychDeti);

       ZamestnanecZamestnanOd = new AXDateTimeDataField(this, "ZamestnanOd");
       ZamestnanecZamestnanOd.Caption = "Zaměstnanec zaměstnán od";
       ZamestnanecZamestnanOd.AlwaysEditable = true;             
       this.Add(ZamestnanecZamestnanOd);

       ZamestnanecPrumernyCistyVydelek = new AXTextDataField(this, "PrumernyCistyVydelek");
       ZamestnanecPrumernyCistyVydelek.Caption = "Průměrný čistý výdělek";
       ZamestnanecPrumernyCistyVydelek.AlwaysEditable = true;             
       this.Add(ZamestnanecPrumernyCistyVydelek);

       Zpracoval = new AXTextDataField(this, "Zpracoval");
       Zpracoval.Caption = "Zpracoval jméno";
       Zpracoval.AlwaysEditable = true;             
       this.Add(Zpracoval);

       ZpracovalTel = new AXTextDataField(this, "ZpracovalTel");
       ZpracovalTel.Caption = "Zpracoval telefon";
       ZpracovalTel.AlwaysEditable = true;             
       this.Add(ZpracovalTel);

       ZpracovalEml= new AXTextDataField(this, "ZpracovalEmail");
       ZpracovalEml.Caption = "Zpracoval email";
       ZpracovalEml.AlwaysEditable = true;             
       this.Add(ZpracovalEml);

       ZpracovalKde = new AXTextDataField(this, "ZpracovalKde");
       ZpracovalKde.Caption = "Zpracoval kde";
       ZpracovalKde.AlwaysEditable = true;             
       this.Add(ZpracovalKde);

       ZpracovalKdy = new AXDateTimeDataField(this, "ZpracovalKdy");
       ZpracovalKdy.Caption = "Zpracoval kdy";
       ZpracovalKdy.AlwaysEditable = true;             
       // The processing date defaults to today. Neither ClearGUI nor DejData touches it, so an
       // edited date stays.
       ZpracovalKdy.Data = DateTime.Today;
       this.Add(ZpracovalKdy);
     }

     /// <summary>
     /// Shows the first SelectedIndex rows of NacteneExekuce. With index 2 and five loaded rows,
     /// GetRange(0, 2) shows rows 0 and 1. NacteneExekuce is filled only by DejData, so before a
     /// Součinnost run the count check fails and the table stays as it is.
     /// </summary>
     private void ExekutorCisloJednaci_SelectedIndexChanged(object sender, EventArgs e)
     {
       if(ExekutorCisloJednaci.SelectedIndex != -1)
       {
         int index = (int)ExekutorCisloJednaci.SelectedIndex;

         // The lifted comparison yields false when the list is null, and Count > index keeps
         // GetRange inside the list.
         if((NacteneExekuce?.Count > index))
         {
           ExekuceNaZobrazeni = NacteneExekuce.GetRange(0, index);

           TabulkaZamestnanecExekuce.Data = ExekuceNaZobrazeni;
           TabulkaZamestnanecExekuce.Update();
         }         
       }
     }

     /// <summary>
     /// Lists the selected employee's deductions as combo entries. The period filter is composed
     /// before AsEnumerable. The wage-type code is then tested in memory with int.TryParse.
     /// </summary>
     private void NaplnComboCislaJednaci()
     {
       // A row is kept when DatumDo is empty or its Year*100+Month is not before the closing
       // period. With AktualniRok R and AktualniMesic 3, the threshold is R*100+3: month 5 of R
       // gives R*100+5 and stays, month 2 of R is dropped, and January of R+1 gives (R+1)*100+1
       // and stays. A Kod that is null, not numeric or outside 520 to 529 drops the row.
       var seznamExekuci = (from zsr in DejQuery().Where(zsr => zsr.Zamestnanec.OsobniCislo == ZamestnanecCislo && ((zsr.DatumDo == null) || (zsr.DatumDo.Value.Year * 100 + zsr.DatumDo.Value.Month >= AktualniRok * 100 + AktualniMesic))).OrderBy(zsr => zsr.DatumOd).AsEnumerable()
                            where zsr.DruhMzdy.Kod is string kod && int.TryParse(kod, out int kodValue) && (kodValue >= 520 && kodValue <= 529)
                            select new
                            {
                             poznamka = zsr.Poznamka,
                             datumOd = zsr.DatumOd.Value
                            }).ToList();

       ExekutorCisloJednaci.Items.Clear();

       foreach(var exekuce in seznamExekuci)
       {
         // Each entry is Poznamka, a dash and DatumOd formatted as dd.MM.yyyy.
         ExekutorCisloJednaci.Items.Add(exekuce.poznamka + " - " + exekuce.datumOd.ToString("dd.MM.yyyy"));
       }

       // A null selection is what DejData treats as no case number chosen, until the user picks
       // one.
       ExekutorCisloJednaci.SelectedIndex = null;
       ExekutorCisloJednaci.Update();
     }

     /// <summary>
     /// Empties the fields covered by ClearGUI and the table first. The combo is refilled only when
     /// the lookup holds a Zamestnanec.
     /// </summary>
     private void ZamestnanecHledacek_DataChanged(object? sender, EventArgs e)
     {        
       ClearGUI();

       TabulkaZamestnanecExekuce.Data = null;
       TabulkaZamestnanecExekuce.Update();

       if (ZamestnanecHledacek.Data is Zamestnanec zamestnanec)
       {
         ZamestnanecCislo = zamestnanec.OsobniCislo;

         NaplnComboCislaJednaci();
       }
       else
       {
         // With no Zamestnanec selected, the personal number falls back to 0.
         ZamestnanecCislo = 0;
       }
     }

     /// <summary>
     /// Empties the table, the executor fields and the employee fields. The processor fields,
     /// PocetVyzivovanychDeti and the combo are left as they are.
     /// </summary>
     public void ClearGUI()
     {
       TabulkaZamestnanecExekuce.Data = null;
       TabulkaZamestnanecExekuce.Update();

       Exekutor.Data = null;
       ExekutorskyUrad.Data = null;
       ExekutorUlice.Data = null;
       ExekutorCisloPopisne.Data = null;
       ExekutorMesto.Data = null;
       ExekutorPSC.Data = null;

       ZamestnanecJmeno.Data = null;
       ZamestnanecPrijmeni.Data = null;
       ZamestnanecUlice.Data = null;
       ZamestnanecCisloPopisne.Data = null;
       ZamestnanecMesto.Data = null;
       ZamestnanecPSC.Data = null;     
       ZamestnanecPrumernyCistyVydelek.Data = null;
       ZamestnanecZamestnanOd.Data = null;
     }

     /// <summary>
     /// Besides returning the variant names, it loads VyplatniDen. The using block disposes the
     /// data space once the header is read.
     /// </summary>
     public override List<string> DejVarianty()
     {
       using (var ds = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
       {
         // Takes the last header in the query's own order. When none exists, VyplatniDen keeps its
         // current value.
         HlavickaHlaseniMzdy hlavicka = ds.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).LastOrDefault();
         if (hlavicka is not null)
           VyplatniDen = hlavicka.VyplatniDen;
       }

       // The Součinnost text must match the comparison in DejData exactly, because only that
       // variant loads data there.
       return new List<string>()
       {
         "Součinnost",
         "Potvrzení o exekučních srážkách"
       };
     }       

     /// <summary>
     /// Returns every space-separated word except the last, rejoined with single spaces, so "alpha
     /// beta 12" gives "alpha beta". Null or one-word input gives an empty string. Consecutive
     /// spaces yield empty words, and these are kept, so "a  b 3" gives "a  b".
     /// </summary>
     public static string UrciUlici(string adresa)
     {
       string ulice = string.Empty;
       
       string[] slova = adresa?.Split(' ');

       if((slova != null) && (slova.Count() > 1))
       {
         // The loop stops before the last word. A space follows every word except the one at index
         // Count-2, so the result has no trailing space.
         for (int i = 0; i < slova.Count() - 1; i++)
         { 
           ulice = ulice + slova[i];

           if (i != slova.Count() - 2)
           {
             ulice = ulice + " ";
           }
         }
       }

       return ulice;
     }

     /// <summary>
     /// Rebuilds the report data on each call. It keeps the typed executor fields, clears the rest,
     /// resets the loaded state and reloads the processor details. With an employee and a case
     /// number chosen, the Součinnost variant then loads deductions and employee details and
     /// returns the shown prefix. A missing employee or case number ends in a warning and null, and
     /// the other variant also returns null.
     /// </summary>
     public override IList DejData()
     {
       // ClearGUI also clears the executor fields, so their typed values are saved here and
       // written back right after it.
       var exekutorskyUrad = ExekutorskyUrad.Data;
       var exekutor = Exekutor.Data;
       var exekutorUlice = ExekutorUlice.Data;
       var exekutorCisloPopisne = ExekutorCisloPopisne.Data;
       var exekutorMesto = ExekutorMesto.Data;
       var exekutorPSC = ExekutorPSC.Data;

       ClearGUI();

       ExekutorskyUrad.Data = exekutorskyUrad;
       Exekutor.Data = exekutor;
       ExekutorUlice.Data = exekutorUlice;
       ExekutorCisloPopisne.Data = exekutorCisloPopisne;
       ExekutorMesto.Data = exekutorMesto;
       ExekutorPSC.Data = exekutorPSC;

       NactenaCislaJednaci.Clear();
       NacteneExekuce.Clear();
       ExekuceNaZobrazeni.Clear();

       // Sets each writable public instance property of the previous NactenyZamestnanec to its
       // type default. Value types get a fresh default instance (0 for int and decimal, false for
       // bool), and reference types get null.
       foreach (var property in NactenyZamestnanec.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
       {
         if (property.CanWrite)
         {
           var value = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;

           property.SetValue(NactenyZamestnanec, value);
         }
       }

       // All headers are loaded and sorted in memory by Rok, then Mesic, both descending, so the
       // newest period wins. For example, headers for (R, 12) and (R+1, 1) give the one for R+1,
       // month 1. The name joins first name and surname with a space.
       HlavickaHlaseniMzdy hlavicka = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();

       if (hlavicka is not null)
       {
         ZpracovalJmeno = hlavicka.ZpracovalJmeno + " " + hlavicka.ZpracovalPrijmeni;
         ZpracovalTelefon = hlavicka.KontaktniTelefon;
         ZpracovalEmail = hlavicka.KontaktniEmail;
       }

       Zpracoval.Data = ZpracovalJmeno;
       ZpracovalTel.Data = ZpracovalTelefon;
       ZpracovalEml.Data = ZpracovalEmail;

       // Stays null on every path that does not load the Součinnost data.
       IList DejData = null;

       if(ZamestnanecHledacek.Data is Zamestnanec)
       {
         // SelectedIndex can be null after NaplnComboCislaJednaci. A null index makes the < 0 test
         // false, so the explicit null check is what catches it.
         if ((ExekutorCisloJednaci.SelectedIndex < 0) || (ExekutorCisloJednaci.SelectedIndex == null))
         {
           SupervisorCore.ShowDialogMessage("Není vybráno číslo jednací exekuce", "", AXDialogButtons.OK, AXDialogIcons.Warning);
           return DejData;
         }

         // Only this variant loads data. ZvolenaVarianta comes from the base form.
         if(ZvolenaVarianta == "Součinnost")
         {
           // Uses the same selection and DatumOd order as NaplnComboCislaJednaci, so combo index k
           // and list position k refer to the same deduction.
           List<Exekuce> exekuceZamestnance = (from zsr in DejQuery().Where(zsr => zsr.Zamestnanec.OsobniCislo == ZamestnanecCislo && (zsr.DatumDo == null || (zsr.DatumDo.Value.Year * 100 + zsr.DatumDo.Value.Month >= AktualniRok * 100 + AktualniMesic))).OrderBy(zsr => zsr.DatumOd).AsEnumerable()
                                               where zsr.DruhMzdy.Kod is string kod && // Ověříme, že kod není null
                                                     int.TryParse(zsr.DruhMzdy.Kod, out int kodValue) && // Převedeme kod na int
                                                     (kodValue >= 520 && kodValue <= 529) // Porovnáme rozsah
                                               select new Exekuce
                                               {
                                                 // CisloJednaci comes from Poznamka, and codes 520 to
                                                 // 523 set JePrednostni. Splatit is what remains:
                                                 // CelkovaSrazka 50000 with SrazenoCelkem 12000 gives
                                                 // 38000. SplacenoUJinych is always 0.
                                                 CisloJednaci = zsr.Poznamka,
                                                 VysePohledavky = zsr.CelkovaSrazka,
                                                 DatumDoruceni = zsr.DatumOd.Value,
                                                 JePrednostni = zsr.DruhMzdy.Kod == "520" || zsr.DruhMzdy.Kod == "521" || zsr.DruhMzdy.Kod == "522" || zsr.DruhMzdy.Kod == "523",
                                                 Splaceno = zsr.SrazenoCelkem,
                                                 Splatit = zsr.CelkovaSrazka - zsr.SrazenoCelkem,
                                                 SplacenoUJinych = 0
                                               }).ToList();

           NacteneExekuce = exekuceZamestnance;


           // Projects the employee with this personal number into a MujZamestnanec. PostovniAdresa
           // splits the street and house number out of the seat. FirstOrDefault gives null when no
           // employee matches, and the check below handles that.
           NactenyZamestnanec = (from z in DatovyProstor.Session.Query<Zamestnanec>().Where(z => z.OsobniCislo == ZamestnanecCislo)
                                 select new MujZamestnanec
                                  {
                                   Zamc = z,
                                   Jmeno = z.Osoba.Jmeno,
                                   Prijmeni = z.Osoba.Prijmeni,
                                   ZamestnanOd = z.DatumNastupu,
                                   RodneCislo = z.RodneCislo,
                                   Ulice = PostovniAdresa.UrciUlici(z.Osoba.VychoziVazba.Sidlo),
                                   CisloPopisne = PostovniAdresa.UrciCisloDomu(z.Osoba.VychoziVazba.Sidlo),
                                   CisloOrientacni = z.Osoba.VychoziVazba.Sidlo.CisloOrientacni,
                                   Mesto = z.Osoba.VychoziVazba.Sidlo.Obec,
                                   PSC = z.Osoba.VychoziVazba.Sidlo.PSC,
                                   PocetVyzivovanychOsob = z.AktualniMesicniUdaje.ZvyseniNesrazitelneCastky,
                                   DruhPracovnihoPomeru = z.VydelecnaCinnost.Kod,
                                   DobaNeurcita = z.NaDobuNeurcitou,
                                   DobaUrcitaDo = z.DobaUrcitaDo,
                                 }).ToList().FirstOrDefault();

           // Both start at 0 and are filled through ref by DejPrumeryProPracovniUrad.
           decimal prumernyCistyVydelek = 0;
           decimal vyplaceno = 0;

           if (NactenyZamestnanec != null)
           {
             ZamestnanecJmeno.Data = NactenyZamestnanec.Jmeno;
             ZamestnanecPrijmeni.Data = NactenyZamestnanec.Prijmeni;
             ZamestnanecUlice.Data = NactenyZamestnanec.Ulice;
             ZamestnanecCisloPopisne.Data = NactenyZamestnanec.CisloPopisne;
             ZamestnanecMesto.Data = NactenyZamestnanec.Mesto;
             ZamestnanecPSC.Data = NactenyZamestnanec.PSC;                
             ZamestnanecPocetVyzivovanychDeti.Data = NactenyZamestnanec.PocetVyzivovanychOsob;
             ZamestnanecZamestnanOd.Data = NactenyZamestnanec.ZamestnanOd;


             // Computes the averages for the employee as of today. The net average is then stored
             // on NactenyZamestnanec, so the report object carries it too.
             BLMzdyZalnovio.DejPrumeryProPracovniUrad(NactenyZamestnanec.Zamc, DateTime.Today, ref vyplaceno, ref prumernyCistyVydelek);

             NactenyZamestnanec.PrumernyCistyPrijem = prumernyCistyVydelek;

             // The format 0 rounds to a whole number, so 23456.6 is shown as 23457.
             ZamestnanecPrumernyCistyVydelek.Data = NactenyZamestnanec.PrumernyCistyPrijem.ToString("0");
           }

           // Repeats the combo handler's prefix logic on the freshly loaded list. A ks equal to
           // the count shows all rows.
           if ((ExekutorCisloJednaci.SelectedIndex != -1))
           {
             var ks = ExekutorCisloJednaci.SelectedIndex;

             if ((NacteneExekuce?.Count >= ks))
             {
               ExekuceNaZobrazeni = NacteneExekuce.GetRange(0, (int)ks);

               TabulkaZamestnanecExekuce.Data = ExekuceNaZobrazeni;
               TabulkaZamestnanecExekuce.Update();
             }
           }

           // The returned list is the same instance that DejObjektPopisu passes as Exekuce.
           DejData = ExekuceNaZobrazeni;
         }
       }
       else
       {
         SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", AXDialogButtons.OK, AXDialogIcons.Warning);
         return DejData;
       }

       return DejData;
     }

     /// <summary>
     /// Packs into one anonymous object what the report receives: the criteria text, the executor
     /// and processor fields, the combo's Data, the employee loaded by DejData, the shown
     /// deductions, the company address and VyplatniDen. Members written without a name take the
     /// source member's name, so renaming a property changes the object the report gets.
     /// </summary>
     public override object DejObjektPopisu()
     {
        return new
        {
          Param = DejPopisCriteria(),

          Exekutorsky_Urad = ExekutorskyUrad.Data,
          Exekutor = Exekutor.Data,

          Exekutor_Ulice = ExekutorUlice.Data,
          Exekutor_Cislo_Popisne = ExekutorCisloPopisne.Data,
          Exekutor_Mesto = ExekutorMesto.Data,
          Exekutor_PSC = ExekutorPSC.Data,       

          Exekutor_Cislo_jednaci = ExekutorCisloJednaci.Data,

          Zpracoval_Jmeno = Zpracoval.Data,
          Zpracoval_Telefon = ZpracovalTel.Data,
          Zpracoval_Misto = ZpracovalKde.Data,
          Zpracoval_Datum = ZpracovalKdy.Data,

          Zamestnanec = NactenyZamestnanec,
          Exekuce = ExekuceNaZobrazeni,

          Company_Name,
          Company_Street,
          Company_Street_Number,
          Company_City,
          Company_Postal_Code,
          Company_Country,
          VyplatniDen,
        };
     }

     /// <summary>
     /// Flat holder of one employee's details for the report. The projection in DejData fills it,
     /// and DejData resets it by reflection before each reload.
     /// </summary>
     public class MujZamestnanec
     {
       public Zamestnanec Zamc { get; set; }

       public string Jmeno { get; set; }
       public string Prijmeni { get; set; }
       public string RodneCislo { get; set; }

       public string Ulice { get; set; }
       public string CisloPopisne { get; set; }
       public string CisloOrientacni { get; set; }
       public string Mesto { get; set; }
       public string PSC { get; set; }

       /// <summary>
       /// Filled from the employee's AktualniMesicniUdaje.ZvyseniNesrazitelneCastky.
       /// </summary>
       public int PocetVyzivovanychOsob { get; set; }

       public string DruhPracovnihoPomeru { get; set; }

       public bool DobaNeurcita {get;set;}
       public DateTime? DobaUrcitaDo {get;set;}
       public DateTime ZamestnanOd { get; set; }
       public decimal PouzitelnaCastNezabavitelneCastky {get;set;}
       public decimal CastkaNaOSSZProVyplatuDavek {get;set;}
       
       public decimal PrumernyCistyPrijem {get; set;}
     }

     /// <summary>
     /// One deduction row, as shown in TabulkaZamestnanecExekuce and returned by DejData.
     /// </summary>
     public class Exekuce : AXBindableObjectBase
     {
       public string CisloJednaci { get; set; }
       public decimal VysePohledavky { get; set; }
       public DateTime DatumDoruceni { get; set; }
       public bool JePrednostni { get; set; }
       public decimal Splatit { get; set; }
       public decimal Splaceno { get; set; }
       public decimal SplacenoUJinych { get; set; }
     }
   }
}
