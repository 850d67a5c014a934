/*
 * Opens a document detail form to create, edit or view a document, and returns that form.
 * SpuseniAkce drives the sequence. It reads keys, series and number from the parameters and picks
 * a template serialization to run the form with. It copies parameters from an optional "inform"
 * form. It then either creates a document, optionally copying the selected one, or sets the
 * requested focus. Before loading, it reuses an already open form that shows the same record, and
 * finally calls PoNacteniDat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AkceDokladu : AkceSPojmenovanymiDaty
    {
        /// <summary>
        /// When creating, copies the document behind the first key into the new document, and takes
        /// that document's series if the parameters gave none.
        /// </summary>
        public bool ZkopirujVybranyObjekt { get; set; }

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            SupervisorCore.StartTime();

            var klice = DejUrceniOteviranychDat(sParametry);

            // Editing or viewing needs at least one non-null key; without one, no form is opened.
            if ((VeStavu == TypPraceSDatyEnum.Oprava || VeStavu == TypPraceSDatyEnum.Zobrazeni) && !klice.Any(x => x != null))
                return null;

            // Only FormDoklad detail forms are handled below; any other form goes through the base
            // implementation.
            if (!(DejFormDetailu(zPrvku) is FormDoklad formDoklad))
                return base.SpuseniAkce(zPrvku, sParametry);

            DejRaduACislo(formDoklad, sParametry, out var rada, out var cislo);

            var serializaceSablony = DejSerializaciSablony(formDoklad, klice, rada);

            // The chosen template serialization, which may be null, is passed to the form as the
            // named parameter "serializacesablony".
            formDoklad.Run(sParametry.Union(new object[] { new NamedParameter { Name = "serializacesablony", Value = serializaceSablony } }));

            if (!SupervisorCore.IsRunByProgrammer && formDoklad.Serialization == null)
                return null;

            formDoklad.LoadIfNeeded();

            PrenesParametryInformFormu(formDoklad, sParametry);

            if (VeStavu == TypPraceSDatyEnum.Zalozeni)
            {
                if (!PoridDoklad(formDoklad, zPrvku, klice, ref rada, cislo))
                    return null;
            }
            else
            {
                NastavPozadovaneZamereni(formDoklad, zPrvku, sParametry);
            }

            // This returns whatever was found, which is null when the data is open but no matching
            // form exists.
            if (ZkusPouzitOtevrenyDoklad(klice, rada, cislo, out var otevrenyDoklad))
                return otevrenyDoklad;

            NactiDokladVeStavu(formDoklad, klice, rada, cislo);

            ZavolejPoNacteniDat(formDoklad, zPrvku);

            return formDoklad;
        }

        /// <summary>
        /// Later parameters override earlier ones, and a number of 0 means none was given. For
        /// example, {NamedParameter "rada" = 5, 42L} loads series 5 by key and sets the number to
        /// 42.
        /// </summary>
        private static void DejRaduACislo(FormDoklad formDoklad, object[] parametry, out RadaDokladu rada, out long cislo)
        {
            rada = null;
            cislo = 0;

            foreach (var param in parametry)
            {
                if (param is NamedParameter np && np.Name == "rada")
                {
                    if (np.Value is RadaDokladu r) rada = r;
                    else if (np.Value is int oid) rada = formDoklad.DataSpace.Session.GetObjectByKey<RadaDokladu>(oid);
                    continue;
                }
                if (param is long l) cislo = l;
                if (param is RadaDokladu rd) rada = rd;
            }
        }

        /// <summary>
        /// Fallbacks in order: the first key's "Rada.SablonaDefault.Serializace" when the creating
        /// form's data type implements IBlokovaneCislo; then the series' default template; then,
        /// for such a creator with a positive int key, the template of the document with that Oid.
        /// The result may be null.
        /// </summary>
        private string DejSerializaciSablony(FormDoklad formDoklad, ICollection<IAXDataDescription> klice, RadaDokladu rada)
        {
            var jeBlokovaneCislo = Creator?.Form is FormData creatorForm && creatorForm.DataType != null && typeof(IBlokovaneCislo).IsAssignableFrom(creatorForm.DataType);

            var popisKlice = klice.FirstOrDefault();

            var serializaceSablony = jeBlokovaneCislo ? popisKlice?.GetValue<string>("Rada.SablonaDefault.Serializace") : null;

            if (serializaceSablony == null)
                serializaceSablony = rada?.SablonaDefault?.Serializace;

            if (serializaceSablony == null && jeBlokovaneCislo && popisKlice?.Key is int oid && oid > 0)
                serializaceSablony = formDoklad.DataSpace.Query<Doklad>().Where(x => x.Oid == oid).Select(x => x.Sablona.Serializace).FirstOrDefault();

            return serializaceSablony;
        }

        /// <summary>
        /// Only parameters named "inform" whose value is an AXForm are used.
        /// </summary>
        private static void PrenesParametryInformFormu(FormDoklad cilovyForm, object[] parametry)
        {
            var informData = parametry.FirstOrDefault(x => x is NamedParameter { Name: "inform" });

            if (informData is not NamedParameter { Value: AXForm cilovyInformForm })
                return;

            foreach (var property in cilovyForm.GetType().GetProperties())
            {
                // Only readable, writable properties marked with ParameterAttribute are copied.
                if (!property.CanRead || !property.CanWrite || AXExtensionsCore.GetCustomAttribute<Torravio.Framework.Application.ParameterAttribute>(property) == null)
                    continue;

                try
                {
                    // An exception on one property is swallowed, so the remaining properties are
                    // still copied.
                    property.SetValue(cilovyForm, property.GetValue(cilovyInformForm));
                }
                catch { }
            }

            // Parameters the target form already has keep their values.
            foreach (var np in cilovyInformForm.Parameters.ToArray())
                cilovyForm.Parameters.SetParameterIfNotExists(np.Name, np.Value);
        }

        /// <summary>
        /// Returns false only when copying a document for which no series could be found; the user
        /// is shown a message first.
        /// </summary>
        private bool PoridDoklad(FormDoklad formDoklad, IAXInteractive zPrvku, ICollection<IAXDataDescription> klice, ref RadaDokladu rada, long cislo)
        {
            Doklad dokladKeKopirovani = null;

            if (ZkopirujVybranyObjekt)
            {
                dokladKeKopirovani = klice.FirstOrDefault()?.GetDataObject(zPrvku.Form.DataSpace) as Doklad;

                if (rada == null)
                    rada = DejRaduProKopii(formDoklad, dokladKeKopirovani);
            }

            object novyDoklad;

            // Without a series, Poridit(null) yields no object, so nothing is copied.
            if (rada != null)
            {
                novyDoklad = formDoklad.Poridit(rada, cislo);
            }
            else
            {
                if (dokladKeKopirovani != null)
                {
                    SupervisorCore.ShowDialogMessage($"Nenalezena řada {dokladKeKopirovani.Rada?.Rada} v roce {UcetniRok.AktualniRok?.Rok}.", "", SupervisorCore.AXDialogButtons.OK);
                    return false;
                }

                formDoklad.Poridit(null);
                novyDoklad = null;
            }

            // Copying happens only when Poridit returned a DatovyObjekt.
            if (ZkopirujVybranyObjekt && dokladKeKopirovani != null && novyDoklad is DatovyObjekt novyObjekt)
                dokladKeKopirovani.ZkopirujSe(novyObjekt);

            return true;
        }

        /// <summary>
        /// Reuses the original series when it is in the current accounting year, or when either
        /// year is unknown. Otherwise it looks up the series with the same Rada code and document
        /// type in the current year, which may be null.
        /// </summary>
        private static RadaDokladu DejRaduProKopii(FormDoklad formDoklad, Doklad dokladKeKopirovani)
        {
            var puvodniRada = dokladKeKopirovani?.Rada;

            if (puvodniRada?.UcetniRok == null || UcetniRok.AktualniRok == null || puvodniRada.UcetniRok.Oid == UcetniRok.AktualniRok.Oid)
                return puvodniRada;

            return formDoklad.DataSpace.Session.Query<RadaDokladu>().FirstOrDefault(x =>
                x.Rada == puvodniRada.Rada &&
                x.UcetniRok.Oid == UcetniRok.AktualniRok.Oid &&
                x.TypDokladu.Oid == puvodniRada.TypDokladu.Oid);
        }

        private static void NastavPozadovaneZamereni(FormDoklad formDoklad, IAXInteractive zPrvku, object[] parametry)
        {
            if (parametry.OfType<NamedParameter>().FirstOrDefault(x => x.Name == "ObjectMemberToBeFocused").Value is string objectPath)
                formDoklad.ObjectMemberToBeFocused = objectPath;

            if (parametry.OfType<NamedParameter>().FirstOrDefault(x => x.Name == "ObjectToBeFocused").Value is IAXDataDescription objectToBeFocused)
                formDoklad.ObjectToBeFocused = objectToBeFocused;

            IAXDataDescription focusedDataObject = null;

            if (zPrvku is AXColumnBase columnBase)
                focusedDataObject = columnBase.View.FocusedDataObject;

            if (zPrvku is AXColumnsView columnsView)
                focusedDataObject = columnsView.FocusedDataObject;

            // When the source is neither a column nor a columns view, focusedDataObject is null.
            // Unless the form's DataType is also null, ObjectToBeFocused then becomes null,
            // replacing any value set from the parameters above.
            if (focusedDataObject?.DataType != formDoklad.DataType)
                formDoklad.ObjectToBeFocused = focusedDataObject;
        }

        /// <summary>
        /// Returns true whenever the keys are already open, even if no form showing them is found;
        /// SpuseniAkce then returns that result instead of loading.
        /// </summary>
        private bool ZkusPouzitOtevrenyDoklad(ICollection<IAXDataDescription> klice, RadaDokladu rada, long cislo, out FormDoklad otevrenyDoklad)
        {
            otevrenyDoklad = null;

            if (VeStavu != TypPraceSDatyEnum.Oprava && VeStavu != TypPraceSDatyEnum.Zobrazeni)
                return false;

            if (!SupervisorCore.IsDataOpen(klice))
                return false;

            otevrenyDoklad = NajdiOtevrenyDoklad(klice);

            if (otevrenyDoklad != null)
                NactiDokladVeStavu(otevrenyDoklad, klice, rada, cislo);

            return true;
        }

        /// <summary>
        /// A series with a nonzero number takes precedence over keys, and only the first key is
        /// used. Editing loads synchronously, while viewing uses ZobrazitAsync. In the creation
        /// state, nothing is loaded.
        /// </summary>
        private void NactiDokladVeStavu(FormDoklad formDoklad, ICollection<IAXDataDescription> klice, RadaDokladu rada, long cislo)
        {
            if (VeStavu == TypPraceSDatyEnum.Oprava)
            {
                if (rada != null && cislo != 0)
                    formDoklad.Opravit(cislo, rada);
                else if (klice.Count > 0)
                    formDoklad.Opravit(klice.Select(x => DejKlicObjektu(x)).First());
            }
            else if (VeStavu == TypPraceSDatyEnum.Zobrazeni)
            {
                if (rada != null && cislo != 0)
                    formDoklad.Zobrazit(cislo, rada);
                else if (klice.Count > 0)
                    formDoklad.ZobrazitAsync(klice.Select(x => DejKlicObjektu(x)).First());
            }
        }

        private void ZavolejPoNacteniDat(FormDoklad formDoklad, IAXInteractive zPrvku)
        {
            // Skips the callback when the form did not end up in the state this action asked for.
            if (formDoklad.StavEditace != VeStavu)
                return;

            object dataProvider = null;

            // The source form is passed as the provider only if it implements IAXDataProvider, and
            // the element's own Data only if the element does.
            if (zPrvku?.Form is IAXDataProvider dataFormProvider1)
                dataProvider = dataFormProvider1;

            object data = null;

            if (zPrvku is IAXDataProvider dataProvider2)
                data = dataProvider2.Data;

            PoNacteniDat(formDoklad.FocusedDataObject, dataProvider, data);
        }

        /// <summary>
        /// Searches each open window's "Forms" property, read by reflection, for a FormDoklad whose
        /// focused object has the same DataType and an equal Key as any of the keys. The first
        /// match is brought to the front and activated.
        /// </summary>
        private FormDoklad NajdiOtevrenyDoklad(ICollection<IAXDataDescription> klice)
        {
            foreach (Form openForm in Application.OpenForms)
            {
                var formsProperty = openForm.GetType().GetProperty("Forms");

                if (!(formsProperty?.GetValue(openForm) is IEnumerable forms))
                    continue;

                foreach (var form in forms)
                {
                    if (!(form is FormDoklad formDoklad))
                        continue;

                    var focusedDataObject = formDoklad.FocusedDataObject;

                    if (focusedDataObject?.Key == null)
                        continue;

                    bool pasujeNaKlic = klice.Any(k =>
                        k != null &&
                        focusedDataObject.DataType == k.DataType &&
                        focusedDataObject.Key.Equals(k.Key));

                    if (!pasujeNaKlic)
                        continue;

                    openForm.BringToFront();
                    openForm.Activate();
                    return formDoklad;
                }
            }

            return null;
        }

        protected override bool MamZobrazitFormPoSpusteni => true;

        /// <summary>
        /// A ChovaniDatVAplikaci behavior decides the key first. Without one, AXGUID data uses
        /// GlobalKey, and any other data uses Key.
        /// </summary>
        public virtual object DejKlicObjektu(IAXDataDescription data)
        {
            if(ChovaniDatVAplikaci != null)
                return ChovaniDatVAplikaci.DejKlicObjektu(data);

            if(TypDat == typeof(AXGUID))
                return data.GlobalKey;

            return data.Key;
        }
    }
}
