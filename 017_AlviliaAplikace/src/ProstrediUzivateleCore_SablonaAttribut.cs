/*
 * Converts the members of a DatovyObjekt that carry SablonaAttribute into an XML element and back,
 * and stores that element as a persisted template linked to a Uzivatel and a DataInfo type.
 * VemSablonuPodleObjektuInternal walks the object's class metadata and writes one child element
 * per marked member. It recurses into collections and writes each reference member as the
 * referenced object's Key, and VemSablonuPodleObjektu stores the result in XmlSablona.
 * NastavObjekt reverses this: it finds each child element's member by local name, converts the
 * text to the member's type and recurses into newly created collection items. Sablona exposes the
 * stored XML as text.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// atribut ktery rika co vypadne ven pro sablonu
    /// </summary>
    public class SablonaAttribute : Attribute
    {
        /// <summary>
        /// The attribute carries no data; both directions check only whether a member has it, so
        /// any member without it is neither written nor read.
        /// </summary>
        public SablonaAttribute() : base() { }
    }
    /// <summary>
    /// uzivatelska šablona
    /// </summary>
    [DataInfo("Šablona objektu")]
    public class SablonaObjektu : DatovyObjekt
    {
        public SablonaObjektu(Session session) : base(session) { }

        /// <summary>
        /// Overrides the base to return false, so template objects report that they do not generate
        /// a GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get => false;
        }

        Uzivatel _Uzivatel;
        [AXBindable("Uživatel")]
        [ExplicitLoading(1)]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>(ref _Uzivatel); }
            set { SetMemberValue(value, ref _Uzivatel); }
        }

        /// <summary>
        /// xml šblona, z toho pak jde vzit objekt
        /// </summary>
        System.Xml.Linq.XElement _XElement;
        /// <summary>
        /// The converter together with unlimited size keeps the whole element tree in one persisted
        /// value; the backing field is named _XElement while the property is XmlSablona.
        /// </summary>
        [AXBindable("XElement")]
        [ValueConverter(typeof(XMLConverter))]
        [Size(SizeAttribute.Unlimited)]
        public System.Xml.Linq.XElement XmlSablona
        {
            get { return GetMemberValue<System.Xml.Linq.XElement>(ref _XElement); }
            set { SetMemberValue(value, ref _XElement); }
        }

        /// <summary>
        /// v jaky druh objetu - data info datovyho typu
        /// </summary>
        DataInfo _TypObjektu;
        /// <summary>
        /// One end of the "DataInfo-Sablony" association, telling which DataInfo type the template
        /// applies to.
        /// </summary>
        [AXBindable("TypObjektu")]
        [Association("DataInfo-Sablony")]
        public DataInfo TypObjektu
        {
            get { return GetMemberValue<DataInfo>(ref _TypObjektu); }
            set { SetMemberValue(value, ref _TypObjektu); }
        }

        /// <summary>
        /// nastvení šablony
        /// </summary>
        /// <param name="data"></param>
        public void NastavObjekt(DatovyObjekt data)
        {
            // Applies the stored template; when XmlSablona is null nothing changes.
            NastavObjekt(data, XmlSablona);
        }

        /// <summary>
        /// Reads only the direct children of xml and skips any whose text, including nested text,
        /// is blank. Elements with no matching member, or whose member lacks SablonaAttribute, are
        /// ignored. An exception on one element is logged and the loop continues, so one bad value
        /// does not stop the rest.
        /// </summary>
        public void NastavObjekt(DatovyObjekt data, System.Xml.Linq.XElement xml)
        {
            if (data != null && xml != null)
            {
                foreach (var item in xml.Elements())
                {
                    string nazevMemberu = item.Name.LocalName;
                    string hodnotaMemberu = item.Value;
                    if (!string.IsNullOrWhiteSpace(hodnotaMemberu))
                    {
                        object vkladanaHodnota = null;
                        try
                        {
                            // Looks the member up by the element's local name, which matches the
                            // item.Name that VemSablonuPodleObjektuInternal writes.
                            var member = data.ClassInfo.GetMember(nazevMemberu);
                            if (member != null && member.HasAttribute(typeof(SablonaAttribute)))
                            {
                                if (member.IsCollection)
                                {
                                    if (member.GetValue(data) is XPBaseCollection col)
                                    {
                                        // Each nested element becomes a new object of the
                                        // collection's element type in the same session, is filled
                                        // recursively and is added. Existing items are kept, so
                                        // applying the template twice appends the items twice.
                                        foreach (var it in item.Elements())
                                        {
                                            var ifo = member.CollectionElementType.CreateNewObject(data.Session) as DatovyObjekt;
                                            if (ifo != null)
                                            {
                                                NastavObjekt(ifo, it);
                                            }
                                            col.BaseAdd(ifo);
                                        }
                                    }
                                }
                                else
                                {
                                    if (member.ReferenceType != null)
                                    {
                                        // Reference members are stored as their key text. For
                                        // example, "42" is converted to 42 and resolved with
                                        // GetObjectByKey in data.Session, while non-numeric text
                                        // throws and is logged.
                                        vkladanaHodnota = Convert.ChangeType(hodnotaMemberu, typeof(int));
                                        if (vkladanaHodnota is int)
                                        {
                                            vkladanaHodnota = data.Session.GetObjectByKey(member.MemberType, vkladanaHodnota);
                                        }
                                    }
                                    else if (member.MemberType.IsEnum)
                                    {
                                        vkladanaHodnota = Convert.ToInt32(hodnotaMemberu);
                                    }
                                    else
                                    {
                                        // Nullable members are converted to their underlying type,
                                        // and the invariant culture parses "1.5" the same on every
                                        // machine.
                                        vkladanaHodnota = Convert.ChangeType(hodnotaMemberu, Nullable.GetUnderlyingType(member.MemberType) ?? member.MemberType, System.Globalization.CultureInfo.InvariantCulture);
                                    }

                                    // A null result, for example a key that GetObjectByKey does
                                    // not find, leaves the member unchanged.
                                    if (vkladanaHodnota != null)
                                    {
                                        member.SetValue(data, vkladanaHodnota);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                        }
                    }
                }
            }
        }

        public void VemSablonuPodleObjektu(DatovyObjekt data)
        {
            XmlSablona = VemSablonuPodleObjektuInternal(data);
        }

        public System.Xml.Linq.XElement VemSablonuPodleObjektuInternal(DatovyObjekt data)
        {
            System.Xml.Linq.XElement xe = new System.Xml.Linq.XElement("data");
            if (data != null)
            {
                foreach (var item in data.ClassInfo.Members)
                {
                    if (item.HasAttribute(typeof(SablonaAttribute)))
                    {
                        var hodnota = item.GetValue(data);
                        if (item.IsCollection)
                        {
                            // The collection element is written even when it is empty, and items
                            // that are not DatovyObjekt are skipped.
                            if (item.GetValue(data) is System.Collections.IEnumerable ienu)
                            {
                                System.Xml.Linq.XElement xm = new System.Xml.Linq.XElement(item.Name);
                                foreach (var it in ienu)
                                {
                                    if (it is DatovyObjekt ido)
                                    {
                                        xm.Add(VemSablonuPodleObjektuInternal(ido));
                                    }
                                }
                                xe.Add(xm);
                            }
                        }
                        else
                        {
                            if (item.ReferenceType != null)
                            {
                                // Replaces the referenced object with its Key. If the value is
                                // null or not an AXDataObject it becomes null, and the member is
                                // then left out.
                                hodnota = (hodnota as Torravio.Framework.AXDataObject)?.Key;
                            }

                            // Null values are omitted entirely, so applying the template later
                            // leaves those members untouched.
                            if (hodnota != null)
                            {
                                if (hodnota.GetType().IsEnum)
                                {
                                    hodnota = (int)hodnota;
                                }
                                xe.Add(new System.Xml.Linq.XElement(item.Name, hodnota));
                            }
                        }
                    }
                }
            }

            return xe;
        }

        /// <summary>
        /// Read-only text view of XmlSablona; it is not persisted and is null when there is no
        /// template.
        /// </summary>
        [NonPersistent]
        [AXBindable("Šablona")]
        public string Sablona
        {
            get { return XmlSablona?.ToString(); }
        }
    }
}
