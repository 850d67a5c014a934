/*
 * Checked lookup that keeps a collection in step with a set of ticked keys of type C. When the
 * keys are written back, SetValue adds an item for each new key and removes items whose key is no
 * longer ticked. If D differs from C, the items are D objects linking to C through a member found
 * in the constructor. GetKeyOfCheckedObject reads keys the same way, so ticks match items.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Hledáček zakladající nebo mazající objekty typu D do kolekce objektů typu C v závislosti na zaškrtnutí.
    /// </summary>
    public class ZaskrtavaciHledacekInfo<C, D> : ZaskrtavaciZakladniHledacekInfo where C : DatovyObjekt where D : DatovyObjekt
    {
        private XPClassInfo classInfoC;
        private XPClassInfo classInfoD;
        /// <summary>
        /// The persistent property of D whose type is C. It is null when C and D are the same type
        /// or when D has no such property. If several properties match, the last one found is kept.
        /// </summary>
        private XPMemberInfo memberofCinD;

        public ZaskrtavaciHledacekInfo(IAXInteractive forControl, Func<AXValue, bool> lzeUpravovat = null) : base(forControl, lzeUpravovat)
        {
            classInfoC = DataSpace.Session.GetClassInfo<C>();
            // Metadata follow C, the type shown in the list.
            this._Metadata = SupervisorCore.GetMetadata(classInfoC.ClassType);
            classInfoD = DataSpace.Session.GetClassInfo<D>();
            if (typeof(C) != typeof(D))
            {
                foreach (XPMemberInfo info in classInfoD.PersistentProperties)
                {
                    if (info.MemberType == typeof(C))
                    {
                        memberofCinD = info;
                    }
                }
            }
        }

        protected override XPView DejDataSeznamu()
        {
            // Lists C objects rather than the base DataType, with the Oid and ascending ThisString
            // columns the base reader expects.
            XPView view = new XPView(DataSpace, this.classInfoC.ClassType)
            {
                Criteria = this.GetCriteria()
            };
            view.AddProperty("Oid", "Oid");
            view.AddProperty("ThisString", "ThisString", false, true, DevExpress.Xpo.SortDirection.Ascending);
            return view;
        }

        private C DejKategorii(IAXDataDescription data)
        {
            return data.GetDataObject(DataSpace) as C;
        }

        private D DejData(IAXDataDescription data)
        {
            return data.GetDataObject(DataSpace) as D;
        }

        /// <summary>
        /// Metoda /který je volán při změně kliceŠtítků.
        /// </summary>
        public override void SetValue(object data, string propertyName, object value)
        {
            if (data is IAXValueProvider && value is IEnumerable)
            {
                bool atLeastOneOfItemsChanged = false;
                IAXValueProvider vp = (IAXValueProvider)data;
                object cValue = vp.GetValue(propertyName);
                IEnumerable seznamOidůKategorií = (IEnumerable)value;
                if (cValue is XPBaseCollection)
                {
                    XPBaseCollection kolekce = (XPBaseCollection)cValue;
                    if (kolekce != null && seznamOidůKategorií != null)
                    {
                        // Key path used to match items. For example, with a link member named
                        // Kategorie and key Oid, it becomes Kategorie.Oid.
                        String cPropertyName = classInfoC.KeyProperty.Name;
                        if (memberofCinD != null)
                        {
                            cPropertyName = String.Format("{0}.{1}", memberofCinD.Name, cPropertyName);
                        }

                        if (kolekce != null)
                        {
                            // Each element is unboxed to int, so the value must be a sequence of
                            // int keys.
                            foreach (int oidÚkolu in seznamOidůKategorií)
                            {
                                kolekce.Filter = new BinaryOperator(cPropertyName, oidÚkolu);//zabraňuje vytvoření dvou stejných úkolů
                                if (kolekce.Count == 0)
                                {
                                    // Loads the C object. For a link collection a new D is created
                                    // and pointed at it, and that D is what gets added.
                                    object batbb = kolekce.Session.GetObjectByKey(this.classInfoC.ClassType, oidÚkolu);
                                    if (memberofCinD != null)
                                    {
                                        AXDataObject nObjekt = DataSpace.CreateObject(this.classInfoD.ClassType);
                                        nObjekt.SetMemberValue(memberofCinD.Name, batbb);
                                        batbb = nObjekt;
                                    }
                                    // A key with no matching C object adds nothing when items are
                                    // C objects. In the link case a D is still created and added.
                                    if (batbb != null)
                                    {
                                        kolekce.BaseAdd(batbb);
                                        atLeastOneOfItemsChanged = true;
                                    }
                                }
                                // The filter is cleared before the next key, because Count and the
                                // removal step below need the full collection.
                                kolekce.Filter = null;
                            }

                            //Kontrola prebytecneho badge a mazani
                            using (XPCollection bba = new XPCollection(kolekce, new NotOperator(new InOperator(cPropertyName, seznamOidůKategorií))))
                            {
                                // Items whose key is not ticked are gathered in a separate
                                // collection, built over kolekce with a NOT IN filter, and each
                                // one is removed from kolekce.
                                foreach (object b in bba)
                                {
                                    kolekce.BaseRemove(b);
                                    atLeastOneOfItemsChanged = true;
                                }
                            }
                        }
                    }

                    // Saving is forced only when SaveAfterChanged is set, data is an AXDataObject,
                    // and an item was actually added or removed.
                    if (this.SaveAfterChanged && data is AXDataObject && atLeastOneOfItemsChanged)
                    {
                        ((AXDataObject)data).ForceObjectSaving();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key of the C object an item stands for: through memberofCinD for D items, or
        /// the item's own key otherwise. It returns 0 when no object results. Items that are not
        /// data descriptions go to the base.
        /// </summary>
        public override Object GetKeyOfCheckedObject(Object item)
        {
            if (item is IAXDataDescription)
            {
                IAXDataDescription data;
                if (memberofCinD != null)
                {
                    data = ((IAXDataDescription)item).GetValue<C>(memberofCinD.Name) as IAXDataDescription;
                }
                else
                {
                    data = item as IAXDataDescription;
                }
                if (data != null)
                    return data.Key;
                else
                    return 0;
            }
            else
            {
                return base.GetKeyOfCheckedObject(item);
            }
        }
    }
}
