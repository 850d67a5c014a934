/*
 * Opens a data record's card, document or list form for display, editing or creation, and returns
 * the form it opened. PredSpustenimAkce can first make the user save an unsaved new parent record.
 * SpuseniAkce then picks the target form, reads the record series, number, nesting and dialog
 * options from the parameters, and runs the form. Depending on VeStavu, it then creates a new
 * record, or opens the given keys for editing or display. For editing and display outside nesting,
 * a card already open for the same data is brought to the front instead. AkceKartyPripominky adds
 * a refresh of the reminder button on the calling card when the opened card closes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AkceKarty : AkceSPojmenovanymiDaty
    {
        /// <summary>
        /// True only when the interacting object is a card, document or report form.
        /// </summary>
        public override bool VolanyJeHlavni => InteractingObject is FormKarta || InteractingObject is FormDoklad || InteractingObject is FormSestava;
        public override Akce.DokovaniEnum Dokovani => Akce.DokovaniEnum.Okno;

        protected override bool MamZobrazitFormPoSpusteni => true;

        /// <summary>
        /// When true and a new record is being created, the first selected object is passed to
        /// Poridit as its source. Its series can also supply the record series.
        /// </summary>
        internal bool ZkopirujVybranyObjekt = false;

        /// <summary>
        /// Thread-static and shared by every instance on the thread. It is set only while Opravit
        /// or Zobrazit runs on an already open card, so the open-card branches are not entered
        /// again during that call.
        /// </summary>
        [ThreadStatic]
        private static bool _otevirameOtevrenou = false;

        /// <summary>
        /// Null means IsNested is worked out from Creator. A value set from the "isNested"
        /// parameter overrides that.
        /// </summary>
        private bool? _IsNested = null;

        /// <summary>
        /// Runs only for non-nested use. If the calling form is still in Zalozeni and the data
        /// behaviour defines a binding for this action, the unsaved record must be stored first.
        /// Answering No, or a failed Ulozit, returns false and cancels the action. Otherwise the
        /// base check decides.
        /// </summary>
        protected override bool PredSpustenimAkce(IAXInteractive zPrvku, object[] sParametry)
        {
            if (!this.IsNested)
            {
                FormEditovatelneData form = this.ChovaniDatVAplikaci.DejUrcujiciFormPrvku(zPrvku) as FormEditovatelneData;
                if ((form != null) && (form.StavEditace == TypPraceSDatyEnum.Zalozeni) && (this.ChovaniDatVAplikaci != null) && this.ChovaniDatVAplikaci.DefinujeVazbu(this))
                {
                    if (SupervisorCore.ShowDialogMessage("Aby bylo možné vytvářet vazby musí se uložit rozpracované data.\r\nPřejete si data uložit?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo, null) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        if (!form.Ulozit())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return base.PredSpustenimAkce(zPrvku, sParametry);
        }

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            var objectKeys = DejUrceniOteviranychDat(sParametry);
            // Display and edit need at least one non-null key; without one nothing is opened and
            // null is returned.
            if (((this.VeStavu == TypPraceSDatyEnum.Zobrazeni) || (this.VeStavu == TypPraceSDatyEnum.Oprava)) && (!objectKeys.Any(x => x != null)))
            {
                return null;
            }
            string? serializace = null;
            // Only for IBlokovaneCislo data types, the template serialization is read from the
            // first key's series. The path depends on that key's type: RadekZapujcky goes through
            // Zapujcka.Rada, other types that are not Zakazka go through Zakazka.Rada, and Zakazka
            // goes through its own Rada.
            if (typeof(IBlokovaneCislo).IsAssignableFrom(this.TypDat))
            {
                if (typeof(RadekZapujcky).IsAssignableFrom(objectKeys.FirstOrDefault()?.DataType))
                {
                    serializace = objectKeys.FirstOrDefault()?.GetValue<string>("Zapujcka.Rada.Serializace");
                }
                else if (!typeof(Zakazka).IsAssignableFrom(objectKeys.FirstOrDefault()?.DataType))
                {
                    serializace = objectKeys.FirstOrDefault()?.GetValue<string>("Zakazka.Rada.Serializace");
                }
                else
                {
                    serializace = objectKeys.FirstOrDefault()?.GetValue<string>("Rada.Serializace");
                }
            }
            AXForm form = null;
            // The first AXForm found among the parameters becomes the target form; later ones are
            // ignored.
            foreach (var parametr in sParametry)
            {
                if (parametr is AXForm)
                {
                    form = (AXForm)parametr;
                    break;
                }

            }
            if ((form == null) && (form is FormData))
            {
                if ((VeStavu == TypPraceSDatyEnum.Oprava) || (VeStavu == TypPraceSDatyEnum.Zalozeni) || (VeStavu == TypPraceSDatyEnum.Zobrazeni))
                {
                    var smFce = this.DejFormDetailu(zPrvku);
                    if (smFce is FormEditovatelneData)
                    {
                        form = smFce;
                    }
                }

            }
            // With no form passed in, the detail form is used. For display only, the list form is
            // used when there is no detail form.
            if (form == null)
            {
                form = this.DejFormDetailu(zPrvku);
            }

            if (form == null && this.VeStavu == TypPraceSDatyEnum.Zobrazeni)
            {
                form = this.DejFormSeznamu(zPrvku);
            }

            if (form is FormEditovatelneData)
            {
                RadaDokladu rada = null;
                long cislo = 0;
                // Reads options from the parameters in the order they arrive. A string "rada"
                // picks a series by its code. With cislo still 0 it takes the series of the
                // current accounting year; otherwise it takes the series whose CisloOd..CisloDo
                // range contains cislo. For example, cislo 150 matches a series with range
                // 100–199. Because cislo is read in the same loop, it must come before "rada" to
                // affect that lookup. An int "rada" is treated as the series Oid.
                foreach (object parametr in sParametry)
                {
                    if (parametr is NamedParameter)
                    {
                        NamedParameter namedParametr = (NamedParameter)parametr;
                        if (namedParametr.Name == "isNested")
                        {
                            this.IsNested = Convert.ToBoolean(namedParametr.Value);
                        }

                        if (namedParametr.Name == "asDialog")
                        {
                            this.ZobrazitJakoDialog = Convert.ToBoolean(namedParametr.Value);
                        }
                        if ((namedParametr.Name == "cislo") && namedParametr.Value is long)
                        {
                            cislo = (long)namedParametr.Value;
                        }
                        if (namedParametr.Name == "rada")
                        {
                            if (namedParametr.Value is RadaDokladu)
                            {
                                rada = (RadaDokladu)namedParametr.Value;
                            }
                            if (namedParametr.Value is int)
                            {
                                int oidcko = (int)namedParametr.Value;
                                rada = form?.DataSpace.Session.GetObjectByKey<RadaDokladu>(oidcko);
                            }
                            if (namedParametr.Value is string kod)
                            {
                                if (cislo == 0)
                                {
                                    rada = form.DataSpace.Session.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.Oid == UcetniRok.AktualniRok.Oid && x.Rada == kod);
                                }
                                else
                                {
                                    rada = form.DataSpace.Session.Query<RadaDokladu>().FirstOrDefault(x => x.CisloOd <= cislo && cislo <= x.CisloDo && x.Rada == kod);
                                }
                            }
                        }
                    }
                    if (parametr is RadaDokladu)
                    {
                        rada = (RadaDokladu)parametr;
                    }
                    if (parametr is long)
                    {
                        cislo = (long)parametr;
                    }
                }
                // A serialization found from the first key takes precedence over the one from the
                // parsed series.
                if (serializace == null)
                {
                    serializace = rada?.Serializace;
                }

                if (serializace != null)
                {
                    // The chosen serialization is passed to the form as the named parameter
                    // "serializacesablony".
                    sParametry = sParametry.Union(new object[] { new NamedParameter() { Name = "serializacesablony", Value = serializace } }).ToArray();
                }

                // A nested form works in the caller's DataSpace, so its changes stay in the
                // caller's session instead of a separate one.
                if (this.IsNested)
                {
                    form.IsNested = true;
                    form.DataSpace = zPrvku.Form.DataSpace;
                }

                // --- Předání parametrů ---
                form.Run(sParametry);

                // After Run, an AXForm passed as "inform" supplies values to the new form.
                // Readable and writable properties marked with ParameterAttribute are copied, and
                // any property that throws is skipped. Its named parameters are then added only
                // where the new form does not already have them.
                var informParam = sParametry.FirstOrDefault(x => x is NamedParameter np && np.Name == "inform");

                if (informParam is NamedParameter informNamedParam)
                {
                    var informForm = informNamedParam.Value as AXForm;
                    if (informForm != null)
                    {
                        foreach (var property in form.GetType().GetProperties())
                        {
                            if (property.CanRead && property.CanWrite && property.GetCustomAttribute<Torravio.Framework.Application.ParameterAttribute>() != null)
                            {
                                try
                                {
                                    property.SetValue(form, property.GetValue(informForm));
                                }
                                catch
                                {

                                }
                            }
                        }
                        foreach (NamedParameter param in informForm.Parameters.ToArray())
                        {
                            form.Parameters.SetParameterIfNotExists(param.Name, param.Value);
                        }
                    }
                }

                // Outside programmer runs, a form left with no Serialization after Run ends the
                // action with null.
                if (!(SupervisorCore.IsRunByProgrammer) && (form.Serialization == null)) return null;
                if ((form is FormKarta) || (form is FormDoklad))
                {
                    var fdata = (FormEditovatelneData)form;
                    if (VeStavu == TypPraceSDatyEnum.Zalozeni)
                    {
                        DatovyObjekt vybrane = null;
                        if (this.ZkopirujVybranyObjekt)
                        {
                            vybrane = objectKeys.FirstOrDefault()?.GetDataObject(zPrvku.Form.DataSpace) as DatovyObjekt;
                            // If the source object's series belongs to another accounting year,
                            // the series with the same code and document type in the current year
                            // is used instead.
                            if (rada == null)
                            {
                                if (vybrane is BlokovaneCisloDokladuBase)
                                {
                                    rada = (vybrane as BlokovaneCisloDokladuBase)?.Rada;
                                    if (rada?.UcetniRok != null && UcetniRok.AktualniRok != null && rada.UcetniRok.Oid != UcetniRok.AktualniRok.Oid)
                                    {
                                        rada = fdata.DataSpace.Session.Query<RadaDokladu>().FirstOrDefault(x => x.Rada == rada.Rada && x.UcetniRok.Oid == UcetniRok.AktualniRok.Oid && x.TypDokladu.Oid == rada.TypDokladu.Oid);
                                    }
                                }
                            }
                        }
                        // A null result ends the action, except for IBlokovaneCislo data types,
                        // which go on to return the form.
                        var vlozena = fdata.Poridit(rada, cislo, vybrane);
                        if (!(typeof(IBlokovaneCislo).IsAssignableFrom(this.TypDat)) && vlozena == null)
                        {
                            return null;
                        }
                        // Only document forms call ZkopirujSe on the selected source object,
                        // passing the newly created object.
                        if (form is FormDoklad && ZkopirujVybranyObjekt && vybrane != null && vlozena != null && vlozena is DatovyObjekt)
                        {
                            vybrane.ZkopirujSe((DatovyObjekt)vlozena);
                        }

                        if (vlozena != null)
                        {
                            var columnsView = zPrvku as AXColumnsView;
                            if (columnsView != null)
                            {
                                // A calling column view is told about the new record so it can
                                // react to it.
                                columnsView.OnAfterNewDataCreated(fdata, new FocusedObjectChangedEventArgs(fdata.FocusedDataObject));
                            }
                        }
                    }
                    if (VeStavu == TypPraceSDatyEnum.Oprava)
                    {
                        // If the data is already open outside nesting, the matching card is
                        // switched to editing and returned. If no matching card can be found, null
                        // is returned and no second form is opened.
                        if (!_otevirameOtevrenou && !IsNested && SupervisorCore.IsDataOpen(objectKeys))
                        {
                            var otevrena = NajdiOtevrenouKartu(objectKeys);
                            if (otevrena != null)
                            {
                                _otevirameOtevrenou = true;
                                try { otevrena.Opravit(); } finally { _otevirameOtevrenou = false; }
                                return otevrena;
                            }
                            return null;
                        }
                        // Nested forms receive data objects, or their GUIDs via DejObjektObjektu.
                        // Other forms receive keys from DejKlicObjektu.
                        if (IsNested)
                        {
                            fdata.OpravitNested(objectKeys.Select(x => DejObjektObjektu(x.GetDataObject(zPrvku.Form.DataSpace))).ToArray());
                        }
                        else
                        {
                            fdata.Opravit(objectKeys.Select(x => DejKlicObjektu(x)).ToList(), true);
                        }
                    }
                    if (this.VeStavu == TypPraceSDatyEnum.Zobrazeni)
                    {
                        if (!_otevirameOtevrenou && !IsNested && SupervisorCore.IsDataOpen(objectKeys))
                        {
                            var otevrena = NajdiOtevrenouKartu(objectKeys);
                            if (otevrena != null)
                            {
                                _otevirameOtevrenou = true;
                                try { otevrena.Zobrazit(); } finally { _otevirameOtevrenou = false; }
                                return otevrena;
                            }
                            return null;
                        }
                        if (IsNested)
                        {
                            fdata.ZobrazitNested(objectKeys.Select(x => DejObjektObjektu(x.GetDataObject(zPrvku.Form.DataSpace))).ToArray());
                        }
                        else
                        {
                            fdata.Zobrazit(objectKeys.Select(x => DejKlicObjektu(x)).ToList(), true);
                        }
                    }
                }
                else if (form is FormData)
                {
                    var t = objectKeys.Select(x => DejKlicObjektu(x)).FirstOrDefault();
                    if (t != null)
                    {
                        ((FormData)form).Vyhledej(t);
                    }
                }

                return form;
            }
            // Targets that are not editable data forms are handled by the base action.
            return base.SpuseniAkce(zPrvku, sParametry);
        }

        /// <summary>
        /// Looks through every open top-level window that exposes a "Forms" collection for a card
        /// or document form. It matches when the form's focused object has the same DataType and an
        /// equal Key as any given key. The first match is brought to the front and activated. Null
        /// means no match was found.
        /// </summary>
        private FormEditovatelneData? NajdiOtevrenouKartu(ICollection<IAXDataDescription> klice)
        {
            foreach (System.Windows.Forms.Form launcher in System.Windows.Forms.Application.OpenForms)
            {
                var prop = launcher.GetType().GetProperty("Forms");
                if (!(prop?.GetValue(launcher) is IEnumerable forms)) continue;

                foreach (object o in forms)
                {
                    if (!(o is FormEditovatelneData otevrena)) continue;
                    if (!(otevrena is FormKarta || otevrena is FormDoklad)) continue;
                    if (otevrena.FocusedDataObject?.Key == null) continue;

                    bool je = klice.Any(k => k != null
                        && otevrena.FocusedDataObject.DataType == k.DataType
                        && otevrena.FocusedDataObject.Key.Equals(k.Key));
                    if (je)
                    {
                        launcher.BringToFront();
                        launcher.Activate();
                        return otevrena;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The data behaviour, when present, decides the key. Otherwise GUID-typed data uses
        /// GlobalKey and other data uses Key.
        /// </summary>
        public virtual object DejKlicObjektu(IAXDataDescription data)
        {
            if (this.ChovaniDatVAplikaci is object)
            {
                return this.ChovaniDatVAplikaci.DejKlicObjektu(data);
            }
            return this.TypDat == typeof(AXGUID) ? data.GlobalKey : data.Key;
        }

        /// <summary>
        /// For AXGUID data, a DatovyObjekt is replaced by its GUID. Any other value is returned
        /// unchanged.
        /// </summary>
        public virtual object DejObjektObjektu(object data)
        {
            if (this.TypDat == typeof(AXGUID))
            {
                if (data is DatovyObjekt datovyObjekt)
                {
                    return datovyObjekt.GUID;
                }
            }
            return data;
        }

        /// <summary>
        /// Without an explicit value, nesting holds only when Creator is a text data field, or a
        /// column view in NestedData mode. A missing Creator means not nested.
        /// </summary>
        private bool IsNested
        {
            get
            {
                if (_IsNested.HasValue)
                {
                    return _IsNested.Value;
                }
                if (this.Creator == null)
                {
                    return false;
                }
                return (this.Creator is AXTextDataField) || ((this.Creator is AXColumnsView) && ((AXColumnsView)this.Creator).ViewerMode == AXViewerControl.ViewerModeEnum.NestedData);
            }
            set
            {
                _IsNested = value;
            }
        }
    }

    /// <summary>
    /// When the card it opens closes, the reminder button on the calling card is refreshed.
    /// </summary>
    public class AkceKartyPripominky : AkceKarty
    {


        /// <summary>
        /// Subscribes only when the interacting object is a card form.
        /// </summary>
        protected override void AfterInteractingObjectSet()
        {
            base.AfterInteractingObjectSet();

            if (this.InteractingObject is FormKarta)
            {

                ((FormKarta)this.InteractingObject).Closed += new EventHandler(FormKarta_PoPredaniHodnoty);
            }

        }
        private void FormKarta_PoPredaniHodnoty(object sender, EventArgs e)
        {
            if (this.Creator.Form is FormKarta)
            {
                ((FormKarta)this.Creator.Form).AktualizujTlacitkoPripominky();
            }
        }
    }
}
