/*
 * Defines the actions that open a list of records, create records, start tasks or named actions,
 * and print reports. Each class overrides SpuseniAkce, which receives the element that fired the
 * action and a loose parameter array, and picks out what it needs by runtime type or by
 * NamedParameter name. AkceOtevriKnihu runs a task resolved by name when one is found, and
 * otherwise the list form that AkceSPojmenovanymiDaty finds through SupervisorCore metadata for
 * TypDat. AkceSpusteniAkce dispatches on the last TypAkceEnum it was given. For the historical
 * shifts configuration it logs where that setting came from and rewrites the menu button into a
 * named action before running it. AkceTiskuDat builds a FormSestavaTyp1, fills it from the
 * caller's form or from passed data, and then runs, prints or shows it.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Akce pro otevření knihy dat.
    /// </summary>
    /// <seealso cref="AkceSPojmenovanymiDaty" />
    public class AkceOtevriKnihu : AkceSPojmenovanymiDaty
    {
        /// <summary>
        /// Task name resolved through SupervisorCore.GetTaskByName on each start; when it resolves,
        /// that task runs instead of the list form for TypDat.
        /// </summary>
        private string _Uloha;
        public string Uloha { get { return _Uloha; } set { _Uloha = value; } }

        /// <summary>
        /// Set only by a "zobrazitVNovemOkne" NamedParameter with a bool value. The field is never
        /// reset, so a later start without that parameter keeps the previous value.
        /// </summary>
        private bool _VolanyJeHlavni;

        /// <summary>
        /// Gets a value indicating whether this <see cref="AkceOtevriKnihu"/> volany ma puvod v hlavnim menu.
        /// </summary>
        /// <value>
        /// <c>true</c> if [volany ma puvod v hlavnim menu]; otherwise, <c>false</c>.
        /// </value>
        public override bool VolanyJeHlavni
        {
            get { return _VolanyJeHlavni; }
        }

        /// <summary>
        /// Gets a value indicating whether [mam zobrazit form po spusteni].
        /// </summary>
        /// <value>
        /// <c>true</c> if [mam zobrazit form po spusteni]; otherwise, <c>false</c>.
        /// </value>
        protected override bool MamZobrazitFormPoSpusteni
        {
            get
            {
                // Actions created by a menu button do not show their form after start; actions
                // from every other creator do.
                return !(Creator is Forms.TlacitkoMenuAkce);
            }
        }

        /// <summary>
        /// Odstartuje akci se zadanými parametry.
        /// </summary>
        /// <param name="zPrvku">Prvek, který akci spustil.</param>
        /// <param name="sParametry">Dodatečné parametry dané akce.</param>
        /// <returns>
        /// Formulář, který byl spuštěný akcí
        /// </returns>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // Only the bool "zobrazitVNovemOkne" parameter is read here; the whole array is still
            // passed on to RunEx or Run below.
            foreach (var o in sParametry)
            {
                if (o is NamedParameter)
                {
                    NamedParameter par = (NamedParameter)o;
                    if (par.Name == "zobrazitVNovemOkne" && par.Value is bool)
                    {
                        _VolanyJeHlavni = (bool)par.Value;
                    }
                }
            }
            AXForm task = null;
            // A name that does not resolve to a task falls through to the list form rather than
            // failing.
            if (Uloha != null)
            {
                AXFormTask ulohaPuvodni = SupervisorCore.GetTaskByName(Uloha);
                if (ulohaPuvodni != null)
                {
                    // RunEx is waited on synchronously, so the form is returned only after the
                    // task has finished starting; GetResult rethrows the task's own exception.
                    return ulohaPuvodni.RunEx(sParametry).GetAwaiter().GetResult();
                }
            }

            // Null when TypDat is unset or its metadata has no list task; in that case nothing
            // runs and null is returned.
            task = DejFormSeznamu(zPrvku);

            if (task != null)
            {
                // Only FormKlasik gets the menu button's form as its parent; other form kinds run
                // without one.
                if ((this.Creator is Forms.TlacitkoMenuAkce) && task is FormKlasik)
                {
                    ((FormKlasik)task).ParentForm = this.Creator.Form;
                }
                task.Run(sParametry);
            }
            return task;
        }
    }

    /// <summary>
    /// Abstraktní akce pro práci s pojmenovanými daty v různých stavech.
    /// </summary>
    /// <seealso cref="AkceMeziEditovatelnymiFormy" />
    public class AkceSPojmenovanymiDaty : AkceMeziEditovatelnymiFormy
    {
        private Type _TypDat;
        /// <summary>
        /// State of work on the data; Zalozeni skips the document-number lookup in
        /// DejUrceniOteviranychDat.
        /// </summary>
        private TypPraceSDatyEnum _ProStav;

        /// <summary>
        /// Gets or sets the ve stavu.
        /// </summary>
        /// <value>
        /// The ve stavu.
        /// </value>
        public TypPraceSDatyEnum VeStavu { get { return _ProStav; } set { _ProStav = value; } }

        /// <summary>
        /// Gets or sets the type of the typ dat.
        /// </summary>
        /// <value>
        /// The type of the typ dat.
        /// </value>
        public Type TypDat { get { return _TypDat; } set { _TypDat = value; } }

        /// <summary>
        /// Works out which records to open, trying sources in a fixed order. First, outside
        /// Zalozeni, a long document number together with a RadaDokladu and an "inform" FormDoklad.
        /// Next, a "klice" list, a matching data description or an int key. Last, the calling
        /// element's own data. The number path returns null when it finds a focused document but no
        /// record with a positive key, and then the later sources are not tried.
        /// </summary>
        protected ICollection<IAXDataDescription> DejUrceniOteviranychDat(object[] sParametry)
        {
            if (VeStavu != TypPraceSDatyEnum.Zalozeni)
            {
                // The first long in the array is taken as the document number; any further longs
                // are ignored.
                object params1 = sParametry.FirstOrDefault(x => x is long);
                if (params1 is long)
                {
                    long cislo = (long)params1;
                    RadaDokladu rada = sParametry.FirstOrDefault(x => x is RadaDokladu) as RadaDokladu;
                    if (rada != null)
                    {
                        // NamedParameter is a struct: without an "inform" parameter FirstOrDefault
                        // gives an empty one, whose Value is null, and nothing is opened.
                        FormDoklad frm = sParametry.OfType<NamedParameter>().FirstOrDefault(x => x.Name == "inform").Value as FormDoklad;
                        if (frm != null)
                        {
                            // If the focused object is not a BlokovaneCisloDokladuBase, the number
                            // path is abandoned and the generic sources below are used.
                            BlokovaneCisloDokladuBase doklad = frm.FocusedDataObject as BlokovaneCisloDokladuBase;
                            if (doklad != null)
                            {
                                int? oid = null;
                                // When the focused document already carries the number, its Oid is
                                // used without a query. For example, focused Cislo 15 with cislo
                                // 15 gives oid = doklad.Oid.
                                if (doklad.Cislo == cislo)
                                {
                                    oid = doklad.Oid;
                                }
                                else
                                {
                                    // Otherwise only the key column of the form's data type is
                                    // selected, filtered by the series Oid and the number.
                                    var info = frm.DataSpace.Session.GetClassInfo(frm.DataType);
                                    var data = frm.DataSpace.Session.SelectData(info, new CriteriaOperatorCollection { info.KeyProperty.Name.ToString() }, CriteriaOperator.Parse("Rada.Oid = ? and Cislo = ?", rada.Oid, cislo), true, 0, null);
                                    if (data.Any())
                                    {
                                        // The first row's single column is the key, read as int.
                                        oid = (int)data[0][0];
                                    }
                                }
                                // A missing row or a key of 0 or less yields null, which the
                                // caller reads as nothing to open.
                                if (oid != null && oid > 0)
                                {
                                    return new List<IAXDataDescription> { new UrceniDat(frm.DataType, oid) };
                                }
                                return null;
                            }
                        }
                    }
                }
            }

            // OrderBy is stable and sorts int values last, so a "klice" list or data description
            // wins over an int key wherever it sits. For example, [5, descr] checks descr first.
            foreach (object o in sParametry.OrderBy(x => x is int ? 1 : 0))
            {
                if (o is NamedParameter)
                {
                    NamedParameter namedPar = (NamedParameter)o;
                    // Each key becomes a UrceniDat of TypDat. An empty enumeration returns an
                    // empty list rather than falling back to the caller's data.
                    if (namedPar.Name == "klice" && namedPar.Value is IEnumerable)
                    {
                        List<IAXDataDescription> poz = new List<IAXDataDescription>();
                        foreach (object key in (IEnumerable)namedPar.Value)
                        {
                            poz.Add(new UrceniDat(TypDat, key));
                        }
                        return poz;
                    }
                }
                IAXDataDescription dataDesc = o as IAXDataDescription;
                if (dataDesc != null)
                {
                    // Accepted only when the description's DataType is TypDat or derives from it;
                    // with TypDat null every description is skipped.
                    if (TypDat?.IsAssignableFrom(dataDesc.DataType) == true && dataDesc != null)
                    {
                        return new List<IAXDataDescription> { dataDesc };
                    }
                }
                if (o is int)
                {
                    // The first int, after any earlier match has been ruled out, is treated as a
                    // key of TypDat.
                    return new List<IAXDataDescription> { new UrceniDat(TypDat, o) };
                }
            }
            List<IAXDataDescription> vychozi = new List<IAXDataDescription>();
            // Fallback: the data of the element that invoked the action, added as the only entry.
            if (Info?.InformaceOVolajicimPrvku != null)
            {
                IAXDataDescription dataVolajicihoPrvku = Info.InformaceOVolajicimPrvku?.DejDataPrvku();
                vychozi.Add(dataVolajicihoPrvku);
            }
            // Empty list when there is no information about the invoking element.
            return vychozi;
        }

        /// <summary>
        /// Resolved again from TypDat through ChovaniAplikace on every read, so PoNacteniDat looks
        /// it up twice.
        /// </summary>
        public ChovaniDatVAplikaci ChovaniDatVAplikaci
        {
            get
            {
                return ChovaniAplikace.DejChovaniDatVAplikaci(TypDat);
            }
        }

        protected override void PoNacteniDat()
        {
            // The base handling runs first, then the type-specific behaviour receives this action.
            base.PoNacteniDat();
            if (ChovaniDatVAplikaci != null)
            {
                ChovaniDatVAplikaci.PoNacteniDat(this);
            }
        }

        /// <summary>
        /// No binding by default; subclasses return true for interactions they define.
        /// </summary>
        public virtual bool DefinujeVazbu(AXInteraction vInterakci)
        {
            return false;
        }

        /// <summary>
        /// Finds the detail form for TypDat through its metadata's DetailTask, or returns null.
        /// </summary>
        protected virtual AXForm DejFormDetailu(IAXInteractive zPrvku)
        {
            if (TypDat != null)
            {
                // A general Doklad type is narrowed to the concrete document type when the
                // caller's data is a PohybProduktu or PozadavekNaProdukt. The document Oid is read
                // from that record and looked up in SupervisorKlasikCore. TypDat is overwritten,
                // so the narrowed type stays for later calls on this action.
                if (TypDat == typeof(Doklad))
                {
                    IAXDataDescription param = DejDataVolajicihoPrvku();
                    if (param?.DataType == typeof(PohybProduktu) ||
                        param?.DataType == typeof(PozadavekNaProdukt))
                    {
                        int oid = param.GetValue<int>("Doklad.GUID.DataInfo.Oid");
                        if (oid > 0)
                        {
                            TypDat = SupervisorKlasikCore.DejTypDat(oid);
                        }
                    }
                }

                AXMetadata md = SupervisorCore.GetMetadata(TypDat);
                if (md != null)
                {
                    AXFormTask detailTask = md.DetailTask;
                    if (detailTask != null)
                    {
                        // A caller that is a column view in DataControl mode gets a form sharing
                        // its form's DataSpace; any other caller gets GetForm(null).
                        AXForm form2 = (zPrvku is AXColumnsView && ((AXColumnsView)zPrvku).ViewerMode == AXViewerControl.ViewerModeEnum.DataControl) ? detailTask.GetForm(zPrvku.Form.DataSpace) : detailTask.GetForm(null);
                        if (form2 is not null) form2.Interaction = this;
                        return form2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as DejFormDetailu but for the ListTask, and without the Doklad narrowing;
        /// the form gets this action as its Interaction.
        /// </summary>
        protected virtual AXForm DejFormSeznamu(IAXInteractive zPrvku)
        {
            if (TypDat != null)
            {
                AXFormTask task = SupervisorCore.GetMetadata(TypDat)?.ListTask;
                if (task != null)
                {
                    AXForm form2 = (zPrvku is AXColumnsView && ((AXColumnsView)zPrvku).ViewerMode == AXViewerControl.ViewerModeEnum.DataControl) ? task.GetForm(zPrvku.Form.DataSpace) : task.GetForm(null);
                    form2.Interaction = this;
                    return form2;
                }
            }
            return null;
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        protected virtual void PoNacteniDat(object editovanychDat, object zDatVolajicihoFormu, object zaPouzitiVybranychDat)
        {

        }
    }

    /// <summary>
    /// Akce pro založení dat, spuštění úlohy nebo spuštění pojmenované či automatické akce.
    /// </summary>
    /// <seealso cref="Akce" />
    /// <seealso cref="IAXInteractive" />
    public class AkceSpusteniAkce : Akce
    {
        /// <summary>
        /// Rozlišuje, jakou akci budeme provádět.
        /// </summary>
        public enum TypAkceEnum
        {
            Zadny,
            /// <summary>
            /// Vytvoření nových dat typu zadaného parametrem typDat.
            /// </summary>
            ZalozeniDat,
            /// <summary>
            /// Spuštění dané úlohy.
            /// </summary>
            SpusteniUlohy,
            /// <summary>
            /// Spuštění pojmenované akce. Název akce je v parametru nazevAkce.
            /// </summary>
            PojmenovanaAkce,
            /// <summary>
            /// Spuštění automatické akce navázané na člen dat zadaný parametrem clenDat.
            /// </summary>
            AutomatickaAkce,
            /// <summary>
            /// Akce přiřazená přímo tlačítku (TlacitkoMenuAkce.Akce); bez ní se nespouští nic.
            /// </summary>
            Nestandardní,
            // jména jiné verze, jimiž desktop (016) spouští úlohu s parametry v jednom řetězci "parameters"
            GenerovaniKlik = SpusteniUlohy, FormUloha = SpusteniUlohy, EditCiselnikSform = SpusteniUlohy
        }

        /// <summary>
        /// The last TypAkceEnum seen in the parameters. It persists on the instance, so a start
        /// without an enum value reuses the previous kind.
        /// </summary>
        private TypAkceEnum typ;

        /// <summary>
        /// Starts true and is recomputed after each task run; VolanyJeHlavni returns its inverse.
        /// </summary>
        private bool vzalozkach = true;

        protected override void NastavInterakciNaPrvky()
        {
            // Only task runs bind the interacting element's form to this action.
            if (typ == TypAkceEnum.SpusteniUlohy)
            {
                if (this.InteractingObject != null &&
                    this.InteractingObject.Form != null)
                {
                    this.InteractingObject.Form.Interaction = this;
                }
            }
        }

        public override bool VolanyJeHlavni
        {
            get
            {
                return !vzalozkach;
            }
        }

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // Enum values set the kind, with the last one winning, and NamedParameters are
            // collected for lookup by name; all other values are ignored here but still passed on
            // in sParametry.
            var info = new NamedParameters();
            foreach (object o in sParametry)
            {
                if (o is TypAkceEnum)
                {
                    typ = (TypAkceEnum)o;
                }
                else if (o is NamedParameter)
                {
                    info.Add(((NamedParameter)o));
                }
            }

            if (typ != TypAkceEnum.Zadny)
            {
                if (typ == TypAkceEnum.ZalozeniDat)
                {
                    // typDat may be a type name resolved by SupervisorKlasikCore, or a Type. If
                    // neither gives a type, no later branch matches ZalozeniDat and null is
                    // returned.
                    var typDat1 = info.GetParameter("typDat");
                    Type typDat = null;
                    if (typDat1 != null)
                    {
                        if (typDat1 is string)
                        {
                            typDat = SupervisorKlasikCore.DejTypDat((string)typDat1);
                        }
                        if (typDat1 is Type)
                        {
                            typDat = (Type)typDat1;
                        }
                        if (typDat != null)
                        {
                            return ChovaniAplikace.ZalozData(zPrvku, typDat, sParametry);
                        }
                    }
                }

                if (typ == TypAkceEnum.SpusteniUlohy)
                {
                    // An AXFormTask passed directly takes precedence over the "nazevUlohy"
                    // parameter.
                    AXFormTask task = sParametry.OfType<AXFormTask>().FirstOrDefault();
                    if (task == null)
                    {
                        var nazev = info.TryGetParameter<string>("nazevUlohy");
                        if (!string.IsNullOrWhiteSpace(nazev))
                        {
                            task = SupervisorCore.GetTaskByName(nazev);
                        }
                    }
                    if (task != null)
                    {
                        // An Uloha that may not run more than once and is already open returns
                        // null without starting again.
                        if (task is Uloha && !((Uloha)task).LzeSpustitVicekrat && SupervisorCore.IsTaskOpen(task))
                        {
                            // tato úloha je již spuštěná
                            return null;
                        }
                        var frm = task.RunEx(sParametry).GetAwaiter().GetResult();
                        // The result goes in tabs only when it is not a dialog and either the
                        // Uloha asks for tabs or the form is one of the four listed kinds. For
                        // example, a non-dialog FormKniha sets vzalozkach true, so VolanyJeHlavni
                        // is false. A null form counts as not a dialog.
                        vzalozkach = frm?.IsDialog != true &&
                            (
                            (task is Uloha uloha && uloha.SpustitVZalozkach == true)
                            || frm is FormCiselnik
                            || frm is FormKniha
                            || frm is FormNastenka
                            || frm is FormNastenkaDochazky);

                        return frm;
                    }
                }
                if (typ == TypAkceEnum.PojmenovanaAkce)
                {
                    var nazev = info.TryGetParameter<string>("nazevAkce");
                    if (!string.IsNullOrWhiteSpace(nazev))
                    {
                        // When the name maps to an action type whose local name differs by ordinal
                        // comparison, the menu button's stored parameters are rewritten to that
                        // canonical name. This start still passes the name as given.
                        if (AplikaceHelper.Akce.TryGetValue(nazev, out Type? typAkce))
                        {
                            string kanonickyNazev = typAkce.GetLocalName();
                            if (!string.Equals(kanonickyNazev, nazev, StringComparison.Ordinal) &&
                                Creator is TlacitkoMenuAkce tlacitko)
                            {
                                var parametry = NamedParameters.Parse(tlacitko.Parametry);
                                parametry.SetParameter("nazevAkce", kanonickyNazev, true);
                                tlacitko.Parametry = NamedParameters.ToString(parametry);
                            }
                        }
                        return ChovaniAplikace.Akce(nazev, zPrvku, sParametry);
                    }
                }
                if (typ == TypAkceEnum.AutomatickaAkce)
                {
                    var clen = info.TryGetParameter<string>("clenDat");
                    // Needs a FormData creator and a "clenDat" parameter; otherwise the branch
                    // returns null.
                    if (Creator.Form is FormData && clen != null)
                    {
                        Type typDat = ((FormData)Creator.Form).MemberMetadata.DataType;

                        // HistorickaKonfiguraceAkci decides whether this type and member pair is
                        // the historical shifts setting; if so, the named action SmenySubjektuAkce
                        // replaces it.
                        var nahradniAkce = HistorickaKonfiguraceAkci.JeSmenyZamestnance(typDat, clen)
                            ? typeof(Doklady.Akce.SmenySubjektuAkce).GetLocalName()
                            : null;

                        if (nahradniAkce != null)
                        {
                            // A failure while logging the origin is itself logged and then
                            // ignored, so the migration and the run still happen.
                            try
                            {
                                ZalogujHistorickouSerializaci(typDat, clen, nahradniAkce);
                            }
                            catch (Exception ex)
                            {
                                SupervisorCore.LogException(
                                    new InvalidOperationException(
                                        "Nepodařilo se zalogovat původ historické serializace Zamestnanec.Smeny.",
                                        ex));
                            }

                            // The button is rewritten before the run, so later clicks go straight
                            // to the PojmenovanaAkce branch.
                            MigrujTlacitkoNaPojmenovanouAkci(nahradniAkce);

                            return ChovaniAplikace.Akce(
                                nahradniAkce,
                                zPrvku,
                                sParametry);
                        }

                        // Otherwise the member is looked up in the class info of the caller form's
                        // session. Its automatic binding action runs with the collected
                        // NamedParameters as its only argument; an unknown member gives null.
                        var clenMetadata = zPrvku.Form?.DataSpace?.Session.GetClassInfo(typDat)?.FindMember(clen);
                        if (clenMetadata != null)
                        {
                            return new AutomatickaAkceVazby(clenMetadata).SpustAkci(zPrvku, new object[] { info });
                        }
                    }
                }
            }
            // Also reached for Zadny and Nestandardní, and whenever a branch finds nothing to run.
            return null;
        }

        /// <summary>
        /// Walks the button form's serialization and its parents, keeps the layers whose XML
        /// mentions the historical member, and writes one event naming the form, button, matching
        /// layers and replacement action. A layer whose XML cannot be read is recorded and logged
        /// on its own, and the walk goes on.
        /// </summary>
        private void ZalogujHistorickouSerializaci(
            Type typDat,
            string clenDat,
            string nahradniAkce)
        {
            var tlacitko = Creator as TlacitkoMenuAkce;
            var aktivniSerializace = tlacitko?.Form?.Serialization;

            var odpovidajiciSerializace = new List<IAXSerialization>();
            var chybySerializace = new List<string>();

            foreach (var serializace in DejRetizecSerializaci(
                aktivniSerializace))
            {
                try
                {
                    // Database-stored Serializace exposes its XMLText directly; any other
                    // serialization is turned into text from its XmlSerialization.
                    string xml =
                        serializace is Serializace dbSerializace
                            ? dbSerializace.XMLText
                            : serializace.XmlSerialization?.ToString();

                    if (ObsahujeHistorickouAkci(xml, clenDat))
                    {
                        odpovidajiciSerializace.Add(serializace);
                    }
                }
                catch (Exception ex)
                {
                    chybySerializace.Add(
                        $"{PopisSerializace(serializace)}; chyba čtení XML={ex.Message}");

                    SupervisorCore.LogException(
                        new InvalidOperationException(
                            "Nepodařilo se přečíst XML serializace při hledání Zamestnanec.Smeny. " +
                            PopisSerializace(serializace),
                            ex));
                }
            }

            // With no matching layer, the active serialization is described instead, marked as not
            // an exact match.
            string zdrojovaSerializace =
                odpovidajiciSerializace.Count > 0
                    ? string.Join(
                        " | ",
                        odpovidajiciSerializace.Select(PopisSerializace))
                    : "přesná vrstva nenalezena; " +
                      $"aktivní={PopisSerializace(aktivniSerializace)}";

            string poznamkaZdroje =
                chybySerializace.Count > 0
                    ? "; chyby při hledání zdroje=" +
                      string.Join(" | ", chybySerializace)
                    : string.Empty;

            const string zdroj =
                "Historická serializace Zamestnanec.Smeny";

            SupervisorCore.LogEvent(
                zdroj,
                $"Nalezena zastaralá automatická akce " +
                $"{typDat?.FullName}.{clenDat}. " +
                $"Formulář={tlacitko?.Form?.Name}; " +
                $"tlačítko={tlacitko?.Name}; " +
                $"popisek={tlacitko?.Caption}; " +
                $"zdrojová serializace={zdrojovaSerializace}; " +
                $"za běhu převedeno na {nahradniAkce}" +
                poznamkaZdroje);
        }

        private static IEnumerable<IAXSerialization> DejRetizecSerializaci(
            IAXSerialization serializace)
        {
            // The visited set ends the walk if the Parent chain loops back. For example, A→B→A
            // yields A then B; otherwise it stops at the first null parent.
            var navstivene = new HashSet<IAXSerialization>();

            while (serializace != null && navstivene.Add(serializace))
            {
                yield return serializace;

                serializace = serializace.Parent;
            }
        }

        /// <summary>
        /// A plain text test, not XML parsing: both the word "clenDat" and the member name must
        /// appear somewhere, ignoring case. Empty or blank XML never matches.
        /// </summary>
        private static bool ObsahujeHistorickouAkci(
            string xml,
            string clenDat)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return false;
            }

            return xml.IndexOf(
                       "clenDat",
                       StringComparison.OrdinalIgnoreCase) >= 0
                &&
                xml.IndexOf(
                    clenDat,
                    StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Database serializations are described by their identifying fields and owners, other
        /// kinds by type and name, and null by a fixed text.
        /// </summary>
        private static string PopisSerializace(
            IAXSerialization serializace)
        {
            if (serializace == null)
            {
                return "není k dispozici";
            }

            if (serializace is Serializace dbSerializace)
            {
                return
                    $"Oid={dbSerializace.Oid}, " +
                    $"Guid={dbSerializace.Guid}, " +
                    $"Název={dbSerializace.Nazev}, " +
                    $"Třída={dbSerializace.Trida}, " +
                    $"Varianta={dbSerializace.Varianta}, " +
                    $"ProKoho={dbSerializace.ProKoho}, " +
                    $"Systémová={dbSerializace.Systemove}, " +
                    $"UživatelOid={dbSerializace.Uzivatel?.Oid}, " +
                    $"RoleOid={dbSerializace.Role?.Oid}, " +
                    $"SubjektOid={dbSerializace.Subjekt?.Oid}";
            }

            return
                $"Typ={serializace.GetType().FullName}, " +
                $"Název={serializace.Name}";
        }

        /// <summary>
        /// Only a TlacitkoMenuAkce creator is changed: its "clenDat" is removed, "nazevAkce" is
        /// set, and the kind becomes PojmenovanaAkce.
        /// </summary>
        private void MigrujTlacitkoNaPojmenovanouAkci(string nazevAkce)
        {
            if (this.Creator is not TlacitkoMenuAkce tlacitko)
            {
                return;
            }

            var parametry = NamedParameters.Parse(tlacitko.Parametry);

            parametry.Remove("clenDat");
            parametry.SetParameter("nazevAkce", nazevAkce, true);

            tlacitko.TypAkce = AkceSpusteniAkce.TypAkceEnum.PojmenovanaAkce;
            tlacitko.Parametry = NamedParameters.ToString(parametry);

            // The directly assigned action is cleared so that the button's type and parameters
            // alone decide what runs.
            tlacitko.Akce = null;
        }

    }

    /// <summary>
    /// Akce pro tisk dat pomocí tiskové sestavy.
    /// </summary>
    /// <seealso cref="AkceSPojmenovanymiDaty" />
    public class AkceTiskuDat : AkceSPojmenovanymiDaty
    {
        /// <summary>
        /// Builds a report for TypDat bound to this action. The bool, copy-count and data options
        /// come from NamedParameters; the data source is then chosen from the caller's form, a
        /// shared space of the passed objects, or the passed data alone. Finally the report runs,
        /// is printed when it is hidden and quick print was asked for, and is shown.
        /// </summary>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            FormSestavaTyp1 report = new FormSestavaTyp1(TypDat);
            report.Interaction = this;
            bool rychlyTisk = false;
            bool zobrazeni = true;
            bool sDotazem = false;
            int pocetKopii = 1;
            AXSpace space = null;
            IEnumerable dataKTisku = null;
            foreach (object o in sParametry)
            {
                if (o is NamedParameter)
                {
                    NamedParameter parameter = (NamedParameter)o;
                    // Quick print can only be switched on by a parameter; a false value leaves it
                    // off.
                    if (parameter.Name == "rychlyTisk" && parameter.Value is bool && (bool)parameter.Value)
                    {
                        rychlyTisk = true;
                    }
                    if (parameter.Name == "show" && parameter.Value is bool)
                    {
                        zobrazeni = (bool)parameter.Value;
                    }
                    if (parameter.Name == "sDotazem" && parameter.Value is bool)
                    {
                        sDotazem = (bool)parameter.Value;
                    }
                    if (parameter.Name == "pocetKopii" && parameter.Value is int)
                    {
                        pocetKopii = (int)parameter.Value;
                    }

                    // Every item must be an IAXDataDescription or no report is produced and null
                    // is returned. The spaces of DatovyObjekt items are compared: objects in s1,
                    // s1 and then s2 set space to null and stop the loop there.
                    if (parameter.Name == "data" && parameter.Value is IEnumerable)
                    {
                        dataKTisku = (IEnumerable)parameter.Value;
                        foreach (var data in dataKTisku)
                        {
                            if (!(data is IAXDataDescription))
                            {
                                return null;
                            }

                            IAXDataDescription co = (IAXDataDescription)data;
                            if (co is DatovyObjekt)
                            {
                                AXSpace objSpace = ((DatovyObjekt)co).DatovyProstor;
                                if (space != null && space != objSpace)
                                {
                                    space = null;
                                    break;
                                }
                                space = objSpace;
                            }
                        }
                    }
                }
            }

            // A caller takes precedence over the shared space. Among caller forms, only a
            // selection provider uses the passed data.
            if (zPrvku != null)
            {
                if (zPrvku.Form is FormData)
                {
                    // Card and document forms print their own collection nested in their space.
                    if (zPrvku.Form is FormKarta || zPrvku.Form is FormDoklad)
                    {
                        report.DataSpace = zPrvku.Form.DataSpace;
                        report.IsNested = true;
                        report.VemData(((FormData)zPrvku.Form).Collection);
                    }
                    else if (zPrvku.Form?.Task?.Caption == "Kalendář")
                    {
                        if (((FormData)zPrvku.Form).Tabulka.FocusedView is AXCalendarControl)
                        {
                            AXCalendarControl sched = (AXCalendarControl)((FormData)zPrvku.Form).Tabulka.FocusedView;

                            IAXDataSource source = ((FormData)zPrvku.Form).DataSources.FirstOrDefault(x => ((IAXDataComponent)x).Data is XPView);
                            // Looks for the user filter named "podleuzivatele" among the XPView
                            // source's user filters.
                            AXNamedFilter filtr = source.Filters.UserFilters.Filters.FirstOrDefault(x => x.Name == "podleuzivatele");
                            if (filtr != null)
                            {
                                var poz = new List<Uzivatel>();

                                foreach (AXNamedFilter f in filtr.Filters)
                                {
                                    // Each active subfilter tagged with an int user key adds that
                                    // user. A key with no matching user is skipped.
                                    if (f.Active && f.Tag is int)
                                    {
                                        Uzivatel uzivatel = zPrvku.Form.DataSpace.Session.Query<Uzivatel>().FirstOrDefault(x => x.Oid == (int)f.Tag);
                                        if (uzivatel != null)
                                        {
                                            poz.Add(uzivatel);
                                        }
                                    }
                                }

                                if (poz.Any())
                                {
                                    XPView view = (XPView)((IAXDataComponent)source).Data;
                                    // Activities matching the view's criteria with DatumOd inside
                                    // the visible interval are loaded. A pair is added per
                                    // selected user on each activity, so an activity shared by two
                                    // selected users appears twice.
                                    var akt = new XPCollection<Aktivita>(zPrvku.Form.DataSpace, view.Criteria & new DevExpress.Data.Filtering.BetweenOperator("DatumOd", sched.IntervalStart, sched.IntervalEnd));
                                    var data = new List<Tuple<Uzivatel, Aktivita>>();
                                    foreach (Uzivatel u in poz)
                                    {
                                        foreach (var a in akt)
                                        {
                                            if (a.Uzivatele.Any(x => x.Uzivatel?.Oid == u.Oid))
                                            {
                                                data.Add(new Tuple<Uzivatel, Aktivita>(u, a));
                                            }
                                        }
                                    }
                                    report.IsNested = false;
                                    report.ObjektPopisu = new { Popis = string.Format("za obdobi {0}", sched.IntervalDescription) };
                                    report.Data = data;
                                }
                            }
                        }
                    }
                    else if (zPrvku.Form is IAXDataSelectionProvider)
                    {
                        // Selection-provider forms open the report as a dialog, printing the
                        // passed data or else their current selection.
                        report.AsDialog = true;
                        report.VemData(dataKTisku ?? ((IAXDataSelectionProvider)zPrvku.Form).SelectedDataObjects);
                    }
                }
            }
            else if (space != null)
            {
                report.DataSpace = space;
                report.IsNested = true;
                report.VemData(dataKTisku);
            }
            else
            {
                // With no caller and no single shared space, the passed data is used as is,
                // possibly null.
                report.VemData(dataKTisku);
            }

            if (report != null)
            {
                report.Run(sParametry);
                // A hidden report prints only when quick print was requested, using the prompt
                // flag and copy count; otherwise it is just run.
                if (zobrazeni == false)
                {
                    if (rychlyTisk)
                    {
                        report?.Tisknout(sDotazem, pocetKopii);
                    }
                }

                // Shown only after Run, so the report has already been started.
                if (zobrazeni)
                {
                    report.Show();
                }
            }
            return report;
        }

    }
}
