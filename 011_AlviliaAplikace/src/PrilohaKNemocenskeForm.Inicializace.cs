/*
 * Builds the attachment form's whole control set in one Init pass. Three data sources are created
 * and given the employee, payment and benefit objects. Each field is then created, captioned,
 * flagged, optionally bound to one source and added to the form. Controls bound to "ds" or
 * "ds_platba" take their values from that source's object. Unbound controls, including every OPP,
 * PPM, DLO and OSE field, keep their values only in the control. Selection, data-change, click and
 * look-up events are hooked to the form's handlers as each control is built, so a handler attached
 * before a default is set can react to that default, and one employee filter condition for the
 * report part is registered after the last control.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;


public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// Builds every control of the attachment form. Call order matters: the base form is
    /// initialised first, the three data sources get their objects next, and only then are fields
    /// created and bound to them.
    /// </summary>
    protected override void Init()
    {
        // Runs first so the base form's own setup exists before this form adds controls to it.
        base.Init();

        // Three separate sources: "ds" is the employee data, "ds_platba" the payment details and
        // "ds_davka" the benefit data. Each field below is bound to exactly one of them, or to
        // none.
        datasource = new AXDataObjectDataSource(this, "ds");
        datasource_platba = new AXDataObjectDataSource(this, "ds_platba");
        datasource_davka = new AXDataObjectDataSource(this, "ds_davka");

        // Data is assigned before any field is bound, so a field reads its starting value from a
        // populated object rather than an empty source.
        datasource.Data = MujZamestnanec;
        // MojePlatebniUdaje is read again further down, where its NaUcetCZ flag sets the starting
        // Enabled state of the four domestic account fields. It must be a non-null object by the
        // time Init reaches those lines, or reading NaUcetCZ throws a NullReferenceException.
        datasource_platba.Data = MojePlatebniUdaje;
        datasource_davka.Data = DataZDavky;

        // Leaves the form editable. Fields marked AlwaysEditable stay editable either way.
        ReadOnly = false;
        // Runs after the sources are filled and before any control exists. It is given the session
        // of DatovyProstor, while the stored-path look-up further down goes through
        // DataSpace.Session.
        UcetniRok.DejAktualniRok(DatovyProstor.Session);

        #region Business Logic

        // Benefit selector. Its SelectedIndexChanged handler is attached before the control is
        // added, so a later change of benefit reaches the handler.
        Davka = new AXComboEdit(this, "davka");
        // The benefit selector is the only combo in Init whose item list is not filled here;
        // C_Druh and the two relation combos get their items from enums. It also sets no
        // AlwaysEditable, so its editability follows the ReadOnly setting made just above.
        Davka.Caption = "Davka";
        Davka.SelectedIndexChanged += Davka_SelectedIndexChanged;
        Add(Davka);

        // The decision number is an unbound text field. What the user types stays in the control
        // and is not written to the employee, payment or benefit object.
        CisloRozhodnuti = new AXTextDataField(this, "CisloRozhodnuti");
        CisloRozhodnuti.Caption = "Číslo rozhodnutí";
        CisloRozhodnuti.AlwaysEditable = true;
        Add(CisloRozhodnuti);

        // The filing action is offered both as this radio group and as the three check boxes
        // below. Index 0 "Vznik" is the default.
        AkcePodani = new AXRadioEdit(this, "AkcePodani");
        AkcePodani.Caption = "Akce podání";
        AkcePodani.Items.Add(new RadioItem("Vznik"));
        AkcePodani.Items.Add(new RadioItem("Trvání"));
        AkcePodani.Items.Add(new RadioItem("Ukončení"));
        AkcePodani.Enabled = true;
        AkcePodani.AlwaysEditable = true;
        Add(AkcePodani);
        // The default is set after Add, and no handler is attached to this radio, so nothing else
        // reacts to the starting value.
        AkcePodani.SelectedIndex = 0;

        // The three stored-report fields below are display only. They are disabled and not
        // AlwaysEditable.
        HlaseniAkcePodani = new AXTextDataField(this, "HlaseniAkcePodani");
        // The stored report's action, creator and creation time are shown in three fields that
        // have Enabled false and no data source. Their text can therefore be set only from code,
        // not typed by the user, and nothing in Init assigns their Data.
        HlaseniAkcePodani.Caption = "Akce uloženého hlášení";
        HlaseniAkcePodani.Enabled = false;
        Add(HlaseniAkcePodani);

        HlaseniVytvoril = new AXTextDataField(this, "HlaseniVytvoril");
        HlaseniVytvoril.Caption = "Hlášení vytvořil";
        HlaseniVytvoril.Enabled = false;
        Add(HlaseniVytvoril);

        HlaseniVytvoreno = new AXTextDataField(this, "HlaseniVytvoreno");
        HlaseniVytvoreno.Caption = "Hlášení vytvořeno";
        HlaseniVytvoreno.Enabled = false;
        Add(HlaseniVytvoreno);

        // The check-box defaults match the radio default: Vznik is true, Trvání and Ukončení are
        // false. Change both together if the default action changes.
        AkcePodaniVznik = new AXCheckBoxControl(this, "AkcePodaniVznik");
        // Data = true ticks this box at start, in line with AkcePodani index 0. Init wires no
        // handler between the radio and the three boxes, so nothing set up here keeps them in
        // step. For example, choosing "Trvání" in the radio moves its index to 1, while
        // AkcePodaniVznik keeps true and AkcePodaniTrvani keeps false.
        AkcePodaniVznik.Caption = "Akce podání vznik";
        AkcePodaniVznik.Enabled = true;
        AkcePodaniVznik.AlwaysEditable = true;
        AkcePodaniVznik.Data = true;
        Add(AkcePodaniVznik);

        // These three boxes set no GroupIndex, unlike the four payment boxes further down, so they
        // are not placed in a shared group. Each one keeps its own Data value.
        AkcePodaniTrvani = new AXCheckBoxControl(this, "AkcePodaniTrvani");
        AkcePodaniTrvani.Caption = "Akce podání trvání";
        AkcePodaniTrvani.Enabled = true;
        AkcePodaniTrvani.AlwaysEditable = true;
        AkcePodaniTrvani.Data = false;
        Add(AkcePodaniTrvani);

        AkcePodaniUkonceni = new AXCheckBoxControl(this, "AkcePodaniUkonceni");
        AkcePodaniUkonceni.Caption = "Akce podání ukončení";
        AkcePodaniUkonceni.Enabled = true;
        AkcePodaniUkonceni.AlwaysEditable = true;
        AkcePodaniUkonceni.Data = false;
        Add(AkcePodaniUkonceni);

        // Bound to the employee source, unlike the filing-action controls, which hold only form
        // state.
        PredpoklananyPrijem = new AXTextDataField(this, "PredpokladanyPrijem");
        PredpoklananyPrijem.Caption = "Předpokládaný příjem";
        PredpoklananyPrijem.AlwaysEditable = true;
        PredpoklananyPrijem.DataSource = datasource;
        Add(PredpoklananyPrijem);

        // Each of the four action buttons is enabled from creation and subscribes its own Clicked
        // handler. Export to XML, sending through the data box, sending through VREP and saving
        // data are therefore separate entry points that share no handler. None of the buttons sets
        // AlwaysEditable or a data source.
        buttonExportToXML = new AXButtonDataField(this, "ExportToXML");
        buttonExportToXML.Caption = "Export do XML";
        buttonExportToXML.Clicked += ButtonExport_Clicked;
        buttonExportToXML.Enabled = true;
        Add(buttonExportToXML);

        buttonPoslatPresISDS = new AXButtonDataField(this, "PoslatPresISDS");
        buttonPoslatPresISDS.Caption = "Poslat přes datovou schránku";
        buttonPoslatPresISDS.Clicked += ButtonPoslatPresISDS_Clicked;
        buttonPoslatPresISDS.Enabled = true;
        Add(buttonPoslatPresISDS);

        buttonPoslatPresVREP = new AXButtonDataField(this, "PoslatPresVREP");
        buttonPoslatPresVREP.Caption = "Poslat přes VREP";
        buttonPoslatPresVREP.Clicked += ButtonPoslatPresVREP_Clicked;
        buttonPoslatPresVREP.Enabled = true;
        Add(buttonPoslatPresVREP);

        buttonUlozData = new AXButtonDataField(this, "UlozData");
        buttonUlozData.Caption = "Ulož Data";
        buttonUlozData.Clicked += ButtonUlozData_Clicked;
        buttonUlozData.Enabled = true;
        Add(buttonUlozData);

        // Path of the output file. LinkOpened lets the user act on the stored path.
        NazevSouboru = new AXTextDataField(this, "cesta");
        // The path field is created under the key "cesta" and has no data source. Its value is set
        // directly through Data by the look-up below rather than by binding.
        NazevSouboru.Caption = "Cesta k souboru";
        NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
        // Add runs before the look-up, so the control is on the form whether or not a path is
        // found.
        Add(NazevSouboru);
        // The stored path is looked up only when a data space exists. Without one, the field stays
        // empty.
        if (DataSpace != null)
        {
            // FirstOrDefault returns null when no CestaKSouboru row has this code, which leaves
            // the field empty instead of throwing.
            NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
        }

        A_Hodin = new AXTextDataField(this, "hodin");
        A_Hodin.Caption = "Hodin";
        A_Hodin.AlwaysEditable = true;
        A_Hodin.DataSource = datasource;
        // The decimal member type makes the field hold a number rather than free text. The same
        // applies to every hours field below that sets typeof(decimal).
        A_Hodin.DataMemberInfo = typeof(decimal);
        Add(A_Hodin);

        // Has the same caption "Hodin" as the field above but a different name "smenahodin", so
        // the two are told apart by name, not by caption.
        A_Smena_Hodin = new AXTextDataField(this, "smenahodin");
        A_Smena_Hodin.Caption = "Hodin";
        A_Smena_Hodin.AlwaysEditable = true;
        A_Smena_Hodin.DataSource = datasource;
        A_Smena_Hodin.DataMemberInfo = typeof(decimal);
        Add(A_Smena_Hodin);

        // Yes/no radios in this form follow one order: index 0 is "ano" and index 1 is "ne". Code
        // that reads SelectedIndex depends on this order.
        A_VDenVznikuPracoval = new AXRadioEdit(this, "vDenVznikuPracoval");
        A_VDenVznikuPracoval.Caption = "V den vzniku pracoval";
        A_VDenVznikuPracoval.Items.Add("ano");
        A_VDenVznikuPracoval.Items.Add("ne");
        A_VDenVznikuPracoval.Enabled = true;
        A_VDenVznikuPracoval.AlwaysEditable = true;
        // The handler is attached before the default index is set, so setting index 1 ("ne") can
        // already run it during Init. Moving the subscription below the default would skip that
        // first call.
        A_VDenVznikuPracoval.SelectedIndexChanged += A_VDenVznikuPracoval_SelectedIndexChanged;
        // The binding is set after the subscription and before the default index, so when
        // SelectedIndex becomes 1 the control is already attached to MujZamestnanec. Each bound
        // yes/no radio through I_Insolvence repeats this subscribe, bind, set-index order.
        A_VDenVznikuPracoval.DataSource = datasource;
        A_VDenVznikuPracoval.SelectedIndex = 1;
        Add(A_VDenVznikuPracoval);
        // Update after Add makes the control show the default chosen above.
        A_VDenVznikuPracoval.Update();

        B_Prijem = new AXTextDataField(this, "prijem");
        B_Prijem.Caption = "Příjem";
        B_Prijem.AlwaysEditable = true;
        B_Prijem.DataSource = datasource;
        Add(B_Prijem);

        // Pension-type picker. The empty first item means "no type", so the enum values sit at
        // index 1 and up, shifted by one from their position in the list.
        C_Druh = new AXComboEdit(this, "druh");
        C_Druh.Caption = "Druh důchodu";
        C_Druh.AlwaysEditable = true;
        C_Druh.Items.Add("");
        // Enum.GetValues lists the values in order of their underlying numbers, so the item order
        // follows the DruhyDuchodu declaration values.
        foreach (var item in Enum.GetValues(typeof(DruhyDuchodu)))
        {
            // Each item is the boxed enum value itself, not its name string. For example, if
            // DruhyDuchodu declared values with underlying numbers 0, 1 and 2, the list would read
            // "", then those three values, and the value numbered 1 would sit at index 2. Mapping
            // a selected index back to the enum therefore means subtracting one, after first
            // ruling out -1 and 0.
            C_Druh.Items.Add(item);
        }
        
        // Subscribed before the -1 reset, in the same subscribe-then-default order the bound
        // radios use.
        C_Druh.SelectedIndexChanged += C_Druh_SelectedIndexChanged;
        // -1 leaves nothing selected at start, not even the empty item. Code reading the selection
        // must handle both -1 and 0.
        C_Druh.SelectedIndex = -1;
        Add(C_Druh);

        // Default "ne". The handler subscribed above can react to this starting value, as it can
        // for the other radios below.
        C_Pobira_Duchod = new AXRadioEdit(this, "pobiraDuchod");
        C_Pobira_Duchod.Caption = "Pobírá důchod";
        C_Pobira_Duchod.Items.Add("ano");
        C_Pobira_Duchod.Items.Add("ne");
        C_Pobira_Duchod.Enabled = true;
        C_Pobira_Duchod.AlwaysEditable = true;
        C_Pobira_Duchod.SelectedIndexChanged += C_Pobira_Duchod_SelectedIndexChanged;
        C_Pobira_Duchod.DataSource = datasource;
        C_Pobira_Duchod.SelectedIndex = 1;
        Add(C_Pobira_Duchod);

        // Group D holds two bound yes/no radios, student status and employment during holidays.
        // Each has its own SelectedIndexChanged handler and starts at index 1 "ne", and Init does
        // not link the two to each other.
        D_Je_Studentem = new AXRadioEdit(this, "jestudentem");
        D_Je_Studentem.Caption = "Je studentem";
        D_Je_Studentem.Items.Add("ano");
        D_Je_Studentem.Items.Add("ne");
        D_Je_Studentem.Enabled = true;
        D_Je_Studentem.AlwaysEditable = true;
        D_Je_Studentem.SelectedIndexChanged += D_Je_Studentem_SelectedIndexChanged;
        D_Je_Studentem.DataSource = datasource;
        D_Je_Studentem.SelectedIndex = 1;
        Add(D_Je_Studentem);

        D_Zamestnan_O_Prazdninach = new AXRadioEdit(this, "zamestnanoprazdninach");
        D_Zamestnan_O_Prazdninach.Caption = "Zaměstnán o prázdninách";
        D_Zamestnan_O_Prazdninach.Items.Add("ano");
        D_Zamestnan_O_Prazdninach.Items.Add("ne");
        D_Zamestnan_O_Prazdninach.Enabled = true;
        D_Zamestnan_O_Prazdninach.AlwaysEditable = true;
        D_Zamestnan_O_Prazdninach.SelectedIndexChanged += D_Zamestnan_O_Prazdninach_SelectedIndexChanged;
        D_Zamestnan_O_Prazdninach.DataSource = datasource;
        D_Zamestnan_O_Prazdninach.SelectedIndex = 1;
        Add(D_Zamestnan_O_Prazdninach);

        // E is a single bound yes/no radio set up like the D pair, with its own handler and index
        // 1 "ne" as its start.
        E_Zamestnan_Na_Dobu_Prac_Volna = new AXRadioEdit(this, "zamestnanjennadobupracvolna");
        E_Zamestnan_Na_Dobu_Prac_Volna.Caption = "Zaměstnán jen na dobu placeného volna";
        E_Zamestnan_Na_Dobu_Prac_Volna.Items.Add("ano");
        E_Zamestnan_Na_Dobu_Prac_Volna.Items.Add("ne");
        E_Zamestnan_Na_Dobu_Prac_Volna.Enabled = true;
        E_Zamestnan_Na_Dobu_Prac_Volna.AlwaysEditable = true;
        E_Zamestnan_Na_Dobu_Prac_Volna.SelectedIndexChanged += E_Zamestnan_Na_Dobu_Prac_Volna_SelectedIndexChanged;
        E_Zamestnan_Na_Dobu_Prac_Volna.DataSource = datasource; 
        E_Zamestnan_Na_Dobu_Prac_Volna.SelectedIndex = 1;
        Add(E_Zamestnan_Na_Dobu_Prac_Volna);

        // The F date range starts disabled. AlwaysEditable alone does not make it usable until
        // something enables it.
        FOd = new AXDateTimeDataField(this, "fod");
        FOd.Caption = "F Od";
        // Bound to the employee source while disabled, so the control still takes its date from
        // MujZamestnanec even though the user cannot change it at the start. FDo below is
        // configured the same way.
        FOd.DataSource = datasource;
        FOd.AlwaysEditable = true;
        FOd.Enabled = false;
        Add(FOd);

        FDo = new AXDateTimeDataField(this, "fdo");
        FDo.Caption = "F Do";
        FDo.DataSource = datasource;
        FDo.AlwaysEditable = true;
        FDo.Enabled = false;
        Add(FDo);

        // Unpaid-leave yes/no sits next to the F date range above. Its handler is attached before
        // the default "ne" is set.
        F_Pracovni_Volno_Bez_Nahrady = new AXRadioEdit(this, "pracovnivolnobeznahrady");
        F_Pracovni_Volno_Bez_Nahrady.Caption = "Pracovní volno bez náhrady";
        F_Pracovni_Volno_Bez_Nahrady.Items.Add("ano");
        F_Pracovni_Volno_Bez_Nahrady.Items.Add("ne");
        F_Pracovni_Volno_Bez_Nahrady.Enabled = true;
        F_Pracovni_Volno_Bez_Nahrady.AlwaysEditable = true;
        F_Pracovni_Volno_Bez_Nahrady.SelectedIndexChanged += F_Pracovni_Volno_Bez_Nahrady_SelectedIndexChanged;
        F_Pracovni_Volno_Bez_Nahrady.DataSource = datasource;
        F_Pracovni_Volno_Bez_Nahrady.SelectedIndex = 1;
        Add(F_Pracovni_Volno_Bez_Nahrady);

        // Birth date starts disabled, like the F dates.
        G_Datum_Narozeni = new AXDateTimeDataField(this, "datumnarozeni");
        G_Datum_Narozeni.Caption = "Datum narození";
        G_Datum_Narozeni.DataSource = datasource;
        G_Datum_Narozeni.AlwaysEditable = true;
        G_Datum_Narozeni.Enabled = false;
        G_Datum_Narozeni.DataSource = datasource;
        Add(G_Datum_Narozeni);

        // The non-reduced daily base is bound to "ds" but sets no Enabled and no DataMemberInfo.
        // It starts in the control's default enabled state and, unlike the hours fields, is not
        // declared decimal here.
        G_nereduk_denni_zaklad = new AXTextDataField(this, "neredukovanydennizaklad");
        G_nereduk_denni_zaklad.Caption = "Neredukovaný denní základ";
        G_nereduk_denni_zaklad.AlwaysEditable = true;
        G_nereduk_denni_zaklad.DataSource = datasource;
        Add(G_nereduk_denni_zaklad);

        // Yes/no for PPM. It follows the same subscribe-then-default order as the other radios.
        G_PPM = new AXRadioEdit(this, "ppm");
        G_PPM.Caption = "PPM";
        G_PPM.Items.Add("ano");
        G_PPM.Items.Add("ne");
        G_PPM.Enabled = true;
        G_PPM.AlwaysEditable = true;
        G_PPM.SelectedIndexChanged += G_PPM_SelectedIndexChanged;
        G_PPM.DataSource = datasource;
        G_PPM.SelectedIndex = 1;
        Add(G_PPM);
        G_PPM.Update();

        // Pregnancy yes/no is bound and wired like G_PPM, with its handler attached before the
        // default "ne". The transfer date that follows it starts disabled.
        H_Tehotenstvi = new AXRadioEdit(this, "tehotenstvi");
        H_Tehotenstvi.Caption = "Těhotenství";
        H_Tehotenstvi.Items.Add("ano");
        H_Tehotenstvi.Items.Add("ne");
        H_Tehotenstvi.Enabled = true;
        H_Tehotenstvi.AlwaysEditable = true;
        H_Tehotenstvi.SelectedIndexChanged += H_Tehotenstvi_SelectedIndexChanged;
        H_Tehotenstvi.DataSource = datasource;
        H_Tehotenstvi.SelectedIndex = 1;
        Add(H_Tehotenstvi);
        H_Tehotenstvi.Update();

        // Date of transfer to other work starts disabled.
        H_DatumNaJinouPraci = new AXDateTimeDataField(this, "datumnajinoupraci");
        H_DatumNaJinouPraci.Caption = "Datum na jinou práci";
        H_DatumNaJinouPraci.DataSource = datasource;
        H_DatumNaJinouPraci.AlwaysEditable = true;
        // Enabled false with AlwaysEditable true, as for FOd, FDo and G_Datum_Narozeni. These four
        // dates are the only employee-bound fields in Init that start disabled.
        H_DatumNaJinouPraci.Enabled = false;
        H_DatumNaJinouPraci.DataSource = datasource;
        Add(H_DatumNaJinouPraci);

        // Enforcement radios use "je"/"není" instead of "ano"/"ne", but keep the same order: index
        // 0 is present and index 1 is absent.
        I_Exekuce = new AXRadioEdit(this, "exekuce");
        I_Exekuce.Caption = "Exekuce";
        I_Exekuce.Items.Add("je");
        I_Exekuce.Items.Add("není");
        I_Exekuce.Enabled = true;
        I_Exekuce.AlwaysEditable = true;
        I_Exekuce.SelectedIndexChanged += I_Exekuce_SelectedIndexChanged;
        I_Exekuce.DataSource = datasource;
        I_Exekuce.SelectedIndex = 1;
        Add(I_Exekuce);
        I_Exekuce.Update();

        I_Insolvence = new AXRadioEdit(this, "insolvence");
        I_Insolvence.Caption = "Insolvence";
        I_Insolvence.Items.Add("je");
        I_Insolvence.Items.Add("není");
        I_Insolvence.Enabled = true;
        I_Insolvence.AlwaysEditable = true;
        I_Insolvence.SelectedIndexChanged += I_Insolvence_SelectedIndexChanged;
        I_Insolvence.DataSource = datasource;
        I_Insolvence.SelectedIndex = 1;
        Add(I_Insolvence);
        I_Insolvence.Update();

        // Defaults to today. It is not bound to any source, so it is form state only.
        VyplnenoDne = new AXDateTimeDataField(this, "VyplnenoDne");
        VyplnenoDne.Caption = "Vyplněno dne";
        VyplnenoDne.Enabled = true;
        VyplnenoDne.AlwaysEditable = true;
        // DateTime.Today is the current local date with its time part at midnight. The field opens
        // on the day the form is built, not on the current time of day.
        VyplnenoDne.Data = DateTime.Today;
        Add(VyplnenoDne);

        // The contact and signature fields below have no data source. Their values live only in
        // the controls.
        VyplnenoKde = new AXTextDataField(this, "vyplnenokde");
        VyplnenoKde.Caption = "Vyplněno kde";
        VyplnenoKde.AlwaysEditable = true;
        Add(VyplnenoKde);

        Email = new AXTextDataField(this, "email");
        Email.Caption = "Email";
        Email.AlwaysEditable = true;
        Add(Email);

        Telefon = new AXTextDataField(this, "telefon");
        Telefon.Caption = "Telefon";
        Telefon.AlwaysEditable = true;
        Add(Telefon);

        JmenoPracovnika = new AXTextDataField(this, "jmenopracovnika");
        JmenoPracovnika.Caption = "Jméno pracovníka";
        JmenoPracovnika.AlwaysEditable = true;
        Add(JmenoPracovnika);

        // Typing an employee number raises DataChanged. The look-up below raises its own event, so
        // the two inputs are handled separately.
        ZamestnanecCislo = new AXTextDataField(this, "ZamestnanecCislo");
        ZamestnanecCislo.Caption = "Číslo zaměstnance";
        ZamestnanecCislo.AlwaysEditable = true;
        ZamestnanecCislo.DataChanged += ZamestnanecCislo_DataChanged;
        Add(ZamestnanecCislo);

        // Employee look-up. DataMemberInfo limits it to Zamestnanec, and CustomCriteria lets the
        // form narrow the rows it offers.
        ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
        ZamestnanecHledacek.Caption = "Zaměstnanec";
        ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
        ZamestnanecHledacek.Mask = "ThisString";
        ZamestnanecHledacek.AlwaysEditable = true;
        ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
        // The filter comes from a handler subscribed to CustomCriteria, not from a value fixed in
        // Init. DataChanged on the same control is a separate subscription, so picking an employee
        // and narrowing the offered rows go through different handlers.
        ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
        Add(ZamestnanecHledacek);

        // ValidateAfterVauleChanged validates the date as soon as it changes, and DataChanged then
        // reacts to the new value.
        Rozhodne_Obdobi_Od = new AXDateTimeDataField(this, "rozhodneobdobiod");
        Rozhodne_Obdobi_Od.Caption = "Rozhodné období od";
        Rozhodne_Obdobi_Od.DataChanged += Rozhodne_Obdobi_Od_DataChanged;
        Rozhodne_Obdobi_Od.ValidateAfterVauleChanged = true;
        Rozhodne_Obdobi_Od.AlwaysEditable = true;
        Rozhodne_Obdobi_Od.Enabled = true;
        Add(Rozhodne_Obdobi_Od);

        // Start and end of the period each have their own DataChanged handler. A change to either
        // one is handled on its own.
        Rozhodne_Obdobi_Do = new AXDateTimeDataField(this, "rozhodneobdobido");
        Rozhodne_Obdobi_Do.Caption = "Rozhodné období do";
        // This is the only field in Init with AlwaysEditable set to false. Unlike
        // Rozhodne_Obdobi_Od beside it, its editability follows the form's ReadOnly flag instead
        // of staying open.
        Rozhodne_Obdobi_Do.AlwaysEditable = false;
        Rozhodne_Obdobi_Do.DataChanged += Rozhodne_Obdobi_Do_DataChanged;
        Rozhodne_Obdobi_Do.ValidateAfterVauleChanged = true;
        Rozhodne_Obdobi_Do.Enabled = true;
        Add(Rozhodne_Obdobi_Do);

        // Viewer for the countable income. It is created empty here.
        TabulkaPrijem = new AXViewerControl(this, "tabulkaprijem");
        TabulkaPrijem.Caption = "Započítatelný příjem";
        TabulkaPrijem.Enabled = true;
        Add(TabulkaPrijem);

        // The four payment methods share GroupIndex 1, so they are grouped as one set of choices.
        // Each one also has its own DataChanged handler.
        NaUcetCR = new AXCheckBoxControl(this, "naucetcr");
        NaUcetCR.Caption = "Na účet v ČR";
        NaUcetCR.Enabled = true;
        NaUcetCR.AlwaysEditable = true;
        // No other control in Init uses GroupIndex 1, so the group is exactly these four payment
        // boxes.
        NaUcetCR.GroupIndex = 1;
        // Bound to the payment source, so each box takes its value from MojePlatebniUdaje rather
        // than holding it only in the control.
        NaUcetCR.DataSource = datasource_platba;
        NaUcetCR.DataChanged += NaUcetCR_DataChanged;
        Add(NaUcetCR);

        NaUcetZahranici = new AXCheckBoxControl(this, "naucetvzahranici");
        NaUcetZahranici.Caption = "Na účet v zahraničí";
        NaUcetZahranici.Enabled = true;
        NaUcetZahranici.AlwaysEditable = true;
        NaUcetZahranici.GroupIndex = 1;
        NaUcetZahranici.DataSource = datasource_platba;
        NaUcetZahranici.DataChanged += NaUcetZahranici_DataChanged;
        Add(NaUcetZahranici);

        Poukazkou = new AXCheckBoxControl(this, "poukazkou");
        Poukazkou.Caption = "Poukázkou";
        Poukazkou.Enabled = true;
        Poukazkou.AlwaysEditable = true;
        Poukazkou.GroupIndex = 1;
        Poukazkou.DataSource = datasource_platba;
        Poukazkou.DataChanged += Poukazkou_DataChanged;
        Add(Poukazkou);

        Hotovost = new AXCheckBoxControl(this, "hotovost");
        Hotovost.Caption = "Hotovost";
        Hotovost.Enabled = true;
        Hotovost.AlwaysEditable = true;
        Hotovost.GroupIndex = 1;
        Hotovost.DataSource = datasource_platba;
        Hotovost.DataChanged += Hotovost_DataChanged;
        Add(Hotovost);

        // The domestic account fields are enabled from NaUcetCZ once, at creation. This line alone
        // does not keep them in step when the check box changes later.
        Predcisli = new AXTextDataField(this, "predcisli");
        Predcisli.Caption = "Předčíslí";
        Predcisli.AlwaysEditable = true;
        Predcisli.DataSource = datasource_platba;
        // For example, if MojePlatebniUdaje.NaUcetCZ is false when Init runs, Predcisli,
        // CisloUctu, KodBanky and SpecifickySymbol all start disabled even though they are
        // AlwaysEditable. If it is true, all four start enabled.
        Predcisli.Enabled = MojePlatebniUdaje.NaUcetCZ;
        Add(Predcisli);

        CisloUctu = new AXTextDataField(this, "cislouctu");
        CisloUctu.Caption = "Číslo účtu";
        CisloUctu.AlwaysEditable = true;
        CisloUctu.DataSource = datasource_platba;
        CisloUctu.Enabled = MojePlatebniUdaje.NaUcetCZ;
        Add(CisloUctu);

        KodBanky = new AXTextDataField(this, "kodbanky");
        KodBanky.Caption = "Kód banky";
        KodBanky.AlwaysEditable = true;
        KodBanky.DataSource = datasource_platba;
        KodBanky.Enabled = MojePlatebniUdaje.NaUcetCZ;
        Add(KodBanky);

        // The specific symbol shares the NaUcetCZ rule with the three account fields above, so it
        // starts enabled or disabled together with them.
        SpecifickySymbol = new AXTextDataField(this, "specifickysymbol");
        SpecifickySymbol.Caption = "Specifický symbol";
        SpecifickySymbol.AlwaysEditable = true;
        SpecifickySymbol.DataSource = datasource_platba;
        SpecifickySymbol.Enabled = MojePlatebniUdaje.NaUcetCZ;
        Add(SpecifickySymbol);

        // IBAN and the foreign-bank fields set no Enabled, so they start with the control's
        // default state whatever payment method is chosen.
        IBAN = new AXTextDataField(this, "iban");
        IBAN.Caption = "IBAN";
        IBAN.AlwaysEditable = true;
        IBAN.DataSource = datasource_platba;
        Add(IBAN);

        TypID = new AXTextDataField(this, "typid");
        TypID.Caption = "Typ ID banky";
        TypID.AlwaysEditable = true;
        TypID.DataSource = datasource_platba;
        Add(TypID);

        KodID = new AXTextDataField(this, "kodid");
        KodID.Caption = "Kod ID banky";
        KodID.AlwaysEditable = true;
        KodID.DataSource = datasource_platba;
        Add(KodID);

        // The foreign-bank address block follows: street, orientation number, house number, town,
        // postcode and country. Each is a text field on the payment source with no Enabled or
        // DataMemberInfo set.
        UliceBanky = new AXTextDataField(this, "ulicebanky");
        UliceBanky.Caption = "Zahraniční banka ulice";
        UliceBanky.AlwaysEditable = true;
        UliceBanky.DataSource = datasource_platba;
        Add(UliceBanky);

        CisloOrientacniBanky = new AXTextDataField(this, "cisloorientacnibanky");
        CisloOrientacniBanky.Caption = "Zahraniční banka číslo orientační domu";
        CisloOrientacniBanky.AlwaysEditable = true;
        CisloOrientacniBanky.DataSource = datasource_platba;
        Add(CisloOrientacniBanky);

        CisloDomuBanky = new AXTextDataField(this, "cislodomubanky");
        CisloDomuBanky.Caption = "Zahraniční banka číslo domu";
        CisloDomuBanky.AlwaysEditable = true;
        CisloDomuBanky.DataSource = datasource_platba;
        Add(CisloDomuBanky);

        ObecBanky = new AXTextDataField(this, "obecbanky");
        ObecBanky.Caption = "Zahraniční banka obec";
        ObecBanky.AlwaysEditable = true;
        ObecBanky.DataSource = datasource_platba;
        Add(ObecBanky);

        PSCBanky = new AXTextDataField(this, "pscbanky");
        PSCBanky.Caption = "Zahraniční banka PSČ";
        PSCBanky.AlwaysEditable = true;
        PSCBanky.DataSource = datasource_platba;
        Add(PSCBanky);

        StatBanky = new AXTextDataField(this, "statbanky");
        StatBanky.Caption = "Zahraniční banka stát";
        StatBanky.AlwaysEditable = true;
        StatBanky.DataSource = datasource_platba;
        Add(StatBanky);

        // Recipient account name, institution name and the foreign bank's account number close the
        // bank part. None of the three sets Enabled.
        NazevUctuPrijemce = new AXTextDataField(this, "nazevuctuprijemce");
        NazevUctuPrijemce.Caption = "Název účtu příjemce";
        NazevUctuPrijemce.AlwaysEditable = true;
        NazevUctuPrijemce.DataSource = datasource_platba;
        Add(NazevUctuPrijemce);

        NazevPeneznihoUstavu = new AXTextDataField(this, "nazevpeneznihoustavu"); ;
        NazevPeneznihoUstavu.Caption = "Název peněžního ústavu";
        NazevPeneznihoUstavu.AlwaysEditable = true;
        NazevPeneznihoUstavu.DataSource = datasource_platba;
        Add(NazevPeneznihoUstavu);

        CisloUctuZahranicniBanky = new AXTextDataField(this, "cislouctuzahranicnibanky"); ;
        CisloUctuZahranicniBanky.Caption = "Číslo účtu zahraniční banky";
        CisloUctuZahranicniBanky.AlwaysEditable = true;
        CisloUctuZahranicniBanky.DataSource = datasource_platba;
        Add(CisloUctuZahranicniBanky);

        // The postal order address fields are bound to the payment source, like the bank fields.
        UlicePoukazky = new AXTextDataField(this, "ulicepoukazky");
        UlicePoukazky.Caption = "Poštovní poukázka ulice";
        UlicePoukazky.AlwaysEditable = true;
        UlicePoukazky.DataSource = datasource_platba;
        Add(UlicePoukazky);

        CisloDomuPoukazky = new AXTextDataField(this, "cislodomupoukazky");
        CisloDomuPoukazky.Caption = "Poštovní poukázka číslo domu";
        CisloDomuPoukazky.AlwaysEditable = true;
        CisloDomuPoukazky.DataSource = datasource_platba;
        Add(CisloDomuPoukazky);

        CisloOrientacniPoukazky = new AXTextDataField(this, "cisloorientacnipoukazky");
        CisloOrientacniPoukazky.Caption = "Poštovní poukázka číslo orientační domu";
        CisloOrientacniPoukazky.AlwaysEditable = true;
        CisloOrientacniPoukazky.DataSource = datasource_platba;
        Add(CisloOrientacniPoukazky);

        ObecPoukazky = new AXTextDataField(this, "obecpoukazky");
        ObecPoukazky.Caption = "Poštovní poukázka obec";
        ObecPoukazky.AlwaysEditable = true;
        ObecPoukazky.DataSource = datasource_platba;
        Add(ObecPoukazky);

        PSCPoukazky = new AXTextDataField(this, "pscpoukazky");
        PSCPoukazky.Caption = "Poštovní poukázka PSČ";
        PSCPoukazky.AlwaysEditable = true;
        PSCPoukazky.DataSource = datasource_platba;
        Add(PSCPoukazky);

        // This general message field is a text field on the payment source. The OPP, PPM, DLO and
        // OSE message fields further down are unbound memo fields instead.
        DalsiSdeleni = new AXTextDataField(this, "dalsisdeleni");
        DalsiSdeleni.Caption = "Další sdělení";
        DalsiSdeleni.AlwaysEditable = true;
        DalsiSdeleni.DataSource = datasource_platba;
        Add(DalsiSdeleni);

        // Paternity (OPP) section D. Index 0, "jako otec dítěte", is the default reason. The order
        // of the three items is the index other code reads.
        OPP_D_DuvodOPP = new AXRadioEdit(this, "radioDuvodOPP");
        OPP_D_DuvodOPP.Caption = "Důvod OPP";
        OPP_D_DuvodOPP.Items.Add(new RadioItem("jako otec dítěte"));
        OPP_D_DuvodOPP.Items.Add(new RadioItem("z důvodu převzetí dítěte do péče"));
        // Three reasons give indexes 0 to 2. A new reason must be appended as index 3, because
        // inserting it earlier would renumber the existing reasons for any code that reads the
        // index.
        OPP_D_DuvodOPP.Items.Add(new RadioItem("jako otec narozeného mrtvého dítětě nebo dítě zemřelo do 6 týdnů od narození"));
        OPP_D_DuvodOPP.Enabled = true;
        OPP_D_DuvodOPP.AlwaysEditable = true;
        Add(OPP_D_DuvodOPP);
        // As with AkcePodani, Add comes first and the default index is set afterwards. No
        // SelectedIndexChanged handler is attached, so the starting reason triggers nothing.
        OPP_D_DuvodOPP.SelectedIndex = 0;

        // From this date on, no OPP, PPM, DLO or OSE control sets a DataSource. The values entered
        // in these sections exist only in the controls and are not bound to any of the three
        // source objects.
        OPP_D_DatumNastupuNaOtcovskouDne = new AXDateTimeDataField(this, "OPP_D_NastupujeNaOtcovskouDne");
        OPP_D_DatumNastupuNaOtcovskouDne.Caption = "OPP D - Datum nástupu na otcovskou";
        OPP_D_DatumNastupuNaOtcovskouDne.AlwaysEditable = true;
        OPP_D_DatumNastupuNaOtcovskouDne.Enabled = true;
        Add(OPP_D_DatumNastupuNaOtcovskouDne);

        // The child's name, surname and birth number are plain text fields with no DataMemberInfo.
        // The birth date after them uses a date field instead.
        OPP_D_JmenoDitete = new AXTextDataField(this, "OPP_D_JmenoDitete");
        OPP_D_JmenoDitete.Caption = "OPP - D - Jméno dítěte";
        OPP_D_JmenoDitete.AlwaysEditable = true;
        Add(OPP_D_JmenoDitete);

        OPP_D_PrijmeniDitete = new AXTextDataField(this, "OPP_D_PrijmeniDitete");
        OPP_D_PrijmeniDitete.Caption = "OPP - D - Příjmení dítěte";
        OPP_D_PrijmeniDitete.AlwaysEditable = true;
        Add(OPP_D_PrijmeniDitete);

        OPP_D_RodneCisloDitete = new AXTextDataField(this, "OPP_D_RodneCisloDitete");
        OPP_D_RodneCisloDitete.Caption = "OPP - D - Rodné číslo dítěte";
        OPP_D_RodneCisloDitete.AlwaysEditable = true;
        Add(OPP_D_RodneCisloDitete);

        OPP_D_DatumNarozeniDitete = new AXDateTimeDataField(this, "OPP_D_DatumNarozeniDitete");
        OPP_D_DatumNarozeniDitete.Caption = "OPP D - Datum narození dítěte";
        OPP_D_DatumNarozeniDitete.AlwaysEditable = true;
        OPP_D_DatumNarozeniDitete.Enabled = true;
        Add(OPP_D_DatumNarozeniDitete);

        // OPP section E. Both yes/no radios default to "ne", and no handler is attached.
        OPP_E_MelNaplanovaneSmeny = new AXRadioEdit(this, "radioMelNaplanovaneSmeny");
        OPP_E_MelNaplanovaneSmeny.Caption = "Měl naplánované směny";
        OPP_E_MelNaplanovaneSmeny.Items.Add(new RadioItem("ano"));
        OPP_E_MelNaplanovaneSmeny.Items.Add(new RadioItem("ne"));
        OPP_E_MelNaplanovaneSmeny.Enabled = true;
        OPP_E_MelNaplanovaneSmeny.AlwaysEditable = true;
        Add(OPP_E_MelNaplanovaneSmeny);
        OPP_E_MelNaplanovaneSmeny.SelectedIndex = 1;

        // Init attaches no handler to either OPP E radio. The eight date slots below are enabled
        // from the start regardless of their values.
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny = new AXRadioEdit(this, "radioOdpracovalVsechnyNaplanovaneSmeny");
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Caption = "Odpracoval všechny naplánované směny";
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Items.Add(new RadioItem("ano"));
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Items.Add(new RadioItem("ne"));
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Enabled = true;
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.AlwaysEditable = true;
        Add(OPP_E_OdpracovalVsechnyNaplanovaneSmeny);
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.SelectedIndex = 1;

        // A fixed set of eight "worked on" date slots. Adding a ninth means declaring a new field,
        // not growing a list.
        OPP_E_PracovalVeDnech1 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech1");
        OPP_E_PracovalVeDnech1.Caption = "OPP E - Pracoval ve dnech 1";
        OPP_E_PracovalVeDnech1.AlwaysEditable = true;
        OPP_E_PracovalVeDnech1.Enabled = true;
        Add(OPP_E_PracovalVeDnech1);

        OPP_E_PracovalVeDnech2 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech2");
        OPP_E_PracovalVeDnech2.Caption = "OPP E - Pracoval ve dnech 2";
        OPP_E_PracovalVeDnech2.AlwaysEditable = true;
        OPP_E_PracovalVeDnech2.Enabled = true;
        Add(OPP_E_PracovalVeDnech2);

        OPP_E_PracovalVeDnech3 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech3");
        OPP_E_PracovalVeDnech3.Caption = "OPP E - Pracoval ve dnech 3";
        OPP_E_PracovalVeDnech3.AlwaysEditable = true;
        OPP_E_PracovalVeDnech3.Enabled = true;
        Add(OPP_E_PracovalVeDnech3);

        OPP_E_PracovalVeDnech4 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech4");
        OPP_E_PracovalVeDnech4.Caption = "OPP E - Pracoval ve dnech 4";
        OPP_E_PracovalVeDnech4.AlwaysEditable = true;
        OPP_E_PracovalVeDnech4.Enabled = true;
        Add(OPP_E_PracovalVeDnech4);

        OPP_E_PracovalVeDnech5 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech5");
        OPP_E_PracovalVeDnech5.Caption = "OPP E - Pracoval ve dnech 5";
        OPP_E_PracovalVeDnech5.AlwaysEditable = true;
        OPP_E_PracovalVeDnech5.Enabled = true;
        Add(OPP_E_PracovalVeDnech5);

        OPP_E_PracovalVeDnech6 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech6");
        OPP_E_PracovalVeDnech6.Caption = "OPP E - Pracoval ve dnech 6";
        OPP_E_PracovalVeDnech6.AlwaysEditable = true;
        OPP_E_PracovalVeDnech6.Enabled = true;
        Add(OPP_E_PracovalVeDnech6);

        OPP_E_PracovalVeDnech7 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech7");
        OPP_E_PracovalVeDnech7.Caption = "OPP E - Pracoval ve dnech 7";
        OPP_E_PracovalVeDnech7.AlwaysEditable = true;
        OPP_E_PracovalVeDnech7.Enabled = true;
        Add(OPP_E_PracovalVeDnech7);

        OPP_E_PracovalVeDnech8 = new AXDateTimeDataField(this, "OPP_E_PracovalVeDnech8");
        OPP_E_PracovalVeDnech8.Caption = "OPP E - Pracoval ve dnech 8";
        OPP_E_PracovalVeDnech8.AlwaysEditable = true;
        OPP_E_PracovalVeDnech8.Enabled = true;
        Add(OPP_E_PracovalVeDnech8);

        // Date of return to work, a single field outside the eight numbered slots. Like them, it
        // is enabled and unbound.
        OPP_E_OpetovneZahajilPraci = new AXDateTimeDataField(this, "OPP_E_OpetovneZahajilPraci");
        OPP_E_OpetovneZahajilPraci.Caption = "OPP E - Opětovně zagájil práci";
        OPP_E_OpetovneZahajilPraci.AlwaysEditable = true;
        OPP_E_OpetovneZahajilPraci.Enabled = true;
        Add(OPP_E_OpetovneZahajilPraci);

        // Hours are stored as decimal so fractions of an hour are kept.
        OPP_E_PosledniDenOdpracoval = new AXTextDataField(this, "OPP_E_PosledniDenOdpracoval");
        OPP_E_PosledniDenOdpracoval.Caption = "OPP - E - Poslední den odpracoval";
        OPP_E_PosledniDenOdpracoval.AlwaysEditable = true;
        OPP_E_PosledniDenOdpracoval.DataMemberInfo = typeof(decimal);
        Add(OPP_E_PosledniDenOdpracoval);

        OPP_E_PracovniDobaPosledniDen = new AXTextDataField(this, "OPP_E_PracovniDobaPosledniDen");
        OPP_E_PracovniDobaPosledniDen.Caption = "OPP - E - Pracovní doba poslední den";
        OPP_E_PracovniDobaPosledniDen.AlwaysEditable = true;
        OPP_E_PracovniDobaPosledniDen.DataMemberInfo = typeof(decimal);
        Add(OPP_E_PracovniDobaPosledniDen);

        // Memo field for longer free text. It has no AlwaysEditable flag, unlike most fields here.
        OPP_E_DalsiSdeleni = new AXMemoDataField(this, "OPP_E_DalsiSdeleni");
        OPP_E_DalsiSdeleni.Caption = "OPP E Další sdělení";
        Add(OPP_E_DalsiSdeleni);



        // PPM section D follows the same unbound pattern as OPP: a start date, a reason radio, two
        // fixed child slots and a memo for further messages.
        PPM_D_DatumNastupuNaPPMDne = new AXDateTimeDataField(this, "PPM_D_DatumNastupuNaPPMDne");
        PPM_D_DatumNastupuNaPPMDne.Caption = "PPM D - Datum nástupu na PPM";
        PPM_D_DatumNastupuNaPPMDne.AlwaysEditable = true;
        PPM_D_DatumNastupuNaPPMDne.Enabled = true;
        Add(PPM_D_DatumNastupuNaPPMDne);

        // PPM reasons. Index 0, "neuvedeno", means no reason given and is the default.
        PPM_D_DuvodyPPM = new AXRadioEdit(this, "radioDuvodPPM");
        PPM_D_DuvodyPPM.Caption = "Důvod PPM";
        PPM_D_DuvodyPPM.Items.Add(new RadioItem("neuvedeno"));
        PPM_D_DuvodyPPM.Items.Add(new RadioItem("na základě dohody s matkou dítěte podle § 32 odst. 1 písm. e) ZNP"));
        PPM_D_DuvodyPPM.Items.Add(new RadioItem("kvůli závažnému dlouhodobému onemocnění matky"));
        PPM_D_DuvodyPPM.Items.Add(new RadioItem("svěřené mu do péče rozhodnutím orgánu uvedeného v ust. §32 odst. 1 písm- b) ZNP"));
        // Five reasons give indexes 0 to 4. Code reading the radio can treat index 0 as no reason
        // stated and 1 to 4 as the stated reasons.
        PPM_D_DuvodyPPM.Items.Add(new RadioItem("jehož matka zemřela"));
        PPM_D_DuvodyPPM.Enabled = true;
        PPM_D_DuvodyPPM.AlwaysEditable = true;
        Add(PPM_D_DuvodyPPM);
        PPM_D_DuvodyPPM.SelectedIndex = 0;

        // Room for exactly two children, each with name, surname, birth number and birth date.
        PPM_D_JmenoDitete1 = new AXTextDataField(this, "PPM_D_JmenoDitete1");
        PPM_D_JmenoDitete1.Caption = "PPM - D - Jméno dítěte 1";
        PPM_D_JmenoDitete1.AlwaysEditable = true;
        Add(PPM_D_JmenoDitete1);

        PPM_D_PrijmeniDitete1 = new AXTextDataField(this, "PPM_D_PrijmeniDitete1");
        PPM_D_PrijmeniDitete1.Caption = "PPM - D - Příjmení dítěte 1";
        PPM_D_PrijmeniDitete1.AlwaysEditable = true;
        Add(PPM_D_PrijmeniDitete1);

        PPM_D_RodneCisloDitete1 = new AXTextDataField(this, "PPM_D_RodneCisloDitete1");
        PPM_D_RodneCisloDitete1.Caption = "PPM - D - Rodné číslo dítěte 1";
        PPM_D_RodneCisloDitete1.AlwaysEditable = true;
        Add(PPM_D_RodneCisloDitete1);

        PPM_D_DatumNarozeniDitete1 = new AXDateTimeDataField(this, "PPM_D_DatumNarozeniDitete1");
        PPM_D_DatumNarozeniDitete1.Caption = "PPM D - Datum narození dítěte 1";
        PPM_D_DatumNarozeniDitete1.AlwaysEditable = true;
        PPM_D_DatumNarozeniDitete1.Enabled = true;
        Add(PPM_D_DatumNarozeniDitete1);

        // The second child repeats the first child's four fields with the suffix 2. A third child
        // would need four new fields, four captions and four new Add calls, since nothing here
        // loops over the slots.
        PPM_D_JmenoDitete2 = new AXTextDataField(this, "PPM_D_JmenoDitete2");
        PPM_D_JmenoDitete2.Caption = "PPM - D - Jméno dítěte 2";
        PPM_D_JmenoDitete2.AlwaysEditable = true;
        Add(PPM_D_JmenoDitete2);

        PPM_D_PrijmeniDitete2 = new AXTextDataField(this, "PPM_D_PrijmeniDitete2");
        PPM_D_PrijmeniDitete2.Caption = "PPM - D - Příjmení dítěte 2";
        PPM_D_PrijmeniDitete2.AlwaysEditable = true;
        Add(PPM_D_PrijmeniDitete2);

        PPM_D_RodneCisloDitete2 = new AXTextDataField(this, "PPM_D_RodneCisloDitete2");
        PPM_D_RodneCisloDitete2.Caption = "PPM - D - Rodné číslo dítěte 2";
        PPM_D_RodneCisloDitete2.AlwaysEditable = true;
        Add(PPM_D_RodneCisloDitete2);

        PPM_D_DatumNarozeniDitete2 = new AXDateTimeDataField(this, "PPM_D_DatumNarozeniDitete2");
        PPM_D_DatumNarozeniDitete2.Caption = "PPM D - Datum narození dítěte 2";
        PPM_D_DatumNarozeniDitete2.AlwaysEditable = true;
        PPM_D_DatumNarozeniDitete2.Enabled = true;
        Add(PPM_D_DatumNarozeniDitete2);

        // As with the OPP memo, AlwaysEditable is left unset. This memo follows the form's
        // ReadOnly flag rather than staying open when the form is read-only.
        PPM_D_DalsiSdeleni = new AXMemoDataField(this, "PPM_D_DalsiSdeleni");
        PPM_D_DalsiSdeleni.Caption = "PPM D Další sdělení";
        Add(PPM_D_DalsiSdeleni);



        // Long-term care (DLO) section D: the person cared for and the care itself.
        DLO_D_PrijmeniOsetrovaneOsoby = new AXTextDataField(this, "DLO_D_PrijmeniOsetrovaneOsoby");
        DLO_D_PrijmeniOsetrovaneOsoby.Caption = "DLO D Příjmení ošetřované osoby";
        DLO_D_PrijmeniOsetrovaneOsoby.AlwaysEditable = true;
        Add(DLO_D_PrijmeniOsetrovaneOsoby);

        DLO_D_JmenoOsetrovaneOsoby = new AXTextDataField(this, "DLO_D_JmenoOsetrovaneOsoby");
        DLO_D_JmenoOsetrovaneOsoby.Caption = "DLO D Jméno ošetřované osoby";
        DLO_D_JmenoOsetrovaneOsoby.AlwaysEditable = true;
        Add(DLO_D_JmenoOsetrovaneOsoby);

        DLO_D_RodneCisloOsetrovaneOsoby = new AXTextDataField(this, "DLO_D_RodneCisloOsetrovaneOsoby");
        DLO_D_RodneCisloOsetrovaneOsoby.Caption = "DLO D Rodné číslo ošetřované osoby";
        DLO_D_RodneCisloOsetrovaneOsoby.AlwaysEditable = true;
        Add(DLO_D_RodneCisloOsetrovaneOsoby);

        DLO_D_DatumNarozeniOsetrovaneOsoby = new AXDateTimeDataField(this, "DLO_D_DatumNarozeniOsetrovaneOsoby");
        DLO_D_DatumNarozeniOsetrovaneOsoby.Caption = "DLO D - Datum narození ošetřované osoby";
        DLO_D_DatumNarozeniOsetrovaneOsoby.AlwaysEditable = true;
        DLO_D_DatumNarozeniOsetrovaneOsoby.Enabled = true;
        Add(DLO_D_DatumNarozeniOsetrovaneOsoby);

        DLO_D_MaSpolecnouDomacnost = new AXRadioEdit(this, "DLO_D_MaSpolecnouDomacnost");
        DLO_D_MaSpolecnouDomacnost.Caption = "DLO D Mají společnou domácnost";
        DLO_D_MaSpolecnouDomacnost.Items.Add(new RadioItem("ano"));
        DLO_D_MaSpolecnouDomacnost.Items.Add(new RadioItem("ne"));
        DLO_D_MaSpolecnouDomacnost.Enabled = true;
        DLO_D_MaSpolecnouDomacnost.AlwaysEditable = true;

        Add(DLO_D_MaSpolecnouDomacnost);
        // Unlike most yes/no radios here, shared household defaults to index 0 "ano".
        DLO_D_MaSpolecnouDomacnost.SelectedIndex = 0;

        DLO_D_VyplataOd = new AXDateTimeDataField(this, "DLO_D_VyplataOd");
        DLO_D_VyplataOd.Caption = "DLO D - Výplata od";
        DLO_D_VyplataOd.AlwaysEditable = true;
        DLO_D_VyplataOd.Enabled = true;
        Add(DLO_D_VyplataOd);

        DLO_D_VyplataDo = new AXDateTimeDataField(this, "DLO_D_VyplataDo");
        DLO_D_VyplataDo.Caption = "DLO D - Výplata Do";
        DLO_D_VyplataDo.AlwaysEditable = true;
        DLO_D_VyplataDo.Enabled = true;
        // Only the end of the payment period has a handler. Changing the start raises nothing
        // here.
        DLO_D_VyplataDo.DataChanged += DLO_D_VyplataDo_DataChanged;
        Add(DLO_D_VyplataDo);

        // Defaults to "ne" with no handler. The ten care date pairs below are enabled from the
        // start regardless of its value.
        DLO_D_VykonavalPeciPoCelouDobu = new AXRadioEdit(this, "DLO_D_VykonavalPeciPoCelouDobu");
        DLO_D_VykonavalPeciPoCelouDobu.Caption = "DLO D Vykonával péči po celou dobu";
        DLO_D_VykonavalPeciPoCelouDobu.Items.Add(new RadioItem("ano"));
        DLO_D_VykonavalPeciPoCelouDobu.Items.Add(new RadioItem("ne"));
        DLO_D_VykonavalPeciPoCelouDobu.Enabled = true;
        DLO_D_VykonavalPeciPoCelouDobu.AlwaysEditable = true;
        Add(DLO_D_VykonavalPeciPoCelouDobu);
        DLO_D_VykonavalPeciPoCelouDobu.SelectedIndex = 1;

        // Ten fixed pairs of care from/to dates. Pairs are matched by their number suffix.
        DLO_D_PeciVykonavalOd1 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd1");
        DLO_D_PeciVykonavalOd1.Caption = "DLO D - Péči vykonával od 1";
        DLO_D_PeciVykonavalOd1.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd1.Enabled = true;
        Add(DLO_D_PeciVykonavalOd1);

        DLO_D_PeciVykonavalDo1 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo1");
        DLO_D_PeciVykonavalDo1.Caption = "DLO D - Péči vykonával do 1";
        DLO_D_PeciVykonavalDo1.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo1.Enabled = true;
        Add(DLO_D_PeciVykonavalDo1);

        // For example, the second stretch of care runs from DLO_D_PeciVykonavalOd2 to
        // DLO_D_PeciVykonavalDo2. All twenty care date fields are enabled, unbound and have no
        // handlers.
        DLO_D_PeciVykonavalOd2 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd2");
        DLO_D_PeciVykonavalOd2.Caption = "DLO D - Péči vykonával od 2";
        DLO_D_PeciVykonavalOd2.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd2.Enabled = true;
        Add(DLO_D_PeciVykonavalOd2);

        DLO_D_PeciVykonavalDo2 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo2");
        DLO_D_PeciVykonavalDo2.Caption = "DLO D - Péči vykonával do 2";
        DLO_D_PeciVykonavalDo2.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo2.Enabled = true;
        Add(DLO_D_PeciVykonavalDo2);

        DLO_D_PeciVykonavalOd3 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd3");
        DLO_D_PeciVykonavalOd3.Caption = "DLO D - Péči vykonával od 3";
        DLO_D_PeciVykonavalOd3.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd3.Enabled = true;
        Add(DLO_D_PeciVykonavalOd3);

        DLO_D_PeciVykonavalDo3 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo3");
        DLO_D_PeciVykonavalDo3.Caption = "DLO D - Péči vykonával do 3";
        DLO_D_PeciVykonavalDo3.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo3.Enabled = true;
        Add(DLO_D_PeciVykonavalDo3);

        DLO_D_PeciVykonavalOd4 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd4");
        DLO_D_PeciVykonavalOd4.Caption = "DLO D - Péči vykonával od 4";
        DLO_D_PeciVykonavalOd4.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd4.Enabled = true;
        Add(DLO_D_PeciVykonavalOd4);

        DLO_D_PeciVykonavalDo4 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo4");
        DLO_D_PeciVykonavalDo4.Caption = "DLO D - Péči vykonával do 4";
        DLO_D_PeciVykonavalDo4.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo4.Enabled = true;
        Add(DLO_D_PeciVykonavalDo4);

        DLO_D_PeciVykonavalOd5 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd5");
        DLO_D_PeciVykonavalOd5.Caption = "DLO D - Péči vykonával od 5";
        DLO_D_PeciVykonavalOd5.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd5.Enabled = true;
        Add(DLO_D_PeciVykonavalOd5);

        DLO_D_PeciVykonavalDo5 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo5");
        DLO_D_PeciVykonavalDo5.Caption = "DLO D - Péči vykonával do 5";
        DLO_D_PeciVykonavalDo5.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo5.Enabled = true;
        Add(DLO_D_PeciVykonavalDo5);

        DLO_D_PeciVykonavalOd6 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd6");
        DLO_D_PeciVykonavalOd6.Caption = "DLO D - Péči vykonával od 6";
        DLO_D_PeciVykonavalOd6.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd6.Enabled = true;
        Add(DLO_D_PeciVykonavalOd6);

        DLO_D_PeciVykonavalDo6 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo6");
        DLO_D_PeciVykonavalDo6.Caption = "DLO D - Péči vykonával do 6";
        DLO_D_PeciVykonavalDo6.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo6.Enabled = true;
        Add(DLO_D_PeciVykonavalDo6);

        DLO_D_PeciVykonavalOd7 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd7");
        DLO_D_PeciVykonavalOd7.Caption = "DLO D - Péči vykonával od 7";
        DLO_D_PeciVykonavalOd7.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd7.Enabled = true;
        Add(DLO_D_PeciVykonavalOd7);

        DLO_D_PeciVykonavalDo7 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo7");
        DLO_D_PeciVykonavalDo7.Caption = "DLO D - Péči vykonával do 7";
        DLO_D_PeciVykonavalDo7.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo7.Enabled = true;
        Add(DLO_D_PeciVykonavalDo7);

        DLO_D_PeciVykonavalOd8 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd8");
        DLO_D_PeciVykonavalOd8.Caption = "DLO D - Péči vykonával od 8";
        DLO_D_PeciVykonavalOd8.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd8.Enabled = true;
        Add(DLO_D_PeciVykonavalOd8);

        DLO_D_PeciVykonavalDo8 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo8");
        DLO_D_PeciVykonavalDo8.Caption = "DLO D - Péči vykonával do 8";
        DLO_D_PeciVykonavalDo8.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo8.Enabled = true;
        Add(DLO_D_PeciVykonavalDo8);

        DLO_D_PeciVykonavalOd9 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd9");
        DLO_D_PeciVykonavalOd9.Caption = "DLO D - Péči vykonával od 9";
        DLO_D_PeciVykonavalOd9.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd9.Enabled = true;
        Add(DLO_D_PeciVykonavalOd9);

        DLO_D_PeciVykonavalDo9 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo9");
        DLO_D_PeciVykonavalDo9.Caption = "DLO D - Péči vykonával do 9";
        DLO_D_PeciVykonavalDo9.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo9.Enabled = true;
        Add(DLO_D_PeciVykonavalDo9);

        DLO_D_PeciVykonavalOd10 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalOd10");
        DLO_D_PeciVykonavalOd10.Caption = "DLO D - Péči vykonával od 10";
        DLO_D_PeciVykonavalOd10.AlwaysEditable = true;
        DLO_D_PeciVykonavalOd10.Enabled = true;
        Add(DLO_D_PeciVykonavalOd10);

        DLO_D_PeciVykonavalDo10 = new AXDateTimeDataField(this, "DLO_D_PeciVykonavalDo10");
        DLO_D_PeciVykonavalDo10.Caption = "DLO D - Péči vykonával do 10";
        DLO_D_PeciVykonavalDo10.AlwaysEditable = true;
        DLO_D_PeciVykonavalDo10.Enabled = true;
        Add(DLO_D_PeciVykonavalDo10);

        // The next three DLO yes/no radios cover another entitled person, that person's illness
        // and alternating care. All three default to index 1 "ne" and have no handler.
        DLO_D_JinaOsobaMaNarokNaPrispevek = new AXRadioEdit(this, "DLO_D_JinaOsobaMaNarokNaPrispevek");
        DLO_D_JinaOsobaMaNarokNaPrispevek.Caption = "DLO D Jiná osoba má nárok na příspěvek";
        DLO_D_JinaOsobaMaNarokNaPrispevek.Items.Add(new RadioItem("ano"));
        DLO_D_JinaOsobaMaNarokNaPrispevek.Items.Add(new RadioItem("ne"));
        DLO_D_JinaOsobaMaNarokNaPrispevek.Enabled = true;
        DLO_D_JinaOsobaMaNarokNaPrispevek.AlwaysEditable = true;
        Add(DLO_D_JinaOsobaMaNarokNaPrispevek);
        DLO_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex = 1;

        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela = new AXRadioEdit(this, "DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela");
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Caption = "DLO D Jiná osoba má nárok na příspěvek onemocněla";
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Items.Add(new RadioItem("ano"));
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Items.Add(new RadioItem("ne"));
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Enabled = true;
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.AlwaysEditable = true;
        Add(DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela);
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex = 1;

        DLO_D_BudeSeVPeciStridat = new AXRadioEdit(this, "DLO_D_BudeSeVPeciStridat");
        DLO_D_BudeSeVPeciStridat.Caption = "DLO D Bude se v péči střídat";
        DLO_D_BudeSeVPeciStridat.Items.Add(new RadioItem("ano"));
        DLO_D_BudeSeVPeciStridat.Items.Add(new RadioItem("ne"));
        DLO_D_BudeSeVPeciStridat.Enabled = true;
        DLO_D_BudeSeVPeciStridat.AlwaysEditable = true;
        Add(DLO_D_BudeSeVPeciStridat);
        DLO_D_BudeSeVPeciStridat.SelectedIndex = 1;

        // Filled from the DLO_D_VztahOsetrovaneOsoby enum with no empty item and no default index,
        // so the selection starts unset.
        DLO_D_VztahOsetrovaneOsobyKZamestnanci = new AXComboEdit(this, "DLO_D_VztahOsetrovaneOsobyKZamestnanci");
        DLO_D_VztahOsetrovaneOsobyKZamestnanci.Caption = "DLO D Vztah ošetřované osoby k zaměstnanci";
        DLO_D_VztahOsetrovaneOsobyKZamestnanci.AlwaysEditable = true;
        // Unlike C_Druh, no empty item is added first, so index 0 is the first enum value itself
        // and no index shift applies.
        foreach (var item in Enum.GetValues(typeof(DLO_D_VztahOsetrovaneOsoby)))
        {
            DLO_D_VztahOsetrovaneOsobyKZamestnanci.Items.Add(item);
        }
        // Unlike C_Druh, this combo has no SelectedIndexChanged handler, so picking a relation
        // triggers nothing set up in Init.
        Add(DLO_D_VztahOsetrovaneOsobyKZamestnanci);

        // DLO section E holds fixed slots: six work-schedule pairs, four worked pairs and two
        // leave pairs.
        DLO_E_VPrupehuPbdobiVykonavalPraci = new AXRadioEdit(this, "DLO_E_VPrupehuPbdobiVykonavalPraci");
        DLO_E_VPrupehuPbdobiVykonavalPraci.Caption = "DLO E V průběhu období vykonával práci ";
        DLO_E_VPrupehuPbdobiVykonavalPraci.Items.Add(new RadioItem("ano"));
        DLO_E_VPrupehuPbdobiVykonavalPraci.Items.Add(new RadioItem("ne"));
        DLO_E_VPrupehuPbdobiVykonavalPraci.Enabled = true;
        DLO_E_VPrupehuPbdobiVykonavalPraci.AlwaysEditable = true;
        Add(DLO_E_VPrupehuPbdobiVykonavalPraci);
        DLO_E_VPrupehuPbdobiVykonavalPraci.SelectedIndex = 1;

        // First of six schedule pairs numbered 1 to 6. Each pair is an enabled, unbound from and
        // to date.
        DLO_E_RozvrhDobyVykonuOd1 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd1");
        DLO_E_RozvrhDobyVykonuOd1.Caption = "DLO E Rozvrh doby výkonu od 1";
        DLO_E_RozvrhDobyVykonuOd1.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd1.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd1);

        DLO_E_RozvrhDobyVykonuDo1 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo1");
        DLO_E_RozvrhDobyVykonuDo1.Caption = "DLO E Rozvrh doby výkonu do 1";
        DLO_E_RozvrhDobyVykonuDo1.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo1.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo1);

        DLO_E_RozvrhDobyVykonuOd2 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd2");
        DLO_E_RozvrhDobyVykonuOd2.Caption = "DLO E Rozvrh doby výkonu od 2";
        DLO_E_RozvrhDobyVykonuOd2.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd2.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd2);

        DLO_E_RozvrhDobyVykonuDo2 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo2");
        DLO_E_RozvrhDobyVykonuDo2.Caption = "DLO E Rozvrh doby výkonu do 2";
        DLO_E_RozvrhDobyVykonuDo2.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo2.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo2);

        DLO_E_RozvrhDobyVykonuOd3 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd3");
        DLO_E_RozvrhDobyVykonuOd3.Caption = "DLO E Rozvrh doby výkonu od 3";
        DLO_E_RozvrhDobyVykonuOd3.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd3.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd3);

        DLO_E_RozvrhDobyVykonuDo3 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo3");
        DLO_E_RozvrhDobyVykonuDo3.Caption = "DLO E Rozvrh doby výkonu do 3";
        DLO_E_RozvrhDobyVykonuDo3.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo3.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo3);

        DLO_E_RozvrhDobyVykonuOd4 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd4");
        DLO_E_RozvrhDobyVykonuOd4.Caption = "DLO E Rozvrh doby výkonu od 4";
        DLO_E_RozvrhDobyVykonuOd4.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd4.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd4);

        DLO_E_RozvrhDobyVykonuDo4 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo4");
        DLO_E_RozvrhDobyVykonuDo4.Caption = "DLO E Rozvrh doby výkonu do 4";
        DLO_E_RozvrhDobyVykonuDo4.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo4.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo4);

        DLO_E_RozvrhDobyVykonuOd5 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd5");
        DLO_E_RozvrhDobyVykonuOd5.Caption = "DLO E Rozvrh doby výkonu od 5";
        DLO_E_RozvrhDobyVykonuOd5.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd5.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd5);

        DLO_E_RozvrhDobyVykonuDo5 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo5");
        DLO_E_RozvrhDobyVykonuDo5.Caption = "DLO E Rozvrh doby výkonu do 5";
        DLO_E_RozvrhDobyVykonuDo5.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo5.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo5);

        DLO_E_RozvrhDobyVykonuOd6 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuOd6");
        DLO_E_RozvrhDobyVykonuOd6.Caption = "DLO E Rozvrh doby výkonu od 6";
        DLO_E_RozvrhDobyVykonuOd6.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuOd6.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuOd6);

        DLO_E_RozvrhDobyVykonuDo6 = new AXDateTimeDataField(this, "DLO_E_RozvrhDobyVykonuDo6");
        DLO_E_RozvrhDobyVykonuDo6.Caption = "DLO E Rozvrh doby výkonu do 6";
        DLO_E_RozvrhDobyVykonuDo6.AlwaysEditable = true;
        DLO_E_RozvrhDobyVykonuDo6.Enabled = true;
        Add(DLO_E_RozvrhDobyVykonuDo6);

        // Four worked-period pairs, numbered 1 to 4, follow the schedule pairs. A fifth period
        // would need a new pair of fields, because the numbering is fixed in the field names.
        DLO_E_VykonavalPraciOd1 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciOd1");
        DLO_E_VykonavalPraciOd1.Caption = "DLO E Vykonával práci od 1";
        DLO_E_VykonavalPraciOd1.AlwaysEditable = true;
        DLO_E_VykonavalPraciOd1.Enabled = true;
        Add(DLO_E_VykonavalPraciOd1);

        DLO_E_VykonavalPraciDo1 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciDo1");
        DLO_E_VykonavalPraciDo1.Caption = "DLO E Vykonával práci do 1";
        DLO_E_VykonavalPraciDo1.AlwaysEditable = true;
        DLO_E_VykonavalPraciDo1.Enabled = true;
        Add(DLO_E_VykonavalPraciDo1);

        DLO_E_VykonavalPraciOd2 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciOd2");
        DLO_E_VykonavalPraciOd2.Caption = "DLO E Vykonával práci od 2";
        DLO_E_VykonavalPraciOd2.AlwaysEditable = true;
        DLO_E_VykonavalPraciOd2.Enabled = true;
        Add(DLO_E_VykonavalPraciOd2);

        DLO_E_VykonavalPraciDo2 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciDo2");
        DLO_E_VykonavalPraciDo2.Caption = "DLO E Vykonával práci do 2";
        DLO_E_VykonavalPraciDo2.AlwaysEditable = true;
        DLO_E_VykonavalPraciDo2.Enabled = true;
        Add(DLO_E_VykonavalPraciDo2);

        DLO_E_VykonavalPraciOd3 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciOd3");
        DLO_E_VykonavalPraciOd3.Caption = "DLO E Vykonával práci od 3";
        DLO_E_VykonavalPraciOd3.AlwaysEditable = true;
        DLO_E_VykonavalPraciOd3.Enabled = true;
        Add(DLO_E_VykonavalPraciOd3);

        DLO_E_VykonavalPraciDo3 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciDo3");
        DLO_E_VykonavalPraciDo3.Caption = "DLO E Vykonával práci do 3";
        DLO_E_VykonavalPraciDo3.AlwaysEditable = true;
        DLO_E_VykonavalPraciDo3.Enabled = true;
        Add(DLO_E_VykonavalPraciDo3);

        DLO_E_VykonavalPraciOd4 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciOd4");
        DLO_E_VykonavalPraciOd4.Caption = "DLO E Vykonával práci od 4";
        DLO_E_VykonavalPraciOd4.AlwaysEditable = true;
        DLO_E_VykonavalPraciOd4.Enabled = true;
        Add(DLO_E_VykonavalPraciOd4);

        DLO_E_VykonavalPraciDo4 = new AXDateTimeDataField(this, "DLO_E_VykonavalPraciDo4");
        DLO_E_VykonavalPraciDo4.Caption = "DLO E Vykonával práci do 4";
        DLO_E_VykonavalPraciDo4.AlwaysEditable = true;
        DLO_E_VykonavalPraciDo4.Enabled = true;
        Add(DLO_E_VykonavalPraciDo4);

        // Init attaches no handler to this leave yes/no. The two leave date pairs after it are
        // enabled from the start regardless of its value.
        DLO_E_CerpalPracovniVolno = new AXRadioEdit(this, "DLO_E_CerpalPracovniVolno");
        DLO_E_CerpalPracovniVolno.Caption = "DLO E Čerpal pracovní volno";
        DLO_E_CerpalPracovniVolno.Items.Add(new RadioItem("ano"));
        DLO_E_CerpalPracovniVolno.Items.Add(new RadioItem("ne"));
        DLO_E_CerpalPracovniVolno.Enabled = true;
        DLO_E_CerpalPracovniVolno.AlwaysEditable = true;
        Add(DLO_E_CerpalPracovniVolno);
        DLO_E_CerpalPracovniVolno.SelectedIndex = 1;

        DLO_E_CerpalPracovniVolnoOd1 = new AXDateTimeDataField(this, "DLO_E_CerpalPracovniVolnoOd1");
        DLO_E_CerpalPracovniVolnoOd1.Caption = "DLO E Čerpal pracovní volno od 1";
        DLO_E_CerpalPracovniVolnoOd1.AlwaysEditable = true;
        DLO_E_CerpalPracovniVolnoOd1.Enabled = true;
        Add(DLO_E_CerpalPracovniVolnoOd1);

        DLO_E_CerpalPracovniVolnoDo1 = new AXDateTimeDataField(this, "DLO_E_CerpalPracovniVolnoDo1");
        DLO_E_CerpalPracovniVolnoDo1.Caption = "DLO E Čerpal pracovní volno do 1";
        DLO_E_CerpalPracovniVolnoDo1.AlwaysEditable = true;
        DLO_E_CerpalPracovniVolnoDo1.Enabled = true;
        Add(DLO_E_CerpalPracovniVolnoDo1);

        DLO_E_CerpalPracovniVolnoOd2 = new AXDateTimeDataField(this, "DLO_E_CerpalPracovniVolnoOd2");
        DLO_E_CerpalPracovniVolnoOd2.Caption = "DLO E Čerpal pracovní volno od 2";
        DLO_E_CerpalPracovniVolnoOd2.AlwaysEditable = true;
        DLO_E_CerpalPracovniVolnoOd2.Enabled = true;
        Add(DLO_E_CerpalPracovniVolnoOd2);

        DLO_E_CerpalPracovniVolnoDo2 = new AXDateTimeDataField(this, "DLO_E_CerpalPracovniVolnoDo2");
        DLO_E_CerpalPracovniVolnoDo2.Caption = "DLO E Čerpal pracovní volno do 2";
        DLO_E_CerpalPracovniVolnoDo2.AlwaysEditable = true;
        DLO_E_CerpalPracovniVolnoDo2.Enabled = true;
        Add(DLO_E_CerpalPracovniVolnoDo2);

        // A single date on which work was resumed. It is enabled, unbound and outside the numbered
        // pairs.
        DLO_E_ZahajilVykonZamestnaniDne = new AXDateTimeDataField(this, "DLO_E_ZahajilVykonZamestnaniDne");
        DLO_E_ZahajilVykonZamestnaniDne.Caption = "DLO E Zahájil výkon zaměstnání dne";
        DLO_E_ZahajilVykonZamestnaniDne.AlwaysEditable = true;
        DLO_E_ZahajilVykonZamestnaniDne.Enabled = true;
        Add(DLO_E_ZahajilVykonZamestnaniDne);

        // Hours on the last day are decimal, like the other hours fields.
        DLO_E_PosledniDenOdpracovalHodin = new AXTextDataField(this, "DLO_E_PosledniDenOdpracovalHodin");
        DLO_E_PosledniDenOdpracovalHodin.Caption = "OPP - E - Poslední den odpracoval hodin";
        DLO_E_PosledniDenOdpracovalHodin.AlwaysEditable = true;
        DLO_E_PosledniDenOdpracovalHodin.DataMemberInfo = typeof(decimal);
        Add(DLO_E_PosledniDenOdpracovalHodin);

        DLO_E_DelkaSmenyPosledniDen = new AXTextDataField(this, "DLO_E_DelkaSmenyPosledniDen");
        DLO_E_DelkaSmenyPosledniDen.Caption = "OPP - E - Délka směny poslední den";
        DLO_E_DelkaSmenyPosledniDen.AlwaysEditable = true;
        DLO_E_DelkaSmenyPosledniDen.DataMemberInfo = typeof(decimal);
        Add(DLO_E_DelkaSmenyPosledniDen);

        DLO_E_DalsiSdeleni = new AXMemoDataField(this, "DLO_E_DalsiSdeleni");
        DLO_E_DalsiSdeleni.Caption = "DLO E Další sdělení";
        Add(DLO_E_DalsiSdeleni);

        // Caregiving (OSE) section D. Index 0, "ošetřování nemocné osoby", is the default reason.
        OSE_D_DuvodOSE = new AXRadioEdit(this, "radioOSE_D_DuvodOSE");
        OSE_D_DuvodOSE.Caption = "OSE_D_DuvodOSE";
        OSE_D_DuvodOSE.Items.Add(new RadioItem("ošetřování nemocné osoby"));
        OSE_D_DuvodOSE.Items.Add(new RadioItem("karanténa dítětě do 10 let"));
        OSE_D_DuvodOSE.Items.Add(new RadioItem("Zařízení, které navštěvuje dítě do 10 let, bylo uzavřeno"));
        // Four reasons give indexes 0 to 3. Init does not tie the facility name and ID fields
        // below to this radio's index, so their state does not change with the chosen reason.
        OSE_D_DuvodOSE.Items.Add(new RadioItem("Osoba, která jinak o dítě pečuje, onemocněla"));
        OSE_D_DuvodOSE.Enabled = true;
        OSE_D_DuvodOSE.AlwaysEditable = true;
        Add(OSE_D_DuvodOSE);
        OSE_D_DuvodOSE.SelectedIndex = 0;

        // The facility name and ID belong to the closed-facility reason.
        OSE_D_NazevZarizeni = new AXTextDataField(this, "OSE_D_NazevZarizeni");
        OSE_D_NazevZarizeni.Caption = "OSE - D - Název zařízení";
        OSE_D_NazevZarizeni.AlwaysEditable = true;
        Add(OSE_D_NazevZarizeni);

        OSE_D_ICZarizeni = new AXTextDataField(this, "OSE_D_ICZarizeni");
        OSE_D_ICZarizeni.Caption = "OSE - D - IČ zařízení";
        OSE_D_ICZarizeni.AlwaysEditable = true;
        Add(OSE_D_ICZarizeni);

        OSE_D_PrijmeniOsetrovaneOsoby = new AXTextDataField(this, "OSE_D_PrijmeniOsetrovaneOsoby");
        OSE_D_PrijmeniOsetrovaneOsoby.Caption = "OSE - D - Příjmení ošetřované osoby";
        OSE_D_PrijmeniOsetrovaneOsoby.AlwaysEditable = true;
        Add(OSE_D_PrijmeniOsetrovaneOsoby);

        OSE_D_JmenoOsetrovaneOsoby = new AXTextDataField(this, "OSE_D_JmenoOsetrovaneOsoby");
        OSE_D_JmenoOsetrovaneOsoby.Caption = "OSE - D - Jméno ošetřované osoby";
        OSE_D_JmenoOsetrovaneOsoby.AlwaysEditable = true;
        Add(OSE_D_JmenoOsetrovaneOsoby);

        OSE_D_RodneCisloOsetrovaneOsoby = new AXTextDataField(this, "OSE_D_RodneCisloOsetrovaneOsoby");
        OSE_D_RodneCisloOsetrovaneOsoby.Caption = "OSE - D - Rodné číslo ošetřované osoby";
        OSE_D_RodneCisloOsetrovaneOsoby.AlwaysEditable = true;
        Add(OSE_D_RodneCisloOsetrovaneOsoby);

        OSE_D_DatumNarozeniOsetrovaneOsoby = new AXDateTimeDataField(this, "OSE_D_DatumNarozeniOsetrovaneOsoby");
        OSE_D_DatumNarozeniOsetrovaneOsoby.Caption = "OSE D - Datum narození ošetřované osoby";
        OSE_D_DatumNarozeniOsetrovaneOsoby.AlwaysEditable = true;
        OSE_D_DatumNarozeniOsetrovaneOsoby.Enabled = true;
        Add(OSE_D_DatumNarozeniOsetrovaneOsoby);

        OSE_D_VztahOsetrovaneOsobyKZamestnanci = new AXComboEdit(this, "OSE_D_VztahOsetrovaneOsobyKZamestnanci");
        OSE_D_VztahOsetrovaneOsobyKZamestnanci.Caption = "OSE D Vztah ošetřované osoby k zaměstnanci";
        OSE_D_VztahOsetrovaneOsobyKZamestnanci.AlwaysEditable = true;
        // Filled from the same enum as the DLO relation combo, so both combos list identical items
        // in identical order.
        foreach (var item in Enum.GetValues(typeof(DLO_D_VztahOsetrovaneOsoby)))
        {
            OSE_D_VztahOsetrovaneOsobyKZamestnanci.Items.Add(item);
        }
        // As with the DLO relation combo, no default index and no handler are set here.
        Add(OSE_D_VztahOsetrovaneOsobyKZamestnanci);

        // DLO_D_MaSpolecnouDomacnost starts at "ano", but the OSE shared-household radio starts at
        // index 1 "ne". The two sections therefore open with opposite answers to the same kind of
        // question.
        OSE_D_MaSpolecnouDomacnost = new AXRadioEdit(this, "OSE_D_MaSpolecnouDomacnost");
        OSE_D_MaSpolecnouDomacnost.Caption = "OSE D Má společnou domácnost";
        OSE_D_MaSpolecnouDomacnost.Items.Add(new RadioItem("ano"));
        OSE_D_MaSpolecnouDomacnost.Items.Add(new RadioItem("ne"));
        OSE_D_MaSpolecnouDomacnost.Enabled = true;
        OSE_D_MaSpolecnouDomacnost.AlwaysEditable = true;
        Add(OSE_D_MaSpolecnouDomacnost);
        OSE_D_MaSpolecnouDomacnost.SelectedIndex = 1;

        // The two OSE yes/no radios that follow also start at "ne" and have no handler.
        OSE_D_JeNeniOsamely = new AXRadioEdit(this, "OSE_D_JeNeniOsamely");
        OSE_D_JeNeniOsamely.Caption = "OSE D Je není osamělý";
        OSE_D_JeNeniOsamely.Items.Add(new RadioItem("ano"));
        OSE_D_JeNeniOsamely.Items.Add(new RadioItem("ne"));
        OSE_D_JeNeniOsamely.Enabled = true;
        OSE_D_JeNeniOsamely.AlwaysEditable = true;
        Add(OSE_D_JeNeniOsamely);
        OSE_D_JeNeniOsamely.SelectedIndex = 1;

        OSE_D_MaNemaVPeciDiteDo16Let = new AXRadioEdit(this, "OSE_D_MaNemaVPeciDiteDo16Let");
        OSE_D_MaNemaVPeciDiteDo16Let.Caption = "OSE D Má nemá v péči dítě do 16 let";
        OSE_D_MaNemaVPeciDiteDo16Let.Items.Add(new RadioItem("ano"));
        OSE_D_MaNemaVPeciDiteDo16Let.Items.Add(new RadioItem("ne"));
        OSE_D_MaNemaVPeciDiteDo16Let.Enabled = true;
        OSE_D_MaNemaVPeciDiteDo16Let.AlwaysEditable = true;
        Add(OSE_D_MaNemaVPeciDiteDo16Let);
        OSE_D_MaNemaVPeciDiteDo16Let.SelectedIndex = 1;

        OSE_D_VyplataOd = new AXDateTimeDataField(this, "OSE_D_VyplataOd");
        OSE_D_VyplataOd.Caption = "OSE D - Výplata od";
        OSE_D_VyplataOd.AlwaysEditable = true;
        OSE_D_VyplataOd.Enabled = true;
        Add(OSE_D_VyplataOd);

        OSE_D_VyplataDo = new AXDateTimeDataField(this, "OSE_D_VyplataDo");
        OSE_D_VyplataDo.Caption = "OSE D - Výplata Do";
        OSE_D_VyplataDo.AlwaysEditable = true;
        OSE_D_VyplataDo.Enabled = true;
        // As in DLO, only the end of the payment period has a handler.
        OSE_D_VyplataDo.DataChanged += OSE_D_VyplataDo_DataChanged;
        Add(OSE_D_VyplataDo);

        // Defaults to "ne". As in DLO, the ten care date pairs after it are enabled regardless of
        // its value.
        OSE_D_VykonavalPeciPoCelouDobu = new AXRadioEdit(this, "OSE_D_VykonavalPeciPoCelouDobu");
        OSE_D_VykonavalPeciPoCelouDobu.Caption = "OSE D Vykonával péči po celou dobu";
        OSE_D_VykonavalPeciPoCelouDobu.Items.Add(new RadioItem("ano"));
        OSE_D_VykonavalPeciPoCelouDobu.Items.Add(new RadioItem("ne"));
        OSE_D_VykonavalPeciPoCelouDobu.Enabled = true;
        OSE_D_VykonavalPeciPoCelouDobu.AlwaysEditable = true;
        Add(OSE_D_VykonavalPeciPoCelouDobu);
        OSE_D_VykonavalPeciPoCelouDobu.SelectedIndex = 1;

        // Ten fixed pairs of care from/to dates, mirroring the DLO block.
        OSE_D_PeciVykonavalOd1 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd1");
        OSE_D_PeciVykonavalOd1.Caption = "OSE D - Péči vykonával od 1";
        OSE_D_PeciVykonavalOd1.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd1.Enabled = true;
        Add(OSE_D_PeciVykonavalOd1);

        OSE_D_PeciVykonavalDo1 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo1");
        OSE_D_PeciVykonavalDo1.Caption = "OSE D - Péči vykonával do 1";
        OSE_D_PeciVykonavalDo1.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo1.Enabled = true;
        Add(OSE_D_PeciVykonavalDo1);

        OSE_D_PeciVykonavalOd2 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd2");
        OSE_D_PeciVykonavalOd2.Caption = "OSE D - Péči vykonával od 2";
        OSE_D_PeciVykonavalOd2.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd2.Enabled = true;
        Add(OSE_D_PeciVykonavalOd2);

        OSE_D_PeciVykonavalDo2 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo2");
        OSE_D_PeciVykonavalDo2.Caption = "OSE D - Péči vykonával do 2";
        OSE_D_PeciVykonavalDo2.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo2.Enabled = true;
        Add(OSE_D_PeciVykonavalDo2);

        OSE_D_PeciVykonavalOd3 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd3");
        OSE_D_PeciVykonavalOd3.Caption = "OSE D - Péči vykonával od 3";
        OSE_D_PeciVykonavalOd3.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd3.Enabled = true;
        Add(OSE_D_PeciVykonavalOd3);

        OSE_D_PeciVykonavalDo3 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo3");
        OSE_D_PeciVykonavalDo3.Caption = "OSE D - Péči vykonával do 3";
        OSE_D_PeciVykonavalDo3.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo3.Enabled = true;
        Add(OSE_D_PeciVykonavalDo3);

        OSE_D_PeciVykonavalOd4 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd4");
        OSE_D_PeciVykonavalOd4.Caption = "OSE D - Péči vykonával od 4";
        OSE_D_PeciVykonavalOd4.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd4.Enabled = true;
        Add(OSE_D_PeciVykonavalOd4);

        OSE_D_PeciVykonavalDo4 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo4");
        OSE_D_PeciVykonavalDo4.Caption = "OSE D - Péči vykonával do 4";
        OSE_D_PeciVykonavalDo4.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo4.Enabled = true;
        Add(OSE_D_PeciVykonavalDo4);

        OSE_D_PeciVykonavalOd5 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd5");
        OSE_D_PeciVykonavalOd5.Caption = "OSE D - Péči vykonával od 5";
        OSE_D_PeciVykonavalOd5.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd5.Enabled = true;
        Add(OSE_D_PeciVykonavalOd5);

        OSE_D_PeciVykonavalDo5 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo5");
        OSE_D_PeciVykonavalDo5.Caption = "OSE D - Péči vykonával do 5";
        OSE_D_PeciVykonavalDo5.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo5.Enabled = true;
        Add(OSE_D_PeciVykonavalDo5);

        OSE_D_PeciVykonavalOd6 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd6");
        OSE_D_PeciVykonavalOd6.Caption = "OSE D - Péči vykonával od 6";
        OSE_D_PeciVykonavalOd6.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd6.Enabled = true;
        Add(OSE_D_PeciVykonavalOd6);

        OSE_D_PeciVykonavalDo6 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo6");
        OSE_D_PeciVykonavalDo6.Caption = "OSE D - Péči vykonával do 6";
        OSE_D_PeciVykonavalDo6.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo6.Enabled = true;
        Add(OSE_D_PeciVykonavalDo6);

        OSE_D_PeciVykonavalOd7 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd7");
        OSE_D_PeciVykonavalOd7.Caption = "OSE D - Péči vykonával od 7";
        OSE_D_PeciVykonavalOd7.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd7.Enabled = true;
        Add(OSE_D_PeciVykonavalOd7);

        OSE_D_PeciVykonavalDo7 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo7");
        OSE_D_PeciVykonavalDo7.Caption = "OSE D - Péči vykonával do 7";
        OSE_D_PeciVykonavalDo7.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo7.Enabled = true;
        Add(OSE_D_PeciVykonavalDo7);

        OSE_D_PeciVykonavalOd8 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd8");
        OSE_D_PeciVykonavalOd8.Caption = "OSE D - Péči vykonával od 8";
        OSE_D_PeciVykonavalOd8.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd8.Enabled = true;
        Add(OSE_D_PeciVykonavalOd8);

        OSE_D_PeciVykonavalDo8 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo8");
        OSE_D_PeciVykonavalDo8.Caption = "OSE D - Péči vykonával do 8";
        OSE_D_PeciVykonavalDo8.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo8.Enabled = true;
        Add(OSE_D_PeciVykonavalDo8);

        OSE_D_PeciVykonavalOd9 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd9");
        OSE_D_PeciVykonavalOd9.Caption = "OSE D - Péči vykonával od 9";
        OSE_D_PeciVykonavalOd9.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd9.Enabled = true;
        Add(OSE_D_PeciVykonavalOd9);

        OSE_D_PeciVykonavalDo9 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo9");
        OSE_D_PeciVykonavalDo9.Caption = "OSE D - Péči vykonával do 9";
        OSE_D_PeciVykonavalDo9.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo9.Enabled = true;
        Add(OSE_D_PeciVykonavalDo9);

        OSE_D_PeciVykonavalOd10 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalOd10");
        OSE_D_PeciVykonavalOd10.Caption = "OSE D - Péči vykonával od 10";
        OSE_D_PeciVykonavalOd10.AlwaysEditable = true;
        OSE_D_PeciVykonavalOd10.Enabled = true;
        Add(OSE_D_PeciVykonavalOd10);

        OSE_D_PeciVykonavalDo10 = new AXDateTimeDataField(this, "OSE_D_PeciVykonavalDo10");
        OSE_D_PeciVykonavalDo10.Caption = "OSE D - Péči vykonával do 10";
        OSE_D_PeciVykonavalDo10.AlwaysEditable = true;
        OSE_D_PeciVykonavalDo10.Enabled = true;
        Add(OSE_D_PeciVykonavalDo10);

        // Where DLO asks about alternating care, OSE asks instead whether another entitled person
        // does not take leave. The other two questions about another entitled person appear in
        // both sections, and all three OSE radios start at "ne" with no handler.
        OSE_D_JinaOsobaMaNarokNaPrispevek = new AXRadioEdit(this, "OSE_D_JinaOsobaMaNarokNaPrispevek");
        OSE_D_JinaOsobaMaNarokNaPrispevek.Caption = "OSE D Jiná osoba má nárok na příspěvek";
        OSE_D_JinaOsobaMaNarokNaPrispevek.Items.Add(new RadioItem("ano"));
        OSE_D_JinaOsobaMaNarokNaPrispevek.Items.Add(new RadioItem("ne"));
        OSE_D_JinaOsobaMaNarokNaPrispevek.Enabled = true;
        OSE_D_JinaOsobaMaNarokNaPrispevek.AlwaysEditable = true;
        Add(OSE_D_JinaOsobaMaNarokNaPrispevek);
        OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex = 1;

        OSE_D_JinaOsobaSNarokemNecerpaVolno = new AXRadioEdit(this, "OSE_D_JinaOsobaSNarokemNecerpaVolno");
        OSE_D_JinaOsobaSNarokemNecerpaVolno.Caption = "OSE D Jiná osoba s nárokem nečerpá volno";
        OSE_D_JinaOsobaSNarokemNecerpaVolno.Items.Add(new RadioItem("ano"));
        OSE_D_JinaOsobaSNarokemNecerpaVolno.Items.Add(new RadioItem("ne"));
        OSE_D_JinaOsobaSNarokemNecerpaVolno.Enabled = true;
        OSE_D_JinaOsobaSNarokemNecerpaVolno.AlwaysEditable = true;
        Add(OSE_D_JinaOsobaSNarokemNecerpaVolno);
        OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex = 1;

        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela = new AXRadioEdit(this, "OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela");
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Caption = "OSE D Jiná osoba s nárokem onemocněla";
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Items.Add(new RadioItem("ano"));
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Items.Add(new RadioItem("ne"));
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Enabled = true;
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.AlwaysEditable = true;
        Add(OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela);
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex = 1;

        // OSE section E opens with two yes/no radios ahead of the worked-period pairs. Both start
        // at index 1 "ne" with no handler.
        OSE_E_VPrupehuObdobiVykonavalPraci = new AXRadioEdit(this, "OSE_E_VPrupehuObdobiVykonavalPraci");
        OSE_E_VPrupehuObdobiVykonavalPraci.Caption = "OSE E V průběhu období vykonával práci ";
        OSE_E_VPrupehuObdobiVykonavalPraci.Items.Add(new RadioItem("ano"));
        OSE_E_VPrupehuObdobiVykonavalPraci.Items.Add(new RadioItem("ne"));
        OSE_E_VPrupehuObdobiVykonavalPraci.Enabled = true;
        OSE_E_VPrupehuObdobiVykonavalPraci.AlwaysEditable = true;
        Add(OSE_E_VPrupehuObdobiVykonavalPraci);
        OSE_E_VPrupehuObdobiVykonavalPraci.SelectedIndex = 1;

        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny = new AXRadioEdit(this, "OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny");
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Caption = "OSE E V průběhu období odpracoval všechny směny ";
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Items.Add(new RadioItem("ano"));
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Items.Add(new RadioItem("ne"));
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Enabled = true;
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.AlwaysEditable = true;
        Add(OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny);
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.SelectedIndex = 1;

        // Four fixed pairs of worked from/to dates.
        OSE_E_VykonavalPraciOd1 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciOd1");
        OSE_E_VykonavalPraciOd1.Caption = "OSE E Vykonával práci od 1";
        OSE_E_VykonavalPraciOd1.AlwaysEditable = true;
        OSE_E_VykonavalPraciOd1.Enabled = true;
        Add(OSE_E_VykonavalPraciOd1);

        OSE_E_VykonavalPraciDo1 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciDo1");
        OSE_E_VykonavalPraciDo1.Caption = "OSE E Vykonával práci do 1";
        OSE_E_VykonavalPraciDo1.AlwaysEditable = true;
        OSE_E_VykonavalPraciDo1.Enabled = true;
        Add(OSE_E_VykonavalPraciDo1);

        OSE_E_VykonavalPraciOd2 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciOd2");
        OSE_E_VykonavalPraciOd2.Caption = "OSE E Vykonával práci od 2";
        OSE_E_VykonavalPraciOd2.AlwaysEditable = true;
        OSE_E_VykonavalPraciOd2.Enabled = true;
        Add(OSE_E_VykonavalPraciOd2);

        OSE_E_VykonavalPraciDo2 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciDo2");
        OSE_E_VykonavalPraciDo2.Caption = "OSE E Vykonával práci do 2";
        OSE_E_VykonavalPraciDo2.AlwaysEditable = true;
        OSE_E_VykonavalPraciDo2.Enabled = true;
        Add(OSE_E_VykonavalPraciDo2);

        OSE_E_VykonavalPraciOd3 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciOd3");
        OSE_E_VykonavalPraciOd3.Caption = "OSE E Vykonával práci od 3";
        OSE_E_VykonavalPraciOd3.AlwaysEditable = true;
        OSE_E_VykonavalPraciOd3.Enabled = true;
        Add(OSE_E_VykonavalPraciOd3);

        OSE_E_VykonavalPraciDo3 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciDo3");
        OSE_E_VykonavalPraciDo3.Caption = "OSE E Vykonával práci do 3";
        OSE_E_VykonavalPraciDo3.AlwaysEditable = true;
        OSE_E_VykonavalPraciDo3.Enabled = true;
        Add(OSE_E_VykonavalPraciDo3);

        OSE_E_VykonavalPraciOd4 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciOd4");
        OSE_E_VykonavalPraciOd4.Caption = "OSE E Vykonával práci od 4";
        OSE_E_VykonavalPraciOd4.AlwaysEditable = true;
        OSE_E_VykonavalPraciOd4.Enabled = true;
        Add(OSE_E_VykonavalPraciOd4);

        OSE_E_VykonavalPraciDo4 = new AXDateTimeDataField(this, "OSE_E_VykonavalPraciDo4");
        OSE_E_VykonavalPraciDo4.Caption = "OSE E Vykonával práci do 4";
        OSE_E_VykonavalPraciDo4.AlwaysEditable = true;
        OSE_E_VykonavalPraciDo4.Enabled = true;
        Add(OSE_E_VykonavalPraciDo4);

        // Last-day yes/no, defaulting to "ne". Init does not enable or disable the two decimal
        // hour fields after it by this radio's value.
        OSE_E_PosledniDenTrvaniPotrebyPracoval = new AXRadioEdit(this, "OSE_E_PosledniDenTrvaniPotrebyPracoval");
        OSE_E_PosledniDenTrvaniPotrebyPracoval.Caption = "OSE E Poslední den trvání potřeby pracoval ";
        OSE_E_PosledniDenTrvaniPotrebyPracoval.Items.Add(new RadioItem("ano"));
        OSE_E_PosledniDenTrvaniPotrebyPracoval.Items.Add(new RadioItem("ne"));
        OSE_E_PosledniDenTrvaniPotrebyPracoval.Enabled = true;
        OSE_E_PosledniDenTrvaniPotrebyPracoval.AlwaysEditable = true;
        Add(OSE_E_PosledniDenTrvaniPotrebyPracoval);
        OSE_E_PosledniDenTrvaniPotrebyPracoval.SelectedIndex = 1;

        OSE_E_PosledniDenOdpracovalHodin = new AXTextDataField(this, "OSE_E_PosledniDenOdpracovalHodin");
        OSE_E_PosledniDenOdpracovalHodin.Caption = "OSE - E - Poslední den odpracoval hodin";
        OSE_E_PosledniDenOdpracovalHodin.AlwaysEditable = true;
        OSE_E_PosledniDenOdpracovalHodin.DataMemberInfo = typeof(decimal);
        Add(OSE_E_PosledniDenOdpracovalHodin);

        OSE_E_DelkaSmenyPosledniDen = new AXTextDataField(this, "OSE_E_DelkaSmenyPosledniDen");
        OSE_E_DelkaSmenyPosledniDen.Caption = "OSE - E - Délka směny poslední den";
        OSE_E_DelkaSmenyPosledniDen.AlwaysEditable = true;
        OSE_E_DelkaSmenyPosledniDen.DataMemberInfo = typeof(decimal);
        Add(OSE_E_DelkaSmenyPosledniDen);

        // This memo sets no AlwaysEditable, like the OPP, PPM and DLO memos. It is the last
        // control of the business logic region, so the report condition below is registered only
        // after every control has been added.
        OSE_E_DalsiSdeleni = new AXMemoDataField(this, "OSE_E_DalsiSdeleni");
        OSE_E_DalsiSdeleni.Caption = "OSE E Další sdělení";
        Add(OSE_E_DalsiSdeleni);

        #endregion

        #region Sestava

        // Adds an employee filter condition on SkupinaDokladu.Zamestnanec for the report part of
        // the form.
        Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec");

        #endregion
    }
}
