/*
 * Models one line of a loan-return protocol as a persisted data object, along with the rights and
 * validation classes tied to it through AXProxy. Each line points to its protocol and to a loan
 * line. It carries the returned amount, quantity, end engine hours, return date, a note and a
 * non-persisted include flag. The rights class locks the component lines of a set and decides
 * which of Mnozstvi or Vraceno can be edited, depending on whether the loan line is a service. The
 * validation class reacts to local edits by forcing the owning protocol to save and revalidate. It
 * also cascades the include flag and the returned amount from a set's own line to the lines of its
 * components.
 */
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek protokolu vrácení")]
    public class RadekProtokoluVraceni : DatovyObjekt
    {
        #region constructor
        public RadekProtokoluVraceni(DevExpress.Xpo.Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        #endregion

        #region members
        private ProtokolVraceniZapujcky _ProtokolVraceni;
        [DevExpress.Xpo.Association("ProtokolVraceni-Radky")]
        [Torravio.Framework.AXBindable("Protokol předání")]
        public ProtokolVraceniZapujcky ProtokolVraceni
        {
            get { return GetMemberValue(nameof(ProtokolVraceni), ref _ProtokolVraceni); }
            set { SetMemberValue(nameof(ProtokolVraceni), value, ref _ProtokolVraceni); }
        }

        private RadekZapujcky _RadekZapujcky;
        [Torravio.Framework.AXBindable("Řádek zápůjčky")]
        public RadekZapujcky RadekZapujcky
        {
            get { return GetMemberValue(nameof(RadekZapujcky), ref _RadekZapujcky); }
            set { SetMemberValue(nameof(RadekZapujcky), value, ref _RadekZapujcky); }
        }

        /// <summary>
        /// Not persisted, so the value exists only while the object is loaded. The validation class
        /// sets it to true automatically when Vraceno becomes positive.
        /// </summary>
        private bool _ZahrnoutDoProtokoluVrácení;
        [Torravio.Framework.AXBindable("Zahrnout do protokolu vrácení", ShortDisplayName = "Vráceno")]
        [DevExpress.Xpo.NonPersistent]
        public bool ZahrnoutDoProtokoluVrácení
        {
            get { return GetMemberValue(nameof(ZahrnoutDoProtokoluVrácení), ref _ZahrnoutDoProtokoluVrácení); }
            set { SetMemberValue(nameof(ZahrnoutDoProtokoluVrácení), value, ref _ZahrnoutDoProtokoluVrácení); }
        }

        private double _Vraceno;
        [Torravio.Framework.AXBindable("MJ vráceno", ShortDisplayName = "Vráceno")]
        public double Vraceno
        {
            get { return GetMemberValue(nameof(Vraceno), ref _Vraceno); }
            set { SetMemberValue(nameof(Vraceno), value, ref _Vraceno); }
        }

        private decimal _MotohodinyKonec;
        [Torravio.Framework.AXBindable("MotoHod konec")]
        [NeKopirovat]
        public decimal MotohodinyKonec
        {
            get { return GetMemberValue(nameof(MotohodinyKonec), ref _MotohodinyKonec); }
            set { SetMemberValue(nameof(MotohodinyKonec), value, ref _MotohodinyKonec); }
        }

        private DateTime? _DatumVratky;
        [Torravio.Framework.AXBindable("Vráceno dne")]
        [NeKopirovat]
        public DateTime? DatumVratky
        {
            get { return GetMemberValue(nameof(DatumVratky), ref _DatumVratky); }
            set { SetMemberValue(nameof(DatumVratky), value, ref _DatumVratky); }
        }

        private double _Mnozstvi;
        [Torravio.Framework.AXBindable("Množství", ShortDisplayName = "Mn")]
        public double Mnozstvi
        {
            get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        private string _Poznamka;
        [Torravio.Framework.AXBindable("Poznámka vrácení")]
        [DevExpress.Xpo.Size(1024)]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }
        #endregion
    }


    [Torravio.Framework.AXProxy(typeof(RadekProtokoluVraceni))]
    public class RadekProtokoluVraceniRights : PravaKDatum
    {
        #region constructor
        public RadekProtokoluVraceniRights(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }
        #endregion

        #region methods
        /// <summary>
        /// Starts from the base rights and can only turn them into ReadOnly for return lines. For
        /// any other data, or when data is null, the base result is returned unchanged.
        /// </summary>
        protected override Torravio.Framework.RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            Torravio.Framework.RightEnum dataRightEnum = base.GetDataRightEnum(propertyName, data);

            RadekProtokoluVraceni radekProtokoluVraceni = data as RadekProtokoluVraceni;
            if (radekProtokoluVraceni != null)
            {
                // A loan line whose RadekSady points to a different line is a component of a set.
                // Such a return line is read-only for every property, and this is checked before
                // the per-property rules so they cannot override it. A set's own line (RadekSady
                // equal to itself) and lines outside any set fall through.
                if (radekProtokoluVraceni.RadekZapujcky?.RadekSady != null && radekProtokoluVraceni.RadekZapujcky?.RadekSady != radekProtokoluVraceni.RadekZapujcky)
                {
                    return Torravio.Framework.RightEnum.ReadOnly;
                }

                // Mnozstvi is locked when the loan line is not a service. If RadekZapujcky is
                // null, the lifted comparison null == false is false, so the field keeps the base
                // right.
                if (propertyName == nameof(RadekProtokoluVraceni.Mnozstvi))
                {
                    if (radekProtokoluVraceni.RadekZapujcky?.JeSluzba == false)
                    {
                        dataRightEnum = Torravio.Framework.RightEnum.ReadOnly;
                    }
                }
                // Vraceno is the opposite case: it is locked for services, and ?? false treats a
                // missing loan line as not a service. For any present loan line, then, one of
                // Mnozstvi and Vraceno is locked and the other keeps the base right.
                if (propertyName == nameof(RadekProtokoluVraceni.Vraceno))
                {
                    if (radekProtokoluVraceni.RadekZapujcky?.JeSluzba ?? false)
                    {
                        dataRightEnum = Torravio.Framework.RightEnum.ReadOnly;
                    }
                }
            }

            return dataRightEnum;
        }
        #endregion
    }

    [Torravio.Framework.AXProxy(typeof(RadekProtokoluVraceni))]
    public class RadekProtokoluVraceniValidace : Alvilia.Aplikace.Validace<RadekProtokoluVraceni>
    {
        #region constructor
        public RadekProtokoluVraceniValidace(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }
        #endregion

        #region methods

        /// <summary>
        /// Only LocalChanged is handled; any other change reason does nothing.
        /// </summary>
        public override void OnChanged(RadekProtokoluVraceni data, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            switch (e.Reason)
            {
                case Torravio.Framework.IAXObjectChangedReasonEnum.LocalChanged:
                    {
                        // Every local edit of a line marks the owning protocol for saving and
                        // validation, so the protocol is saved and revalidated together with its
                        // edited line.
                        if (data.ProtokolVraceni != null)
                        {
                            data.ProtokolVraceni.ForceObjectSaving();
                            data.ProtokolVraceni.ForceObjectValidation();
                        }
                        if (e.PropertyName == nameof(RadekProtokoluVraceni.ZahrnoutDoProtokoluVrácení))
                        {
                            // Cascades only from a set's own line, where RadekSady equals the loan
                            // line itself; component lines and lines outside a set stop here. The
                            // component lines are looked up among the same protocol's Radky by set
                            // and by product.
                            if (data.RadekZapujcky.RadekSady != null && data.RadekZapujcky.RadekSady == data.RadekZapujcky)
                            {
                                // The component assignments run with validations suspended, and
                                // validations are resumed after the loop.
                                e.SuspendValidations();
                                foreach (PolozkaSady polozkaVSade in data.RadekZapujcky.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                {
                                    // Only the first protocol line that matches both set and
                                    // product receives the flag. Set items with a null Polozka, or
                                    // with no matching line in this protocol, are skipped.
                                    var radek = data.ProtokolVraceni.Radky.Where(x => x.RadekZapujcky.RadekSady == data.RadekZapujcky && x.RadekZapujcky.Produkt == polozkaVSade.Polozka).FirstOrDefault();
                                    if (radek != null)
                                    {
                                        radek.ZahrnoutDoProtokoluVrácení = data.ZahrnoutDoProtokoluVrácení;
                                    }
                                }
                                e.ResumeValidations();
                            }
                        }
                        if (e.PropertyName == nameof(RadekProtokoluVraceni.Vraceno))
                        {
                            // A positive returned amount means the line belongs in the protocol,
                            // so the flag is switched on. Zero or negative amounts leave the flag
                            // as it is; this branch never switches it off.
                            if (data.Vraceno > 0 && !data.ZahrnoutDoProtokoluVrácení)
                            {
                                data.ZahrnoutDoProtokoluVrácení = true;
                            }
                            if (data.RadekZapujcky.RadekSady != null && data.RadekZapujcky.RadekSady == data.RadekZapujcky)
                            {
                                e.SuspendValidations();
                                foreach (PolozkaSady polozkaVSade in data.RadekZapujcky.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                {
                                    var radek = data.ProtokolVraceni.Radky.Where(x => x.RadekZapujcky.RadekSady == data.RadekZapujcky && x.RadekZapujcky.Produkt == polozkaVSade.Polozka).FirstOrDefault();
                                    if (radek != null)
                                    {
                                        // The component amount is the set amount times the item's
                                        // quantity per set, rounded to three decimals. For
                                        // example, returning 2 sets whose item has Mnozstvi 1.5
                                        // gives 3 on the component line.
                                        radek.Vraceno = Torravio.Framework.AXMath.Round(data.Vraceno * polozkaVSade.Mnozstvi, 3);
                                    }
                                }
                                e.ResumeValidations();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Names the three properties this validator handles. A new collection is built on every
        /// read.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string> {   nameof(RadekProtokoluVraceni.ZahrnoutDoProtokoluVrácení),
                                                                                                                                                          nameof(RadekProtokoluVraceni.Vraceno),
                                                                                                                                                          nameof(RadekProtokoluVraceni.Mnozstvi),
                                                                                                                                                                   };
        #endregion
    }
}
