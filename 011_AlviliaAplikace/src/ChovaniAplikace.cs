/*
 * Routes the framework's per-control hooks (links, navigation, info type, lookups, context menus,
 * combos, categorization, filters, hidden members, semaphores, data reload) to a per-data-type
 * ChovaniDatVAplikaci, picked by the data type the control, column or form is bound to. Static
 * helpers open, create, copy, search, print and export data by asking that per-type object for an
 * Akce and running it with positional and NamedParameter arguments. The per-type objects live in a
 * lazily built registry keyed by type Name, and defaults are added on first request. Static
 * lookups go through Chovani, so they return null unless Default holds a ChovaniAplikace. Old logs
 * are also pruned, and pending document versions are uploaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Torravio.Graphics;

namespace Alvilia.Aplikace
{
    public class ChovaniAplikace : AXBehaviour
    {
        /// <summary>
        /// Age limit in days used by PromazLogy. It applies to both log files and database rows:
        /// anything older than midnight of today minus this many days is removed.
        /// </summary>
        private const int kolitmazat = 7;

        #region "Přepsané funkce"
        /// <summary>
        /// The owning form gets the first chance to open the link. Otherwise the per-type behaviour
        /// of the bound data source's type (not the member's type) handles it through
        /// OdskocZOdkazu. A control or column without DataSourceMetadata is silently ignored.
        /// </summary>
        public override void OpenLinkInternal(IAXInteractive forControl)
        {
            // The null-conditional plus ?? false treats a control with no form the same as a form
            // that declined, so processing continues.
            if (((forControl.Form?.OpenLink(forControl)) ?? false)) return;
            if (forControl is AXControl)
            {
                var control = forControl as AXControl;
                if ((control.DataSourceMetadata != null))
                {
                    // The behaviour is null only when Chovani is not a ChovaniAplikace, hence the
                    // ?. on the next line.
                    var chovani = DejChovaniDatVAplikaci(control.DataSourceMetadata.DataType);
                    chovani?.OdskocZOdkazu(control);
                }
            }
            if(forControl is AXColumnBase)
            {
                var sloupec = forControl as AXColumnBase;
                if ((sloupec.DataSourceMetadata != null))
                {
                    var chovani = DejChovaniDatVAplikaci(sloupec.DataSourceMetadata.DataType);
                    chovani?.OdskocZOdkazu(sloupec);
                }
            }
        }

        /// <summary>
        /// Tries four shapes in a fixed order: form, control, column, columns view. The first shape
        /// that has a DatovyObjekt and a behaviour decides, by returning KamSkocit. Controls and
        /// columns pass their FieldName so the jump can depend on the member; forms and views pass
        /// null. Null means no decision.
        /// </summary>
        public override NavigationDecision NavigateInternal(IAXInteractive forControl)
        {
            if (forControl is FormData)
            {
                var sourceForm = (FormData)forControl;
                if (sourceForm.FocusedDataObject is DatovyObjekt)
                {
                    // For a form the behaviour is chosen by the form's DataType. The three later
                    // branches use the DataType of the data object itself.
                    var chovani = DejChovaniDatVAplikaci(sourceForm.DataType);
                    if (chovani != null)
                    {
                        return chovani.KamSkocit((DatovyObjekt)sourceForm.FocusedDataObject, null, forControl);
                    }
                }
            }

            if (forControl is AXControl)
            {
                var sourceControl = (AXControl)forControl;
                if (sourceControl.DataSource?.Data is DatovyObjekt)
                {
                    // The null-conditional here cannot yield null, because the is-check above
                    // already proved Data is a DatovyObjekt.
                    var sourceData = (DatovyObjekt)sourceControl.DataSource?.Data;
                    var chovani = DejChovaniDatVAplikaci(sourceData.DataType);
                    if (chovani != null)
                    {
                        return chovani.KamSkocit(sourceData, sourceControl.FieldName, forControl);
                    }
                }
            }

            if (forControl is AXColumnBase)
            {
                var sourceColumn = (AXColumnBase)forControl;
                if (sourceColumn.View?.FocusedDataObject is DatovyObjekt)
                {
                    var sourceData = (DatovyObjekt)sourceColumn.View?.FocusedDataObject;
                    var chovani = DejChovaniDatVAplikaci(sourceData.DataType);
                    if (chovani != null)
                    {
                        return chovani.KamSkocit(sourceData, sourceColumn.FieldName, forControl);
                    }
                }
            }

            if (forControl is AXColumnsView)
            {
                var sourceControl = (AXColumnsView)forControl;
                if (sourceControl.FocusedDataObject is DatovyObjekt)
                {
                    var sourceData = (DatovyObjekt)sourceControl.FocusedDataObject;
                    var chovani = DejChovaniDatVAplikaci(sourceData.DataType);
                    if (chovani != null)
                    {
                        return chovani.KamSkocit(sourceData, null, forControl);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only bound AXControls whose source data is a DatovyObjekt are styled by their per-type
        /// behaviour. Every other component, and a missing behaviour, falls back to Info.
        /// </summary>
        public override AXForm.AXInfoEnumType GetInfoType(AXDataComponent forControl)
        {
            if (forControl is AXControl)
            {
                var control = (AXControl)forControl;
                if (control.DataSource?.Data is DatovyObjekt)
                {
                    var data = (DatovyObjekt)control.DataSource?.Data;
                    var chovani = DejChovaniDatVAplikaci(data.DataType);
                    if (chovani != null)
                    {
                        return chovani.DejVzhledPrvku(data, control.FieldName, forControl);
                    }
                }

            }

            return AXForm.AXInfoEnumType.Info;
        }

        /// <summary>
        /// Returns false early for a named field whose name contains none of the allowed markers. A
        /// column has one extra marker, "Cislo". For example, FieldName "Adresa.Ulice" stops here,
        /// while "Adresa.Kod" continues. A null FieldName also continues. The result is true only
        /// when the member type's behaviour offers a creatable type (UcetniRok and Ucet are
        /// excluded) whose metadata has a DetailTask.
        /// </summary>
        public override bool CanOpenLinkInternal(IAXInteractive forControl)
        {
            AXMetadata metadata = null;

            if (forControl is AXControl)
            {
                var control = (AXControl)forControl;
                if ((control.FieldName != null)
                    && (!control.FieldName.Contains("ThisString"))
                    && (!control.FieldName.Contains("Kod")) /*přímé vazby do číselníků pouze pomocí recordů! U nesvázaných se může jmenovat cokoliv*/
                    && (!control.FieldName.Contains("Polozka")))
                    return false;

                // MemberMetadata is preferred. The fallback lookup through RemoveLastPathMember is
                // tried only for dotted paths on a control that has DataSourceMetadata.
                metadata = (((AXControl)forControl).MemberMetadata);
                if ((metadata == null) && (control.FieldName != null) && (control.FieldName.Contains(".")) && (control.DataSourceMetadata != null))
                    metadata = control.DataSourceMetadata.GetMemberMetadata(AXExtensionsCore.RemoveLastPathMember(control.FieldName));
            }

            if (forControl is AXColumnBase)
            {
                var sloupec = (AXColumnBase)forControl;
                if ((sloupec.FieldName != null)
                    && (!sloupec.FieldName.Contains("ThisString"))
                    && (!sloupec.FieldName.Contains("Kod"))
                    && (!sloupec.FieldName.Contains("Cislo")) /*přímé vazby do číselníků pouze pomocí recordů! U nesvázaných se může jmenovat cokoliv*/
                    && (!sloupec.FieldName.Contains("Polozka")))
                    return false;

                metadata = (((AXColumnBase)forControl).MemberMetadata);
                if ((metadata == null) && (sloupec.FieldName != null) && (sloupec.FieldName.Contains(".")) && (sloupec.DataSourceMetadata != null))
                {
                    // Columns also reject the link when the member behind the path carries
                    // PevnaVazbaAttribute, declared directly on the property; inherit is false.
                    var member = sloupec.DataSourceMetadata.GetMemberRecursive(AXExtensionsCore.RemoveLastPathMember(sloupec.FieldName));
                    if (member != null && System.Reflection.CustomAttributeExtensions.GetCustomAttributes<PevnaVazbaAttribute>(member.PropertyInfo, false).Any())
                        return false;
                    metadata = sloupec.DataSourceMetadata.GetMemberMetadata(AXExtensionsCore.RemoveLastPathMember(sloupec.FieldName));
                }
            }

            // Metadata stays null, and the result false, when the interactive is neither a control
            // nor a column or when no metadata was found.
            if (metadata != null)
            {
                var chovani = DejChovaniDatVAplikaci(metadata.DataType);
                if (chovani != null)
                {
                    return chovani.DejTypyDatZalozitelnych(null)
                        .Where(x => (x != typeof(UcetniRok) && x != typeof(Ucet)))
                        .Any(x => Supervisor.GetMetadata(x)?.DetailTask != null);
                }
            }

            return false;
        }

        /// <summary>
        /// Named filters come from the behaviour of the filter set's DataType. An untyped filter
        /// set gets an empty array rather than null.
        /// </summary>
        public override IEnumerable<AXNamedFilter> GetFiltersInternal(AXNamedFilters forFilters)
        {
            if (forFilters.DataType != null)
            {
                var chovani = DejChovaniDatVAplikaci(forFilters.DataType);
                return chovani.DejPojmenovaneFiltry(forFilters);
            }

            return new AXNamedFilter[] { };
        }
        #endregion

        #region "Akce"

        /// <summary>
        /// Looks up the action type registered under nazevAkce in AplikaceHelper.Akce and creates a
        /// fresh instance through its parameterless constructor on every call. The result of
        /// SpustAkci is returned. An unknown name, or a registered type that is not an Akce, gives
        /// null.
        /// </summary>
        public static IAXInteractive Akce(string nazevAkce, IAXInteractive zPrvku, params object[] sParametry)
        {
            if (Alvilia.Aplikace.AplikaceHelper.Akce.TryGetValue(nazevAkce, out Type typObjAkce))
            {
                if (Activator.CreateInstance(typObjAkce) is Akce akce)
                {
                    return akce.SpustAkci(zPrvku, sParametry);
                }
            }

            return null;
        }

        /// <summary>
        /// The filter is passed as the only argument, even when it is null.
        /// </summary>
        public static IAXInteractive VyhledejData(IAXInteractive fromControl, Type typu, CriteriaOperator sFiltrem = null)
        {
            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                return chovani.DejAkciVyhledaniDat().SpustAkci(fromControl, new object[]
                {
                    sFiltrem
                });
            }

            return null;
        }

        /// <summary>
        /// Finds the first argument that is a NamedParameter named "inform" holding an AXForm. The
        /// nullable cast makes a missing match come out as a null form. The whole klice array,
        /// including that parameter, is passed on to the AXForm overload.
        /// </summary>
        public static IAXInteractive OpravData(Type typData, params object[] klice)
        {
            var ox = klice.FirstOrDefault(x => (x is NamedParameter npx) && (npx.Name == "inform") && (npx.Value is AXForm));
            AXForm inform = (ox as NamedParameter?).HasValue ? (ox as NamedParameter?).Value.Value as AXForm : null;
            return OpravData(typData, inform, klice);
        }

        /// <summary>
        /// Nested variants pass the data object as the single positional argument plus an
        /// "isNested" flag. The AsDialog variants add "asDialog", and the overloads with
        /// serializace add that string as "serializace".
        /// </summary>
        public static IAXInteractive OpravDataNested(Type typData, object data, IAXInteractive zPrvku)
        {
            return OpravData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true });
        }
        public static IAXInteractive ZobrazDataNested(Type typData, object data, IAXInteractive zPrvku)
        {
            return ZobrazData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true });
        }

        public static IAXInteractive OpravDataNestedAsDialog(Type typData, object data, IAXInteractive zPrvku)
        {
            return OpravData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true }, new NamedParameter { Name = "asDialog", Value = true });
        }

        public static IAXInteractive OpravDataNestedAsDialog(Type typData, object data, IAXInteractive zPrvku, string serializace)
        {
            return OpravData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true }, new NamedParameter { Name = "asDialog", Value = true }, new NamedParameter { Name = "serializace", Value = serializace });
        }

        public static IAXInteractive ZobrazDataNestedAsDialog(Type typData, object data, IAXInteractive zPrvku)
        {
            return ZobrazData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true }, new NamedParameter { Name = "asDialog", Value = true });
        }

        public static IAXInteractive ZobrazDataNestedAsDialog(Type typData, object data, IAXInteractive zPrvku, string serializace)
        {
            return ZobrazData(zPrvku, typData, data, new NamedParameter { Name = "isNested", Value = true }, new NamedParameter { Name = "asDialog", Value = true }, new NamedParameter { Name = "serializace", Value = serializace });
        }

        /// <summary>
        /// Mirrors the OpravData overload above: an "inform" form among the arguments supplies the
        /// source control through its Interaction.Creator.
        /// </summary>
        public static IAXInteractive ZobrazData(Type typData, params object[] klice)
        {
            var ox = klice.FirstOrDefault(x => (x is NamedParameter npx) && (npx.Name == "inform") && (npx.Value is AXForm));
            AXForm inform = (ox as NamedParameter?).HasValue ? (ox as NamedParameter?).Value.Value as AXForm : null;
            return ZobrazData(typData, inform, klice);
        }

        public static IAXInteractive ZobrazData(Type typData, AXForm inform, params object[] klice)
        {
            return ZobrazData(inform?.Interaction?.Creator, typData, klice);
        }

        /// <summary>
        /// The form's Interaction.Creator becomes the source control. A null form, interaction or
        /// creator gives a null source.
        /// </summary>
        public static IAXInteractive OpravData(Type typData, AXForm inform, params object[] klice)
        {
            return OpravData(inform?.Interaction?.Creator, typData, klice);
        }

        /// <summary>
        /// Alias for ZalozData with no extra arguments.
        /// </summary>
        public static IAXInteractive VytvorData(IAXInteractive zPrvku, Type typData)
        {
            return ZalozData(zPrvku, typData);
        }

        /// <summary>
        /// A FormKarta or FormDoklad among the arguments forces a card or document action in Oprava
        /// state and skips the per-type behaviour. If several are present, the last one wins. Any
        /// int argument is then replaced in args itself by UrceniDat(typu, value), so an array
        /// passed directly by the caller is changed too. For example, OpravData(c, t, 42) runs the
        /// action with args[0] = new UrceniDat(t, 42).
        /// </summary>
        public static IAXInteractive OpravData(IAXInteractive fromControl, Type typu, params object[] args)
        {
            Akce akce = null;

            foreach (var arg in args)
            {
                if (arg is FormKarta || arg is FormDoklad)
                {
                    if (arg is FormDoklad)
                        akce = new AkceDokladu { TypDat = typu, VeStavu = TypPraceSDatyEnum.Oprava };
                    if (arg is FormKarta)
                        akce = new AkceKarty { TypDat = typu, VeStavu = TypPraceSDatyEnum.Oprava };
                }
            }

            if (akce == null)
            {
                var chovani = DejChovaniDatVAplikaci(typu);
                if (chovani != null)
                {
                    akce = chovani.DejAkciOpravyDat(fromControl);
                }
            }


            // The replacement happens even when no action was found; in that case null is returned
            // afterwards.
            for (int i = 0; i < args.Length; i++)
            {
                int argval;
                var arg = args[i];
                if (arg is int)
                {
                    argval = (int)arg;
                    args[i] = new UrceniDat(typu, argval);
                }

            }

            if (akce != null)
            {
                return akce.SpustAkci(fromControl, args);
            }
            return null;
        }

        /// <summary>
        /// The behaviour only acts as a gate here. The action is always a new AkceOtevriKnihu for
        /// the type, whatever the behaviour would offer.
        /// </summary>
        public static IAXInteractive OtevriKnihu(IAXInteractive fromControl, Type typu, params object[] args)
        {
            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                return new AkceOtevriKnihu { TypDat = typu }.SpustAkci(fromControl, args);
            }

            return null;
        }

        /// <summary>
        /// Bypasses the behaviour registry. Doklad and its subtypes get AkceDokladu, and every
        /// other type gets AkceKarty, with the caller's arguments passed through unchanged.
        /// </summary>
        public static IAXInteractive DejFormDetailuAUkaz(IAXInteractive fromControl, Type typu, params object[] args)
        {
            Akce akce;

            if (typeof(Doklad).IsAssignableFrom(typu))
            {
                akce = new AkceDokladu { TypDat = typu };
            }
            else
            {
                akce = new AkceKarty { TypDat = typu };
            }

            if (akce != null)
            {
                return akce.SpustAkci(fromControl, args);
            }
            return null;
        }

        /// <summary>
        /// Same choice as DejFormDetailuAUkaz, except that ZobrazitFormPospusteni is switched off
        /// on actions derived from AkceMeziEditovatelnymiFormy.
        /// </summary>
        public static IAXInteractive DejFormDetailu(IAXInteractive fromControl, Type typu, params object[] args)
        {
            Akce akce;

            if (typeof(Doklad).IsAssignableFrom(typu))
            {
                akce = new AkceDokladu { TypDat = typu };
            }
            else
            {
                akce = new AkceKarty { TypDat = typu };
            }

            if (akce != null)
            {
                if (akce is AkceMeziEditovatelnymiFormy) ((AkceMeziEditovatelnymiFormy)akce).ZobrazitFormPospusteni = false;
                return akce.SpustAkci(fromControl, args);
            }
            return null;
        }

        /// <summary>
        /// Runs the creation action the per-type behaviour supplies. Null when no behaviour is
        /// available.
        /// </summary>
        public static IAXInteractive ZalozData(IAXInteractive fromControl, Type typu, params object[] args)
        {
            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                return chovani.DejAkciZalozeniDat().SpustAkci(fromControl, args);
            }

            return null;
        }

        /// <summary>
        /// Unlike OpravData, ints are turned into UrceniDat only after a behaviour was found and
        /// its view action obtained. Without a behaviour the array stays untouched.
        /// </summary>
        public static IAXInteractive ZobrazData(IAXInteractive fromControl, Type typu, params object[] args)
        {
            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                var akce = chovani.DejAkciZobrazeniDat(fromControl);

                for (int i = 0; i < args.Length; i++)
                {

                    int argval;
                    var arg = args[i];
                    if (arg is int)
                    {
                        argval = (int)arg;
                        args[i] = new UrceniDat(typu, argval);
                    }

                }

                return akce.SpustAkci(fromControl, args);
            }

            return null;
        }
        /// <summary>
        /// A FormData source whose PredTiskem returns true cancels printing with a null result.
        /// Other forms, or a null source, go straight to the print action.
        /// </summary>
        public static IAXInteractive VytisknoutData(IAXInteractive fromControl, Type typu, params object[] args)
        {
            if ((fromControl?.Form is FormData) && ((FormData)fromControl?.Form)?.PredTiskem() == true) return null;
            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                return chovani.DejAkciTiskuDat().SpustAkci(fromControl, args);
            }
            return null;
        }

        public static async Task<IAXInteractive> VytisknoutDataAsync(IAXInteractive fromControl, Type typu, params object[] args)
        {
            // Same steps as VytisknoutData, including the PredTiskem check, but run on a
            // thread-pool thread.
            return await Task.Run(() =>
            {
                if (((fromControl?.Form is FormData)) && ((FormData)fromControl?.Form)?.PredTiskem() == true)
                    return null;
                var chovani = DejChovaniDatVAplikaci(typu);
                if (chovani != null)
                {
                    return chovani.DejAkciTiskuDat().SpustAkci(fromControl, args);
                }
                return null;
            });
        }

        /// <summary>
        /// Copying reuses the creation action with ZkopirujVybranyObjekt set on card and document
        /// actions. Types for which NeKopirovatAttribute forbids copying return null before any
        /// behaviour is looked up.
        /// </summary>
        public static IAXInteractive ZkopirovatData(IAXInteractive fromControl, Type typu, params object[] args)
        {
            if (!NeKopirovatAttribute.JeKopirovaniPovoleno(typu)) return null;

            var chovani = DejChovaniDatVAplikaci(typu);
            if (chovani != null)
            {
                var akce = chovani.DejAkciZalozeniDat();
                if (akce is AkceKarty) ((AkceKarty)akce).ZkopirujVybranyObjekt = true;
                if (akce is AkceDokladu) ((AkceDokladu)akce).ZkopirujVybranyObjekt = true;
                return akce.SpustAkci(fromControl, args);
            }
            return null;
        }

        /// <summary>
        /// Only items with a DataType count. GroupBy keeps first-appearance order, so the type is
        /// the first non-null DataType. For the session, items are split by whether they are
        /// AXDataObject, and each group yields its first element's session. Example: [plain A,
        /// object B with session S1, object C with S2] gives S1. When no session is found, a new
        /// DatovyProstor is used.
        /// </summary>
        private static void DejTypASession(IAXDataDescription[] data, out Type typu, out Session session)
        {
            typu = data.Where(
                x =>
                    x.DataType != null).GroupBy(x => x.DataType).Select(x => x.Key).FirstOrDefault();
            session = data.Where(
                x =>
                    x.DataType != null).GroupBy(x => x is AXDataObject).Select(x => (x.FirstOrDefault() as AXDataObject)?.Session).FirstOrDefault(s => s != null);
            if (session == null)
            {
                session = new DatovyProstor();
            }
        }

        /// <summary>
        /// Fetches each item's object through the shared session and requests a hidden quick-print
        /// report. The loop returns on its first pass, so only the first item's object is sent as
        /// "data". An untyped or empty input gives null.
        /// </summary>
        private static FormSestava DejFormSestava(params IAXDataDescription[] data)
        {
            Session session;
            Type typu;
            DejTypASession(data, out typu, out session);


            if (typu != null)
            {
                var chovani = DejChovaniDatVAplikaci(typu);
                if (chovani != null)
                {
                    var akce = chovani.DejAkciTiskuDat();
                    foreach (var x in data.Select(x => x.GetDataObject(session)))
                    {
                        return akce.SpustAkci(null, new NamedParameter { Name = "show", Value = false }, new NamedParameter { Name = "rychlyTisk", Value = true }, new NamedParameter { Name = "data", Value = new object[] { x } }) as FormSestava;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps a single item into an array for the overload below.
        /// </summary>
        private static FormSestava DejFormSestava(IAXDataDescription data, string nazevSestavy, bool rychlyTisk = false)
        {
            return DejFormSestava(new[] { data }, nazevSestavy, rychlyTisk);
        }

        /// <summary>
        /// The first item's DataType picks the behaviour, and the whole array is sent as "data".
        /// The report name goes in "nazevVychoziSestavy", and "show" is false, so the form is only
        /// built, not displayed. An empty array gives null.
        /// </summary>
        private static FormSestava DejFormSestava(IAXDataDescription[] data, string nazevSestavy, bool rychlyTisk = false)
        {
            if (data.Any())
            {
                var typu = data.First().DataType;
                Session s;
                var adata = data.FirstOrDefault() as AXDataObject;
                if (adata == null)
                    s = new DatovyProstor();
                else
                    s = adata.Session;

                var chovani = DejChovaniDatVAplikaci(typu);
                if (chovani != null)
                {
                    return chovani.DejAkciTiskuDat().SpustAkci(null, new NamedParameter { Name = "show", Value = false }, new NamedParameter { Name = "rychlyTisk", Value = rychlyTisk }, new NamedParameter { Name = "nazevVychoziSestavy", Value = nazevSestavy }, new NamedParameter { Name = "data", Value = data }) as FormSestava;
                }
            }

            return null;
        }

        /// <summary>
        /// Prints the report for one item with the given number of copies. If no report form could
        /// be built, nothing happens.
        /// </summary>
        public static void VytiskniData(IAXDataDescription data, string nazev = null, int pocetkopii = 1)
        {
            var o = DejFormSestava(data, nazev);
            o?.Tisknout(false, pocetkopii);
            return;
        }

        public static void UkazNahledTisku(IAXDataDescription data, string nazev = null)
        {
            var o = DejFormSestava(data, nazev);
            o?.UkazNahled();
            return;
        }

        /// <summary>
        /// The behaviour is chosen from T rather than from the items' own types.
        /// </summary>
        public static void VytiskniData<T>(IAXDataDescription[] data, string nazev = null, int pocetkopii = 1)
        {
            VytiskniData(typeof(T), data, nazev, pocetkopii);
        }

        /// <summary>
        /// Hands the whole array and the copy count to the print action in quick-print mode and
        /// discards its result, so no FormSestava is used here.
        /// </summary>
        public static void VytiskniData(Type typu, IAXDataDescription[] data, string nazev = null, int pocetkopii = 1)
        {
            var chovani = DejChovaniDatVAplikaci(typu);
            chovani?.DejAkciTiskuDat().SpustAkci(null, new NamedParameter { Name = "show", Value = false }, new NamedParameter { Name = "rychlyTisk", Value = true },
                new NamedParameter { Name = "pocetKopii", Value = pocetkopii }, new NamedParameter { Name = "data", Value = data });
        }

        /// <summary>
        /// Each item gets its own report form and is printed once. Items with no behaviour are
        /// skipped.
        /// </summary>
        public static void VytiskniData(params IAXDataDescription[] data)
        {
            foreach (var adat in data)
            {
                var o = DejFormSestava(adat);
                o?.Tisknout(false, 1);
            }
        }

        /// <summary>
        /// All export helpers build the report form through the IAXDataDescription, string overload
        /// and return null when no form could be made.
        /// </summary>
        public static Stream VyexportujDataDoPdf(IAXDataDescription data, string nazevSestavy)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.ExportDoPdf(false);

        }

        public static Stream VyexportujDataDoXls(IAXDataDescription data, string nazevSestavy)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.ExportDoXls(nazevSestavy);
        }

        public static Stream VyexportujDataDoCsv(IAXDataDescription data, string nazevSestavy, string oddelovac)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.ExportDoCsv(nazevSestavy, oddelovac);
        }

        public static AXReport DejReport(IAXDataDescription data, string nazevSestavy)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.Export();
        }

        /// <summary>
        /// With emailBody true, the report is exported with false and the result goes through
        /// DokumentHelper.ToEmailFlowHTML. Otherwise it is exported with true and returned as is.
        /// </summary>
        public static string VyexportujDataDoHtml(IAXDataDescription data, string nazevSestavy, bool emailBody = false)
        {
            var htmlmail = DejFormSestava(data, nazevSestavy)?.ExportDoHtml(!emailBody);
            if (emailBody) return DokumentHelper.ToEmailFlowHTML(htmlmail);
            return htmlmail;
        }

        /// <summary>
        /// Same as the single-item version, but the whole array is passed to the report.
        /// </summary>
        public static string VyexportujDataDoHtml(IAXDataDescription[] data, string nazevSestavy, bool emailBody = false)
        {
            var htmlmail = DejFormSestava(data, nazevSestavy)?.ExportDoHtml(!emailBody);
            if (emailBody) return DokumentHelper.ToEmailFlowHTML(htmlmail);
            return htmlmail;
        }

        public static System.Net.Mail.MailMessage VyexportujDataDoMail(IAXDataDescription data, string from, string to, string subject, string nazevSestavy)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.ExportDoMail(from, to, subject);
        }

        public static string VyexportujDataDoTxt(IAXDataDescription data, string nazevSestavy)
        {
            var formaSestava = DejFormSestava(data, nazevSestavy);
            return formaSestava?.ExportDoTxt();
        }

        #endregion

        /// <summary>
        /// Entries are keyed by the short type Name, so two data types with the same Name in
        /// different namespaces share one entry. Only behaviour classes marked with
        /// AXProxyAttribute are registered, once for each type they list.
        /// </summary>
        public static Dictionary<string, ChovaniDatVAplikaci> TypyChovaniDat
        {
            get
            {
                // The registry is built lazily on first access by scanning loaded
                // ChovaniDatVAplikaci types, under a lock shared with the default registrations.
                lock (_zamekTypyChovaniDat)
                if (_TypyChovaniDat == null)
                {
                    _TypyChovaniDat = new Dictionary<string, ChovaniDatVAplikaci>();
                    foreach (var ctype in Supervisor.GetLoadedTypes(typeof(ChovaniDatVAplikaci)))
                    {
                        var proxy = ctype.GetCustomAttribute<AXProxyAttribute>();
                        if (proxy != null)
                        {
                            foreach (var t in proxy.Types)
                            {
                                // The first registration for a name is kept, except that a
                                // behaviour from a user assembly always overwrites. If two
                                // non-user behaviours list the same type, the order of
                                // GetLoadedTypes decides.
                                if ((!_TypyChovaniDat.ContainsKey(t.Name)) || ctype.Assembly.IsUserAssembly())
                                {
                                    // Types that cannot be instantiated as ChovaniDatVAplikaci
                                    // leave the entry as it was.
                                    if (Activator.CreateInstance(ctype) is ChovaniDatVAplikaci obj)
                                        _TypyChovaniDat[t.Name] = obj;
                                }
                            }

                        }
                    }
                }
                return _TypyChovaniDat;
            }
        }
        private static Dictionary<string, ChovaniDatVAplikaci> _TypyChovaniDat;
        private static readonly object _zamekTypyChovaniDat = new object();

        /// <summary>
        /// Goes through the instance held in Default, so a subclass installed there can override
        /// DejChovaniDatVAplikaciInternal for every static caller. Returns null when Default is not
        /// a ChovaniAplikace.
        /// </summary>
        public static ChovaniDatVAplikaci DejChovaniDatVAplikaci(Type proTypDat)
        {
            var chovani = Chovani;

            return chovani?.DejChovaniDatVAplikaciInternal(proTypDat);
        }

        /// <summary>
        /// Creates a throwaway T only to read its DataType, then returns the registered behaviour
        /// for that type cast to T. The result is null if the registered behaviour is of another
        /// class.
        /// </summary>
        public static T DejChovaniDatVAplikaci<T>() where T : ChovaniDatVAplikaci
        {
            var chovani = Chovani;
            var item = Activator.CreateInstance<T>();
            if (item != null)
            {
                return chovani?.DejChovaniDatVAplikaciInternal(item.DataType) as T;
            }
            return default(T);
        }

        /// <summary>
        /// Unregistered types are given a default behaviour, which is cached so later calls return
        /// the same instance. Doklad and its subtypes get ChovaniDokladu, and all other types get
        /// the base class. A null type returns null, which also makes callers that pass a null type
        /// get null.
        /// </summary>
        public virtual ChovaniDatVAplikaci DejChovaniDatVAplikaciInternal(Type proTypDat)
        {
            if (proTypDat == null) return null;
            ChovaniDatVAplikaci chova;

            // Same lock as the registry getter. Monitor locks are re-entrant, so reading
            // TypyChovaniDat inside it does not block. The check-then-add step is done as one
            // unit, so two threads cannot add the same name twice.
            lock (_zamekTypyChovaniDat)
            {
                if (TypyChovaniDat.TryGetValue(proTypDat.Name, out chova)) return chova;
                if (typeof(Doklad).IsAssignableFrom(proTypDat))
                {
                    chova = new ChovaniDokladu { DataType = proTypDat };
                }
                else
                {
                    chova = new ChovaniDatVAplikaci { DataType = proTypDat };
                }

                TypyChovaniDat.Add(proTypDat.Name, chova);
                return chova;
            }
        }

        /// <summary>
        /// Typed view of the framework's Default behaviour. Setting it replaces the behaviour used
        /// by every static helper in this class.
        /// </summary>
        public static ChovaniAplikace Chovani
        {
            get
            {
                return Default as ChovaniAplikace;
            }
            set
            {
                Default = value;
            }
        }

        /// <summary>
        /// A column uses its member's type, a data provider uses its source type, and a lookup
        /// control uses its lookup class. The first one whose behaviour exists builds the menu.
        /// Otherwise the result is null.
        /// </summary>
        public override AXContextMenuInfo GetContextMenuInfoInternal(IAXInteractive forControl)
        {
            if (forControl is AXColumnBase)
            {
                var sl = (AXColumnBase)forControl;
                if (sl.MemberMetadata != null)
                {
                    var chovani = DejChovaniDatVAplikaci(sl.MemberMetadata.DataType);
                    if (chovani != null)
                    {
                        return chovani.DejKontextoveMenuInfo(forControl);
                    }
                }
            }

            if (forControl is IAXDataProvider)
            {
                var dp = (IAXDataProvider)forControl;
                if (dp.DataSourceMetadata != null)
                {
                    var chovani = DejChovaniDatVAplikaci(dp.DataSourceMetadata.DataType);
                    if (chovani != null)
                    {
                        return chovani.DejKontextoveMenuInfo(forControl);
                    }
                }
            }

            if (forControl is AXLookUpControl)
            {
                var luc = (AXLookUpControl)forControl;
                if (luc.LookupClassinfo != null)
                {
                    var chovani = DejChovaniDatVAplikaci(luc.LookupClassinfo.ClassType);
                    if (chovani != null)
                    {
                        return chovani.DejKontextoveMenuInfo(forControl);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The categorization name is passed through, so one data type can serve several
        /// categorizations.
        /// </summary>
        public override AXCategorizationInfo GetCategorizationInfoInternal(IAXInteractive forControl)
        {
            if (forControl is AXCategorizationControl)
            {
                var catc = (AXCategorizationControl)forControl;
                var chovani = DejChovaniDatVAplikaci(catc.DataType);
                if (chovani != null)
                {
                    return chovani.DejKategorizaci(forControl, catc.CategorizationName);
                }
            }

            return null;
        }

        /// <summary>
        /// A lookup column asks the behaviour of its view's type first and falls back to its lookup
        /// class. Both pass the view's focused object. A lookup control takes its DataType from the
        /// provider, unless its source is a focused-data provider with metadata. In that case the
        /// source type and its focused object are used. The fast flag is forwarded only for
        /// columns.
        /// </summary>
        public override AXLookupInfoBase GetLookupInfoInternal(IAXInteractive forControl, bool fast = false)
        {
            if (forControl is IAXLookupInfoProvider)
            {
                var mk = (IAXLookupInfoProvider)forControl;
                if (forControl is AXLookupColumn)
                {
                    var c = (AXLookupColumn)forControl;
                    if (c.View.DataType != null)
                    {
                        var chovani = DejChovaniDatVAplikaci(c.View.DataType);
                        if (chovani != null)
                        {
                            return chovani.DejHledacekInfo(forControl, c.View.FocusedDataObject, fast);
                        }
                    }
                    if (c.LookupClassinfo != null)
                    {
                        var chovani = DejChovaniDatVAplikaci(c.LookupClassinfo.ClassType);
                        if (chovani != null)
                        {
                            return chovani.DejHledacekInfo(forControl, c.View.FocusedDataObject, fast);
                        }
                    }
                }
                // An AXLookupColumn that found no behaviour above still reaches this check.
                if (forControl is AXLookUpControl)
                {
                    AXLookUpControl lup = (AXLookUpControl)forControl;
                    Type typDat = mk.DataType;
                    IAXDataDescription description = null;
                    if (lup.DataSource is IAXFocusedDataProvider)
                    {
                        var focusedDataProvider = (IAXFocusedDataProvider)lup.DataSource;
                        if (lup.DataSourceMetadata != null)
                        {
                            typDat = lup.DataSourceMetadata.DataType;
                            description = focusedDataProvider.FocusedDataObject;
                        }
                    }
                    if (typDat != null)
                    {
                        var chovani = DejChovaniDatVAplikaci(typDat);
                        if (chovani != null)
                        {
                            return chovani.DejHledacekInfo(forControl, description, false);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The column's source type is preferred over the view's. If both are missing, the lookup
        /// gets a null type and the result is null.
        /// </summary>
        public override IList GetComboItemsInternal(AXComboColumn forColumn)
        {
            var typ = forColumn.DataSourceMetadata?.DataType ?? forColumn.View?.DataType;
            var chovani = DejChovaniDatVAplikaci(typ);
            return chovani?.DejPolozkyCombo(forColumn);
        }

        #region "Metody řídící logiku aplikace"
        /// <summary>
        /// True when any stored file version, with a local upload path set, is still marked as
        /// being uploaded by the value in Supervisor.UserMacAdress. The session is opened and
        /// disposed for each read.
        /// </summary>
        public static bool ExistujiNeodeslaneDokumenty
        {
            get
            {
                using (var session = Supervisor.GetSession())
                {
                    return session.Query<VerzeSouboru>().Any(x => ((x.MacUzivateleNahravani != null)
                                                        && (x.MacUzivateleNahravani == Supervisor.UserMacAdress)
                                                        && (x.LokalniNahravanySoubor != null)));
                }
            }
        }

        /// <summary>
        /// True when any TrzbaEET record is in a state other than Odeslano.
        /// </summary>
        public static bool ExistujiNeodeslaneEET
        {
            get
            {
                using (var session = Supervisor.GetSession())
                {
                    return session.Query<TrzbaEET>().Any(x => ((x.Stav != StavTrzbyEET.Odeslano)));
                }
            }
        }

        /// <summary>
        /// Collects this machine's pending file versions, skips GUIDs already listed in
        /// DokumentyProvider.NahravaneSoubory, and uploads the rest one at a time. When nothing is
        /// left, including when every pending one is already uploading,
        /// SupervisorKlasikCore.NahravatSoubory is switched off. Failures are only logged.
        /// </summary>
        public static async Task OdesliNeodeslaneDokumenty()
        {
            try
            {
                using (var session = Supervisor.GetSession())
                {
                    var jizNahravane = DokumentyProvider.NahravaneSoubory.Select(x => x.Key).ToList();
                    var nenahraneDokumenty = session.Query<VerzeSouboru>()
                        .Where(
                            x =>
                                ((x.MacUzivateleNahravani != null)
                                 && (x.MacUzivateleNahravani == Supervisor.UserMacAdress)
                                 && (x.LokalniNahravanySoubor != null)));
                    if (jizNahravane.Any())
                    {
                        nenahraneDokumenty = nenahraneDokumenty.Where(x => !jizNahravane.Contains(x.GUID.GUID));
                    }
                    // ToList runs the query while the session is still open. Only the GUID and the
                    // path are kept for the uploads.
                    var jeCoDoDoposlani = nenahraneDokumenty.Select(x => new { guid = x.GUID.GUID, cesta = x.LokalniNahravanySoubor }).ToList();
                    if (jeCoDoDoposlani.Any())
                    {
                        foreach (var item in jeCoDoDoposlani)
                        {
                            // Awaited in turn, so uploads never overlap, and the session stays
                            // open until the last one ends.
                            await DokumentyHelper.Provider.NahrejSouborAsync(item.guid, item.cesta);
                        }
                    }
                    else
                        SupervisorKlasikCore.NahravatSoubory = false;
                }
            }
            catch (Exception exc)
            {
                //nedělej hlouposti kvůli nerelevantní chybě.
                Supervisor.LogException(exc);
            }
        }
        #endregion

        /// <summary>
        /// Every control is reported as enabled, whatever its data.
        /// </summary>
        public override ReachabilityStruct GetControlReachabilityInternal(IAXInteractive ofControl)
        {
            return new ReachabilityStruct { Enabled = true };
        }

        /// <summary>
        /// The behaviour lookup here is not null-checked, unlike most hooks above.
        /// </summary>
        public override List<string> GetHiddenMembersInternal(Type dataType)
        {
            return DejChovaniDatVAplikaci(dataType).DejSkryteCleny();
        }

        /// <summary>
        /// The behaviour is picked by the class type of the view's objects.
        /// </summary>
        protected override Func<Dictionary<int, object>, Task> GetSemaphoreDataInternal(IAXInteractive forControl, AXView view)
        {
            return
                DejChovaniDatVAplikaci(view.ObjectClassInfo.ClassType).DejSemaforData(forControl, view);
        }

        #region logy
        /// <summary>
        /// Always deletes files in the common "Logy" folder last written before midnight of today
        /// minus kolitmazat days. A file written six days ago stays, and one written eight days ago
        /// goes. Errors for single files or the whole folder are ignored. With value true, it also
        /// purges the log database in one transaction.
        /// </summary>
        private static void PromazLogy(bool value)
        {
            var logsfolder = Supervisor.PlatformSuperVisor.GetCommonDataFolder("Logy");
            if ((logsfolder != null))
            {
                try
                {
                    //Smazat logfiles starší než týden.
                    foreach (var info in logsfolder.EnumerateFiles().Where(x => x.LastWriteTime < DateTime.Today.AddDays(-kolitmazat)))
                    {
                        try
                        {
                            info.Delete();
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            if (value)
            {
                try
                {
                    using (var s = Supervisor.GetSession("logy"))
                    {
                        s.BeginTransaction();
                        var x = DateTime.Today.AddDays(-1);
                        // Running-task rows are cut at yesterday, a shorter limit than the other
                        // tables.
                        s.ExecuteNonQuery($"delete from beziciuloha where exists(select logudalosti.Oid from logudalosti, identita where logudalosti.identita = identita.oid and logudalosti.oid = beziciuloha.log and identita.datum < '{x.Year:D4}-{x.Month:D2}-{x.Day:D2}')");
                        // Rows are deleted child first. Both earlier statements find their rows
                        // through joins to identita, so deleting identita first would leave them
                        // nothing to match.
                        x = DateTime.Today.AddDays(-kolitmazat);
                        s.ExecuteNonQuery($"delete from logudalosti where exists(select oid from identita where logudalosti.identita = identita.oid and identita.datum < '{x.Year:D4}-{x.Month:D2}-{x.Day:D2}') or identita is null");
                        // Dates are written as year-month-day with zero padding and compared as
                        // text by the database.
                        s.ExecuteNonQuery($"delete from identita where datum < '{x.Year:D4}-{x.Month:D2}-{x.Day:D2}'");
                        s.CommitTransaction();
                        s.Connection.Dispose();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Full cleanup: both the log files and the log database rows.
        /// </summary>
        [GodFunction]
        public static void PromazLogy()
        {
            PromazLogy(true);
        }


        /// <summary>
        /// Cleans only the local log files and leaves the database untouched.
        /// </summary>
        public static void PromazLogyLokalni()
        {
            PromazLogy(false);
        }



        #endregion

        /// <summary>
        /// Only reloads on a FormKniha are forwarded, to the behaviour of that form's DataType.
        /// </summary>
        public override void OnDataReloadingInternal(IAXInteractive fromControl)
        {
            if (fromControl.Form is FormKniha)
            {
                var chovani = DejChovaniDatVAplikaci(((FormKniha)fromControl.Form).DataType);
                chovani?.OnDataReloading(fromControl);
            }
        }
    }
}
