/*
 * Gives each data type its behaviour in the application UI: it works out which data type a table
 * column, control or menu item points to, builds the lookup info for that element, picks the
 * default action (display, edit, create, search, open book, print) and adds administrator menu
 * items for forced delete, merge and password handling. Many methods first resolve the reachable
 * data type with DejTypDatDosazitelnych and then hand the call to the behaviour that
 * ChovaniAplikace.DejChovaniDatVAplikaci registers for that type. Two instance flags stop two
 * behaviours from delegating back and forth without end. Most virtual members return null, false,
 * default or an empty list, and per-type subclasses override them. DataType can be set explicitly
 * or taken from AXProxyAttribute, and Metadata is read once and cached.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Definuje chování datového objektu v aplikaci
    /// </summary>
    public class ChovaniDatVAplikaci : ChovaniDatVAplikaciCore
    {
        /// <summary>
        /// Explicitly assigned data type; while it is null, DataType reads the type from the
        /// class's AXProxyAttribute instead.
        /// </summary>
        private Type _dataType = null;
        /// <summary>
        /// Metadata cache, filled on the first read of Metadata and only when DataType is an
        /// AXDataObject type.
        /// </summary>
        private AXMetadata _metadata;
        /// <summary>
        /// Re-entry guard for DejVychoziAkci; it is true only while the call is delegated to
        /// another behaviour, so a nested call on this instance does not delegate again.
        /// </summary>
        private bool hledamVychoziAkci = false;
        /// <summary>
        /// Re-entry guard for DejTypDatDosazitelnych; it is true while the resolved type is refined
        /// by another behaviour, so that behaviour cannot send the call back here without end.
        /// </summary>
        bool zjistujiTypDosazitelnychDat = false;

        /// <summary>
        /// Empty hook that subclasses can override to react before an element reloads its data.
        /// </summary>
        public virtual void OnDataReloading(IAXInteractive zPrvku)
        { }

        /// <summary>
        /// Z předaného prvku aplikace určí objekt hovořící zprávu o svých datech, resp. o "cíli" tohoto prvku.
        /// Například u tabulky se jedná o otevřené (focus) data, u ovládacího prvku o data, se kterým je spojen.
        /// </summary>
        public static IAXDataDescription DejUrceniDataZPrvku(IAXInteractive zPrvku)
        {
            // Only an element that provides focused data has a target; any other element yields
            // null.
            if (zPrvku is IAXFocusedDataProvider fdp)
                return fdp.FocusedDataObject;

            return null;
        }

        public static ICollection<IAXDataDescription> DejVybranaUrceniDataZPrvku(IAXInteractive zPrvku)
        {
            // Any element that is not a selection provider gets this new empty list rather than
            // null.
            var cil = new List<IAXDataDescription>();
            if (zPrvku is IAXDataSelectionProvider sdp)
                return sdp.SelectedDataObjects;
            return cil;
        }

        public Type DataType
        {
            // An explicit value takes precedence; with neither an explicit value nor the
            // attribute, the result is null.
            get => _dataType ?? GetType().GetCustomAttribute<AXProxyAttribute>()?.DataType;
            set => _dataType = value;
        }

        public AXMetadata Metadata
        {
            get
            {
                // Type.IsAssignableFrom returns false for null, so a null or non-AXDataObject
                // DataType leaves Metadata null, and the check runs again on every read.
                if (typeof(AXDataObject).IsAssignableFrom(DataType) && _metadata == null)
                    _metadata = SupervisorCore.GetMetadata(DataType);
                return _metadata;
            }
        }

        /// <summary>
        /// Určuje chovaní datového objektu v závislosti na členovi/property,
        /// resp typ člena/property pokud může být změněn za běhu
        /// </summary>
        public ChovaniDatVAplikaci DejChovaniMehoClena(string propertyName)
        {
            // With no member name or no metadata, the member is described by this behaviour
            // itself.
            if (string.IsNullOrWhiteSpace(propertyName) || Metadata == null)
                return this;
            else
            {
                // For a list member the result is the behaviour registered for its CollectionType,
                // otherwise the one for its MemberType; an unknown member falls through to null.
                var infomember = Metadata.GetMemberRecursive(propertyName);
                if (infomember != null)
                    return ChovaniAplikace.DejChovaniDatVAplikaci(infomember.IsList ? infomember.CollectionType : infomember.MemberType);
            }
            return null;
        }

        /// <summary>
        /// Builds the lookup info through DefinujInfoHledacku and links it to the owning object and
        /// member. The member name comes only from an IAXDataProvider element, so for other
        /// elements AsMember stays null.
        /// </summary>
        public AXLookupInfoBase DejHledacekInfo(IAXInteractive proPrvek, IAXDataDescription prodata, bool fast = false)
        {
            string jakoClen = null;
            if (proPrvek is IAXDataProvider datp)
                jakoClen = datp.FieldName;


            var info = DefinujInfoHledacku(proPrvek, jakoClen, prodata);
            if (info != null)
                info.ParentObject = new AXLookupInfoBase.ParentObjectStruct()
                {
                    AsMember = jakoClen,
                    OfObject = prodata,
                };

            // Further setup happens only for a HledacekInfo on a lookup control. The member type's
            // behaviour runs NastavHledacek first with a null member, then this behaviour runs it
            // with the member, so settings made here are applied last and can override. With fast
            // set, both setup calls are skipped.
            if (info is HledacekInfo hi && proPrvek is IAXLookupControl)
            {
                hi.ChovaniDat = this;
                if (jakoClen != null && !fast)
                {
                    var md = Metadata?.GetMemberMetadata(jakoClen);
                    if (md != null)
                    {
                        var chovaniclena = ChovaniAplikace.DejChovaniDatVAplikaci(md.DataType);
                        (chovaniclena as ChovaniDatVAplikaci)?.NastavHledacek(hi, proPrvek, null, prodata);
                    }
                }
                if (!fast)
                    NastavHledacek(hi, proPrvek, jakoClen, prodata);
            }
            return info;
        }

        /// <summary>
        /// Chooses the kind of lookup info. An element that is not a lookup info provider gets
        /// null; a provider that is not a data provider gets a plain HledacekInfo. A data provider
        /// with member metadata gets HledacekInfo when no member is named, otherwise whatever the
        /// member's behaviour returns. The remaining fallbacks are checked in order: enum →
        /// AXCheckedEnumLookupInfo, string → AXHistoryLookupInfo, AXDataObject type → HledacekInfo,
        /// anything else → null.
        /// </summary>
        public virtual AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            if (proPrvek is IAXLookupInfoProvider)
            {
                if (proPrvek is IAXDataProvider datp)
                {
                    if (datp.MemberMetadata != null)
                    {
                        if (string.IsNullOrWhiteSpace(jakoClen))
                            return new HledacekInfo(proPrvek);
                        else
                        {
                            // The nested call passes a null member and the same element. In the
                            // base implementation that element still has member metadata, so it
                            // returns a plain HledacekInfo unless the member's behaviour overrides
                            // this method.
                            var chovaniclena = DejChovaniMehoClena(jakoClen);
                            var defaultninfohledacek = chovaniclena?.DefinujInfoHledacku(proPrvek, null, null);
                            if (defaultninfohledacek != null)
                                return defaultninfohledacek;
                        }
                    }
                    // Reached when the member metadata is missing or the member's behaviour
                    // returned null.
                    if (datp.DataType?.IsEnum == true)
                        return new AXCheckedEnumLookupInfo(proPrvek);
                }
                else
                    return new HledacekInfo(proPrvek);


                // Reached only by data providers that were not resolved above, because a
                // non-data-provider returned already.
                if (proPrvek is IAXLookupInfoProvider dtp)
                {
                    if (dtp.DataType == typeof(string))
                    {
                        // String values get a history lookup; NastavHistoryHledacek lets
                        // subclasses configure it before it is returned.
                        var hhi = new AXHistoryLookupInfo(proPrvek);
                        NastavHistoryHledacek(hhi, proPrvek, jakoClen, data);
                        return hhi;
                    }
                    if (dtp.DataType != null)
                    {
                        if (typeof(AXDataObject).IsAssignableFrom(dtp.DataType))
                            return new HledacekInfo(proPrvek);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Empty hook for configuring a HledacekInfo; DejHledacekInfo calls it for the member
        /// type's behaviour and for this behaviour, unless fast is set.
        /// </summary>
        public virtual void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        { }

        /// <summary>
        /// Empty hook for configuring the string history lookup created in DefinujInfoHledacku.
        /// </summary>
        public virtual void NastavHistoryHledacek(AXHistoryLookupInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        { }

        /// <summary>
        /// Null means this behaviour supplies no combo items for the column.
        /// </summary>
        public virtual IList DejPolozkyCombo(AXComboColumn proSloupec)
        {
            return null;
        }

        /// <summary>
        /// Starts a jump from a link: a column passes the value of its field in the focused row,
        /// and a control passes its own value along with its data source object. Nothing happens
        /// when there is no focused row or data source object.
        /// </summary>
        public virtual void OdskocZOdkazu(IAXInteractive zPrvku)
        {
            if (zPrvku is AXColumnBase sl)
            {
                var dat = sl.View.FocusedDataObject;
                if (dat != null)
                    OdskocZDat(dat.GetValue(sl.FieldName), sl.FieldName, dat, zPrvku);
            }
            if (zPrvku is AXControl ctrl)
            {
                if (ctrl.DataSource != null && ctrl.DataSource.Data is IAXDataDescription idat)
                    OdskocZDat(ctrl.Data, ctrl.FieldName, idat, zPrvku);
            }
        }

        /// <summary>
        /// Opens the object that a column or control refers to, for editing or display as
        /// OdskocitDoOpravy decides. The column path reads an Oid, or maps a GUID to an Oid with a
        /// one-row query. The control path reads an integer key, where 0 means nothing to open. A
        /// control without a data source passes the description object itself in place of a key.
        /// </summary>
        public virtual void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (zPrvku is AXColumnBase sl)
            {
                var dd = dat ?? sl.View.FocusedDataObject;
                var typDat = dd.DataType;
                var fieldName = sl.FieldName;
                // When the column's own type is not an AXDataObject, the path is cut to its parent
                // object: "A.B" becomes "A", while a name without a dot becomes null, meaning the
                // row object itself.
                if (!typeof(AXDataObject).IsAssignableFrom(sl.DataType))
                {
                    fieldName = sl.FieldName.Contains(value: ".") ? sl.FieldName.RemoveLastPathMember() : null;
                }

                // Decides the GUID path from either the column type or the metadata type of the
                // reduced field path.
                var datIsGuid = sl.DataType == typeof(AXGUID) || sl.DataSourceMetadata?.GetMemberRecursive(fieldName)?.MemberType == typeof(AXGUID);
                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    // A referenced object's concrete type is read from "{field}.DataInfo.Oid"
                    // rather than from the declared member type.
                    typDat = SupervisorKlasikCore.DejTypDat(dd.GetValue<int>($"{fieldName}.DataInfo.Oid"));
                }
                else if (sl.DataType == typeof(AXGUID))
                {
                    typDat = typeof(AXGUID);
                }

                if (dd != null)
                {
                    object cislo;
                    if (datIsGuid)
                    {
                        // The key path becomes "GUID" for the row itself, or "{field}.GUID" for a
                        // referenced object.
                        fieldName = fieldName == null ? "GUID" : $"{fieldName}.GUID";

                        cislo = dd.GetValue(fieldName);

                        var session = zPrvku.Form.DataSpace.Session;
                        // XPO query that selects only the Oid column of typDat, filters on
                        // GUID.GUID equal to the read value, excludes deleted objects and returns
                        // at most one row. Each row is an object array of the selected properties,
                        // so its first element is the Oid.
                        var radek = session.SelectData(session.GetClassInfo(typDat), new CriteriaOperatorCollection { CriteriaOperator.Parse("Oid") }, new BinaryOperator("GUID.GUID", cislo), false, 1, null)
                            .FirstOrDefault();
                        cislo = radek?.FirstOrDefault();

                        // A person link is not opened itself: the key and type are replaced by
                        // those of its Podsubjekt.
                        if (typDat == typeof(VazbaOsoby) && cislo is int vazbaoid)
                        {
                            var vazba = session.Query<VazbaOsoby>().Where(x => x.Oid == vazbaoid).Select(x => new { oid = x.Podsubjekt.Oid, typ = x.Podsubjekt.DataInfo.Oid }).FirstOrDefault();
                            cislo = vazba.oid;
                            typDat = SupervisorKlasikCore.DejTypDat(vazba.typ);
                        }
                    }
                    else
                    {
                        // Without a GUID, the key is the Oid of the reference, or the row's own
                        // Oid when fieldName is null.
                        fieldName = fieldName == null ? "Oid" : $"{fieldName}.Oid";
                        cislo = dd.GetValue(fieldName);
                    }
                    if (cislo != null)
                    {
                        // The same key and type go either to the edit form or to the display form.
                        if (OdskocitDoOpravy(data, jakodClen, dat, zPrvku))
                            ChovaniAplikace.OpravData(sl, typDat, cislo);
                        else
                            ChovaniAplikace.ZobrazData(sl, typDat, cislo);
                    }
                }
            }
            if (zPrvku is AXControl actrl)
            {
                if (actrl.DataSource != null)
                {
                    if (actrl.DataSource.Data is IAXDataDescription idat)
                    {
                        var typDat = idat.DataType;
                        var fieldName = actrl.FieldName;
                        if (!typeof(AXDataObject).IsAssignableFrom(actrl.DataType))
                        {
                            // Unlike the column path, a control's field without a dot is kept as
                            // it is, not cleared to null.
                            fieldName = actrl.FieldName.Contains(value: ".") ? actrl.FieldName.RemoveLastPathMember() : actrl.FieldName;
                        }
                        if (!string.IsNullOrWhiteSpace(fieldName))
                        {
                            typDat = SupervisorKlasikCore.DejTypDat(idat.GetValue<int>($"{fieldName}.DataInfo.Oid"));
                        }
                        if (idat != null)
                        {
                            // Builds the key path. For example, fieldName "A" with a non-GUID type
                            // gives "A.Oid", and a null fieldName with an AXGUID type gives
                            // "GUID".
                            fieldName = fieldName == null ? typDat == typeof(AXGUID) ? "GUID" : "Oid" : $"{fieldName}{(typDat == typeof(AXGUID) ? ".GUID" : ".Oid")}";
                            var cislo = idat.GetValue<int>(fieldName);
                            if (cislo != 0)
                            {
                                if (OdskocitDoOpravy(data, jakodClen, dat, zPrvku))
                                    ChovaniAplikace.OpravData(actrl, typDat, cislo);
                                else
                                    ChovaniAplikace.ZobrazData(actrl, typDat, cislo);
                            }
                        }
                    }
                }
                else if (dat != null)
                {
                    var typDat = dat.DataType;
                    // Without a data source, the description object itself is passed to the form
                    // instead of a key value.
                    if (OdskocitDoOpravy(data, jakodClen, dat, zPrvku))
                        ChovaniAplikace.OpravData(actrl, typDat, dat);
                    else
                        ChovaniAplikace.ZobrazData(actrl, typDat, dat);
                }
            }
        }



        public virtual bool OdskocitDoOpravy(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // Default decision from the global settings: edit only when the default quick action
            // is Oprava, otherwise display.
            return SupervisorKlasikCore.Nastaveni.TypVychoziAkce == VychoziRychlaAkceEnum.Oprava;
        }

        public virtual NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
        {
            // Null means this behaviour gives no navigation decision.
            return null;
        }

        public virtual AXForm DejUrcujiciFormPrvku(IAXInteractive proPrvek)
        {
            // The caller's parent form takes precedence over the element's own form; an element
            // without a form gives null.
            if (proPrvek != null && proPrvek.Form != null)
            {
                if (proPrvek.Form.ParentForm != null)
                    return proPrvek.Form.ParentForm;
                return proPrvek.Form;
            }
            return null;
        }

        /// <summary>
        /// After data loads into an editable data form, reads the focused object of the calling
        /// form (its parent form if it has one). Runs the three-argument hook with that form's
        /// parameters and the edit state; only when that hook returns false does the five-argument
        /// hook run. An override that returns true therefore suppresses the second hook.
        /// </summary>
        public virtual void PoNacteniDat(AXInteraction vInterakci)
        {
            if (vInterakci.InteractingObject is Alvilia.Aplikace.Forms.FormEditovatelneData form)
            {
                IAXDataDescription dat = null;
                var formvolajici = DejUrcujiciFormPrvku(vInterakci.Creator);
                if (formvolajici is IAXFocusedDataProvider idp)
                    dat = idp.FocusedDataObject;
                if (form.FocusedDataObject is DatovyObjekt data && !PoNacteniDat(data, formvolajici?.Parameters, form.StavEditace))
                {
                    PoNacteniDat(data, form, dat, formvolajici, vInterakci);
                }
            }
        }

        /// <summary>
        /// Default returns false, which lets the five-argument PoNacteniDat hook run.
        /// </summary>
        public virtual bool PoNacteniDat(DatovyObjekt data, NamedParameters parameters, TypPraceSDatyEnum typEditace)
        {
            return false;
        }

        /// <summary>
        /// Only interactions created from a FormData are checked, using that form's DataType as the
        /// source type; any other interaction gives false.
        /// </summary>
        public bool DefinujeVazbu(AXInteraction vInterakci)
        {
            if (vInterakci.Creator?.Form is Alvilia.Aplikace.Forms.FormData fdat)
            {
                return DefinujeVazbu(fdat.DataType, vInterakci);
            }
            return false;
        }

        /// <summary>
        /// Default: this behaviour defines no link from the given source type.
        /// </summary>
        public virtual bool DefinujeVazbu(Type zDatTypu, AXInteraction vInterakci)
        {
            return false;
        }

        /// <summary>
        /// Empty hook, called only when the three-argument PoNacteniDat hook returned false.
        /// </summary>
        public virtual void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        { }

        public void SpustVychoziAkci(IAXInteractive zPrvku, params object[] sParametry)
        {
            // When no default action resolves, nothing runs.
            var vakce = DejVychoziAkci(zPrvku, sParametry);
            vakce?.SpustAkci(zPrvku, sParametry);
        }

        public ReachabilityStruct PristupnostPrvku(IAXInteractive prvkek)
        {
            // A null element gets the default struct without reaching the overridable decision.
            if (prvkek == null)
                return default;
            return RozhodniOPristupnostiPrvku(new PodporaProRozhodovaniPriVolaniZPrvku(prvkek));
        }
        /// <summary>
        /// Default decision returns the default struct; subclasses override it to decide for the
        /// element described by the support object.
        /// </summary>
        protected virtual ReachabilityStruct RozhodniOPristupnostiPrvku(PodporaProRozhodovaniPriVolaniZPrvku info)
        {
            return default;
        }

        /// <summary>
        /// Resolves the reachable type. When it differs from this behaviour's type and another
        /// behaviour is registered for it, that behaviour decides once, with hledamVychoziAkci
        /// blocking a nested delegation back. Otherwise the registered behaviour's JeRychlaEditace
        /// chooses between the edit and display action; with no registered behaviour the display
        /// action is used.
        /// </summary>
        public virtual Akce DejVychoziAkci(IAXInteractive proPrvek, params object[] sParametry)
        {
            var typ = DejTypDatDosazitelnych(proPrvek);
            var chdat = ChovaniAplikace.DejChovaniDatVAplikaci(typ);
            if (typ != DataType && !hledamVychoziAkci && chdat != null && chdat != this)
            {
                hledamVychoziAkci = true;
                var vyhledanaakce = chdat.DejVychoziAkci(proPrvek, sParametry);
                hledamVychoziAkci = false;
                return vyhledanaakce;
            }
            else
            {
                if (chdat != null && chdat.JeRychlaEditace)
                    return DejAkciOpravyDat(proPrvek);
                return DejAkciZobrazeniDat(proPrvek);
            }
        }

        public virtual List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            // Default is a new empty menu; subclasses can fill it, for example with the Pridej…
            // helpers.
            return new List<AXMenuItem>();
        }

        /// <summary>
        /// Adds the forced delete item, which removes the object together with its links. It
        /// appears only for an administrator on a columns view with a focused row, and is shown on
        /// click.
        /// </summary>
        protected void PridejNekompromisniVymazDoMenu(List<AXMenuItem> menu, IAXInteractive proPrvek)
        {
            var dcv = proPrvek as AXColumnsView;

            if (Role.RolePrihlasenehouzivatele.JeAdministrator == true)
            {
                if (dcv?.FocusedDataObject != null)
                {
                    var mi2 = new AXMenuButton(proPrvek.Form, "drsnyvzmaz")
                    {
                        Caption = "Výmaz objektu s odstraněním vazeb",
                        BeginGroup = true,
                        ImageName = "Delete",
                        Enabled = true,
                    };
                    mi2.Clicked += Mi2_Clicked;
                    mi2.ForControl = proPrvek;
                    mi2.ShowMode = AXMenuItem.MenuShowModeEnum.OnClick;
                    menu.Add(mi2);
                }
            }
        }

        /// <summary>
        /// Adds two context-menu items for an administrator on a columns view with a focused row:
        /// one shows the focused object's password, the other changes it.
        /// </summary>
        protected void PridejHeslo(List<AXMenuItem> menu, IAXInteractive proPrvek)
        {
            var dcv = proPrvek as AXColumnsView;
            if (Role.RolePrihlasenehouzivatele.JeAdministrator == true)
            {
                if (dcv?.FocusedDataObject != null)
                {
                    var mi2 = new AXMenuButton(proPrvek.Form, "password")
                    {
                        Caption = "Heslo",
                        BeginGroup = true,
                        ImageName = "Eye",
                        Enabled = true,
                    };
                    mi2.Clicked += heslo_clicked;
                    mi2.ForControl = proPrvek;
                    mi2.ShowMode = AXMenuItem.MenuShowModeEnum.Context;
                    menu.Add(mi2);

                    mi2 = new AXMenuButton(proPrvek.Form, "setpassword");
                    mi2.Caption = "Změna hesla";
                    mi2.BeginGroup = true;
                    mi2.ImageName = "Eye";
                    mi2.Enabled = true;
                    mi2.Clicked += heslo_clicked2;
                    mi2.ForControl = proPrvek;
                    mi2.ShowMode = AXMenuItem.MenuShowModeEnum.Context;
                    menu.Add(mi2);
                }
            }
        }

        /// <summary>
        /// Change flow: the user's own login password must first yield a token. The new password is
        /// then asked for twice, and a mismatch ends with a message and no change. An empty current
        /// password ends silently; an empty new password reports no change.
        /// </summary>
        private async void heslo_clicked2(object sender, EventArgs e)
        {
            var ctrl = (sender as AXMenuItem).ForControl;
            if (ctrl is AXColumnsView tabulka)
            {
                if (tabulka.FocusedDataObject != null)
                {
                    var vstupniHeslo = DevExpress.XtraEditors.XtraInputBox.Show("Zadejte své přihlašovací heslo pro ověření změny.", "Ověření oprávnění", null);
                    if (!string.IsNullOrWhiteSpace(vstupniHeslo))
                    {
                        // A null token means the entered login password was rejected.
                        var hesloToken = await DatovyObjekt.DejHesloToken(vstupniHeslo);
                        if (hesloToken != null)
                        {
                            var vysledek = DevExpress.XtraEditors.XtraInputBox.Show("Zadejte nové heslo pro vybraný objekt.", "Nové heslo objektu", null);
                            if (!string.IsNullOrWhiteSpace(vysledek))
                            {
                                var druheHeslo = DevExpress.XtraEditors.XtraInputBox.Show("Zadejte nové heslo ještě jednou.", "Potvrzení nového hesla", null);

                                if (!string.Equals(vysledek, druheHeslo))
                                {
                                    ShowDialogMessage("Nové heslo a potvrzení se neshodují.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                                    return;
                                }

                                // The message reflects the boolean result returned by
                                // DatovyObjekt.NastavHeslo.
                                ShowDialogMessage(await DatovyObjekt.NastavHeslo(tabulka.FocusedDataObject, vysledek, hesloToken) ? "Heslo změněno." : "Heslo nezměněno.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                            }
                            else
                            {
                                ShowDialogMessage("Heslo nezměněno.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                            }
                        }
                        else
                            ShowDialogMessage("Nesprávné heslo.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                    }
                }
            }
        }

        /// <summary>
        /// View flow: the entered login password is turned into a token, and only with a token is
        /// the focused object's password fetched and shown. The input is checked with
        /// IsNullOrEmpty, so a whitespace-only entry still goes to verification.
        /// </summary>
        private async void heslo_clicked(object sender, EventArgs e)
        {
            var ctrl = (sender as AXMenuItem).ForControl;
            if (ctrl is AXColumnsView tabulka)
            {
                if (tabulka.FocusedDataObject != null)
                {

                    var vysledek = DevExpress.XtraEditors.XtraInputBox.Show("Zadejte heslo", "Heslo", null);
                    if (!string.IsNullOrEmpty(vysledek))
                    {
                        var hesloToken = await DatovyObjekt.DejHesloToken(vysledek);
                        if (hesloToken != null)
                        {
                            ShowDialogMessageAdv(await DatovyObjekt.DejHeslo(tabulka.FocusedDataObject, hesloToken));
                        }
                        else 
                            ShowDialogMessage("Nesprávné heslo.", "", AXDialogButtons.OK, AXDialogIcons.Information);

                    }
                }
            }
        }

        /// <summary>
        /// Adds the merge item only for an administrator when the columns view has a focused row
        /// and more than one selected row.
        /// </summary>
        protected void PridejSlouceniDoMenu(List<AXMenuItem> menu, IAXInteractive proPrvek)
        {
            var dcv = proPrvek as AXColumnsView;
            if (Role.RolePrihlasenehouzivatele.JeAdministrator == true)
            {
                if (dcv?.FocusedDataObject != null && dcv?.SelectedDataObjects.Count > 1)
                {
                    var mi = new AXMenuButton(proPrvek.Form, "slouceni")
                    {
                        Caption = "Sloučení objektů",
                        BeginGroup = true,
                        ImageName = "Team",
                        Enabled = true,
                    };
                    mi.Clicked += Mi_Clicked;
                    mi.ForControl = proPrvek;
                    mi.ShowMode = AXMenuItem.MenuShowModeEnum.OnClick;
                    menu.Add(mi);
                }
            }
        }

        /// <summary>
        /// Forced delete after a yes/no confirmation. Any exception is shown to the user, and the
        /// finally block hides the wait form on every path, including when the user answers No.
        /// </summary>
        private void Mi2_Clicked(object sender, EventArgs e)
        {
            try
            {
                if ((sender as AXMenuItem).ForControl is AXColumnsView tabulka)
                {
                    if (tabulka.FocusedDataObject != null)
                    {
                        if (ShowDialogMessage($"Přejete si vymazat objekt {tabulka.FocusedDataObject} včetně všech vazeb na tento objekt?", "Dotaz", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                        {
                            ShowWaitWindow("Mažu objekt...");
                            DatovyObjekt.VymazObjekt(tabulka.FocusedDataObject);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Merges every other selected object into the focused one, one at a time, and reloads the
        /// form at the end. Keys are cast to int, so a non-int key throws, and the exception is
        /// shown to the user. A merge that returns false stops the loop and skips the reload. The
        /// finally block always hides the wait window.
        /// </summary>
        private void Mi_Clicked(object sender, EventArgs e)
        {
            try
            {
                if ((sender as AXMenuItem).ForControl is AXColumnsView tabulka)
                {
                    if (tabulka.FocusedDataObject != null)
                    {
                        if (tabulka.SelectedDataObjects.Count > 1)
                        {
                            // Data space for the focused object's type, kept open for the whole
                            // merge and disposed by the using block.
                            using (var prostor = new DatovyProstor(tabulka.FocusedDataObject.DataType, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists))
                            {
                                var prvni = tabulka.FocusedDataObject;
                                if (prvni != null)
                                {
                                    // Example: selected keys 5, 7 and 9 with 7 focused leave 5 and
                                    // 9 to merge, and the question reads "5, 9 … 7".
                                    var ostatni = tabulka.SelectedDataObjects.Where(x => (int)x.Key != (int)prvni.Key).ToList();
                                    if (ostatni.Count > 0)
                                    {
                                        // Aggregate throws on an empty sequence; the Count check
                                        // above keeps it from running on one.
                                        var cisla = ostatni.Select(x => x.Key.ToString()).ToList().Aggregate((x, y) => x + ", " + y);
                                        if (ShowDialogMessage($"Přejete si sloučit objekty {cisla} do objektu {prvni.Key}?", "Dotaz", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                                        {
                                            foreach (var o in ostatni)
                                            {
                                                ShowWaitWindow($"Slučuji objekt {o.Key} do objektu {prvni.Key}.");
                                                if (!DatovyObjekt.SlucObjekty(o, prvni, null))
                                                    return;
                                            }

                                            (sender as AXMenuItem).Form.ReloadData(false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Empty hook for changing the menu built for an element.
        /// </summary>
        public virtual void UpravMenu(IAXInteractive proPrvek, List<AXMenuItem> menu)
        { }

        /// <summary>
        /// Create action: Doklad types get a document action, all other types a card action; a null
        /// DataType gives null.
        /// </summary>
        public virtual Akce DejAkciZalozeniDat()
        {
            if (DataType == null)
                return null;
            if (typeof(Doklad).IsAssignableFrom(DataType))
            {
                return new AkceDokladu()
                {
                    TypDat = DataType,
                    VeStavu = TypPraceSDatyEnum.Zalozeni
                };
            }
            else
            {
                return new AkceKarty()
                {
                    TypDat = DataType,
                    VeStavu = TypPraceSDatyEnum.Zalozeni
                };
            }
        }

        /// <summary>
        /// Search action for this behaviour's type, or null without a DataType.
        /// </summary>
        public virtual Akce DejAkciVyhledaniDat()
        {
            if (DataType == null)
                return null;
            return new AkceOtevreniHledacku()
            {
                TypDat = DataType
            };
        }

        /// <summary>
        /// Action that opens the book of this behaviour's type, or null without a DataType.
        /// </summary>
        public virtual Akce DejAkciOtevreniKnihy()
        {
            if (DataType == null)
                return null;
            return new AkceOtevriKnihu()
            {
                TypDat = DataType
            };
        }

        /// <summary>
        /// Vrací akci pro opravu zvoleného dat. Definujícím ovládacím prvkem může být buď identifikatel konkrétního typu nebo některé z dat zobrazených nejen v daném typu.
        /// </summary>
        public virtual Akce DejAkciOpravyDat(IAXInteractive zPrvku)
        {
            // The reachable type is accepted only when it is a subtype of this behaviour's type;
            // otherwise this type is used. A narrower type with its own registered behaviour hands
            // the request to that behaviour.
            var typ = DejTypDatDosazitelnych(zPrvku);
            if (typ == null || !DataType.IsAssignableFrom(typ))
            {
                typ = DataType;
            }
            if (typ != DataType)
            {
                var chovani = ChovaniAplikace.DejChovaniDatVAplikaci(typ);
                if (chovani != this)
                {
                    return chovani.DejAkciOpravyDat(zPrvku);
                }
            }

            // Doklad types are edited through a document action, every other type through a card
            // action.
            if (typeof(Doklad).IsAssignableFrom(typ))
            {
                return new AkceDokladu()
                {
                    TypDat = typ,
                    VeStavu = TypPraceSDatyEnum.Oprava
                };
            }
            else
            {
                return new AkceKarty()
                {
                    TypDat = typ,
                    VeStavu = TypPraceSDatyEnum.Oprava
                };
            }
        }

        public virtual Akce DejAkciZobrazeniDat(IAXInteractive zPrvku)
        {
            // Unlike DejAkciOpravyDat, any non-null reachable type is accepted here without a
            // subtype check.
            var typ = DejTypDatDosazitelnych(zPrvku);
            if (typ == null)
            {
                typ = DataType;
            }
            if (typ != DataType)
            {
                var chovani = ChovaniAplikace.DejChovaniDatVAplikaci(typ);
                if (chovani != this)
                {
                    return chovani.DejAkciZobrazeniDat(zPrvku);
                }
            }

            if (typeof(Doklad).IsAssignableFrom(typ))
            {
                return new AkceDokladu()
                {
                    TypDat = typ,
                    VeStavu = TypPraceSDatyEnum.Zobrazeni
                };
            }
            else
            {
                return new AkceKarty()
                {
                    TypDat = typ,
                    VeStavu = TypPraceSDatyEnum.Zobrazeni
                };
            }
        }

        /// <summary>
        /// Print action for this behaviour's type, or null without a DataType.
        /// </summary>
        public virtual Akce DejAkciTiskuDat()
        {
            if (DataType == null)
                return null;
            return new AkceTiskuDat()
            {
                TypDat = DataType
            };
        }

        /// <summary>
        /// Default context menu info for the element; subclasses can return their own.
        /// </summary>
        public virtual AXContextMenuInfo DejKontextoveMenuInfo(IAXInteractive forControl)
        {
            return new KontextoveMenuInfo(forControl);
        }

        /// <summary>
        /// Určuje dostupnost při zakládání dat dle typu proprietárního objektu.
        /// </summary>
        public virtual IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            // Types marked Sensitive offer nothing to create unless the signed-in role has the
            // right to sensitive data.
            if (DataType.GetCustomAttribute<SensitiveAttribute>() != null)
            {
                if (Role.RolePrihlasenehouzivatele?.PravoCitliveUdaje != true)
                    return new List<Type>();
            }

            var typDat = DataType;
            if (typDat != null && typeof(DatovyObjekt).IsAssignableFrom(typDat))
            {
                // For DatovyObjekt types, the form's data space metadata lists the assignable
                // types, which can include subtypes. Without that metadata, only the type itself
                // is returned.
                var metadatovyPopis = zPrvku?.Form?.DataSpace.GetIAXObjectMetaData(typDat);
                if (metadatovyPopis != null)
                {
                    return metadatovyPopis.GetAssignableDataTypes(null);
                }
            }
            if (typDat != null)
                return new List<Type> { typDat };
            else
                return null;
        }

        /// <summary>
        /// Určuje typ datového objektu k "vyřešení" při pokládání dotazů na akci nebo data, nezávisle na tom zda podporuje Typed filtry. <br />
        /// Z předaného prvku vytáhne data, získá jejich typ a v závislosti na nich jej vrací.
        /// Pokud nemá předaný prvek (identifikator konkrétního typu)  pro výpočet dat anebo typu, vrací typ identifikatoru konkrétního typu.<br />
        /// Pokud nemá vypočítaný typ svého chovátka, ale jeho identifikator má, pak resolvne přes dědičnost.
        /// </summary>
        public virtual Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            // Sensitive types resolve to null for users without the right to sensitive data, which
            // also blocks the actions built on this type.
            if (DataType.GetCustomAttribute<SensitiveAttribute>() != null)
            {
                if (Role.RolePrihlasenehouzivatele?.PravoCitliveUdaje != true)
                    return null;
            }

            Type dat = null;
            // Two menu items are recognised by name and resolve straight to fixed types, without
            // further checks.
            if(zPrvku is AXMenuItem amu)
            {
                if (amu.Name == "InfoMenuButton")
                {
                    return typeof(AXGUID);
                }
                if (amu.Name == "PripominkaMenuButton")
                {
                    return typeof(Pripominka);
                }
            }
            if (zPrvku is IAXFocusedDataProvider fdp)
            {
                // A focused AXGUID stands for another object, so the type of the object it refers
                // to is taken from its DataInfo.
                if (fdp.FocusedDataObject is AXGUID oo)
                    dat = oo.DataInfo.ObjectDataType;
                else if (fdp.FocusedDataObject != null)
                    dat = fdp.FocusedDataObject.DataType;
            }
            if (dat == null && zPrvku is IAXDataProvider datp)
            {
                // A data provider without member metadata resolves to null only when no type was
                // found from focused data.
                if (datp.MemberMetadata == null)
                    return null;
                dat = datp.MemberMetadata.DataType;
            }
            if (dat == null)
                dat = DataType;

            // The behaviour registered for the resolved type may refine it further with the same
            // element. The flag makes sure this happens only once per outer call.
            if (!zjistujiTypDosazitelnychDat && dat != null)
            {
                zjistujiTypDosazitelnychDat = true;
                var chovatko = ChovaniAplikace.DejChovaniDatVAplikaci(dat);
                if (chovatko != null && chovatko != this)
                    dat = chovatko.DejTypDatDosazitelnych(zPrvku);
                zjistujiTypDosazitelnychDat = false;
            }
            return dat;
        }

        /// <summary>
        /// Despite the name, returns the focused object itself rather than its key, or null.
        /// </summary>
        [Obsolete]
        public virtual object DejObjektKlice(IAXInteractive zPrvku)
        {
            if (zPrvku is IAXFocusedDataProvider fdp)
            {
                if (fdp.FocusedDataObject != null)
                    return fdp.FocusedDataObject;
            }
            return null;
        }

        /// <summary>
        /// Key for an object: a behaviour for AXGUID uses the global key, an AXGUID object gives
        /// the Oid of the object it refers to, and anything else gives its Key.
        /// </summary>
        public virtual object DejKlicObjektu(IAXDataDescription data)
        {
            if (DataType == typeof(AXGUID))
                return data.GlobalKey;
            if (data is AXGUID guid)
                return guid.DejDatovyObjektOid();

            return data.Key;
        }

        /// <summary>
        /// Empty hook that runs before new data is created.
        /// </summary>
        public virtual void PredZalozeniDat(AXInteraction ia)
        { }

        /// <summary>
        /// True by default; subclasses can return false.
        /// </summary>
        public virtual bool SloucitAkcePorizeni
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Určuje zda jsou data otevřená v editaci nebo v display modu.
        /// </summary>
        public virtual bool JeRychlaEditace
        {
            get
            {
                // With display as the default quick action, quick edit is true for every type
                // except those implementing IBlokovaneCislo. With any other setting, it is true
                // only for Oprava. DejVychoziAkci uses this value to pick edit or display.
                if (SupervisorKlasikCore.Nastaveni.TypVychoziAkce == VychoziRychlaAkceEnum.Zobrazeni)
                    return !typeof(IBlokovaneCislo).IsAssignableFrom(DataType);
                else
                    return SupervisorKlasikCore.Nastaveni.TypVychoziAkce == VychoziRychlaAkceEnum.Oprava;
            }
        }

        public virtual Forms.DetailniNahledDat DejDetailDat(IAXInteractive proPrvek, object klic)
        {
            // Default detail view is the description view for this type and key.
            return new Forms.DetailniNahledDatPopis(proPrvek, DataType, klic);
        }

        public virtual AXCategorizationInfo DejKategorizaci(IAXInteractive forControl, string nazev)
        {
            // Null means no categorization for the element.
            return null;
        }

        public virtual object UrciVyhledanouHodnotu(object hodnota, string jakoClen, IAXDataDescription Dat)
        {
            // Default keeps the looked-up value unchanged.
            return hodnota;
        }

        public virtual IList<AXNamedFilter> DejPojmenovaneFiltry(AXNamedFilters doFiltru)
        {
            // Turns each stored serialization of kind "filtr", saved under the form's
            // serialization type name, into a typed named filter whose filter string is the stored
            // XML value. Without a form, the list is empty.
            var filtry = new List<AXNamedFilter>();
            var form = doFiltru?.Form;
            if (form != null)
            {
                var serializace = Serializace.DejSerializace("filtr", SupervisorCore.GetNewName(form.SerializationType));
                foreach (var s in serializace)
                {
                    var filtr = new AXNamedFilter(form, s.Nazev)
                    {
                        Caption = s.Popisek,
                        IsTypedFilter = true,
                        FilterString = s.XmlSerialization?.Value,
                    };
                    filtry.Add(filtr);
                }
            }
            return filtry;
        }

        public virtual string DejNazevProNovaData(IAXInteractive zPrvku)
        {
            // Builds a caption from the type's display name and the adjective "nový" through the
            // Czech grammar helper, with the first letter capitalised. Null is returned when there
            // is no element or no metadata.
            if (zPrvku != null)
            {
                var md = zPrvku.Form.DataSpace.GetIAXObjectMetaData(DataType);
                if (md != null)
                {
                    return Cestina.SlozPridavneAPodstatnejmeno(md.DisplayName, "nový", 1).ToFirstUpper();
                }

            }
            return null;
        }

        /// <summary>
        /// Sets the loading strategy: depth 1 for this type and for AXGUID. For collections marked
        /// PevnaVazba or aggregated, the element class also gets a default of 1, plus a strategy
        /// for its associated member with the given arguments.
        /// </summary>
        public virtual void NastavStrategiiNacitaniDat(DataLoadingStrategy strategie)
        {
            var typClasy = DataType;
            strategie.SetDefaultStrategy(typClasy, 1);
            strategie.SetDefaultStrategy<AXGUID>(1);
            foreach (var prvek in strategie.Dictionary.GetClassInfo(typClasy).CollectionProperties)
            {
                if (prvek.HasAttribute(typeof(PevnaVazbaAttribute)) || prvek.IsAggregated)
                {
                    if (prvek.CollectionElementType != null)
                    {
                        strategie.SetDefaultStrategy(prvek.CollectionElementType.ClassType, 1);
                        strategie.SetStrategy(prvek.CollectionElementType.ClassType, prvek.GetAssociatedMember().Name, -1, true);
                    }
                }
            }
        }

        /// <summary>
        /// Null means no default report for the data.
        /// </summary>
        public virtual string DejVychoziSestavu(IAXDataDescription proData, string nazev = null)
        {
            return null;
        }
        /// <summary>
        /// Null means no serialization name for the data.
        /// </summary>
        public virtual string DejNazevSerializace(IAXDataDescription proData)
        {
            return null;
        }

        public virtual List<string> DejSkryteCleny()
        {
            List<string> clenyKeSkryti = [];

            foreach (var prop in SupervisorCore.GetMetadata(DataType).Members.Values.Where(x => x.AutoGenerate || x.IsKey))
            {
                var nazev = prop.Name;
                if (prop.IsClassInfoProvider)
                {
                    var defaulmember = prop.GetMemberMetadata()?.DisplayProperty;
                    if (defaulmember != null)
                        nazev = $"{nazev}.{defaulmember.Name}";

                    if (typeof(Zakazka).IsAssignableFrom(prop.MemberType))
                        clenyKeSkryti.Add($"{prop.Name}.Cislo");
                }

                clenyKeSkryti.Add(nazev);
            }

            return clenyKeSkryti;
        }

        /// <summary>
        /// Vrací serializaci dat, která je specifická pro toto chování.
        /// Pokud není potřeba emulovat automatické uložené jako specifické serializace, stačí vrátit null.
        /// </summary>
        public virtual Serializace DejSerializaci(Forms.FormData formData)
        {
            return null;
        }

        /// <summary>
        /// Default does nothing after the form is shown and returns an already completed task.
        /// </summary>
        public virtual Task AfterShownAsync(AXForm form)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null means no data semaphore for the control.
        /// </summary>
        protected internal virtual Func<Dictionary<int, object>, Task> DejSemaforData(IAXInteractive forControl, AXView view)
        {
            return null;
        }

        /// <summary>
        /// Default appearance value for the field.
        /// </summary>
        public virtual AXForm.AXInfoEnumType DejVzhledPrvku(DatovyObjekt data, string fieldName, AXDataComponent forControl)
        {
            return default;
        }
    }
}
