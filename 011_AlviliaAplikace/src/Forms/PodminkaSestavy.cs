/*
 * Represents one user-editable condition of a report filter over values of type T and turns it
 * into a DevExpress CriteriaOperator or an in-memory predicate. The chosen operator (TypOperatoru)
 * decides how many operand slots Hodnoty keeps, and every effective change to the operator, the
 * slot count or a slot value raises HodnotyZmeneny so the editors can be rebuilt. For the
 * JeJednimZ operator the slots are set aside and the SeznamHodnot text is parsed by
 * SeznamHodnotFiltru into an In criterion; other operators build a binary, function, null or
 * between criterion on Vyraz. When T is an AXDataObject, a mask property name redirects
 * comparisons to Vyraz.mask and takes that member from the chosen object. Criteria lets a
 * CustomCriteria handler replace the result, except in list mode, which PodporujeSeznam only
 * allows when no such handler is attached.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Podmínka pro sestavu
    /// </summary>
    /// <typeparam name="T">Datový typ, na kterém je podmínka definována</typeparam>
    public class PodminkaSestavy<T> : AXControl, IPodminkaSestavy, ISeznamHodnotPodminky
    {
        /// <summary>
        /// One boxed operand per slot; its length is driven by PocetHodnot, and operators read slot
        /// 0 and, for a range, slot 1.
        /// </summary>
        private List<object> Hodnoty = new List<object>();
        /// <summary>
        /// Backing field for FunkceHaving; null means no aggregate wrapping even in the Having
        /// variant.
        /// </summary>
        private Aggregate? _Aggregate;
        /// <summary>
        /// Backing field for TypOperatoru; it is written only by that setter, so slot resizing and
        /// change events always go through it.
        /// </summary>
        private OperatorPodminkyEnum _TypOperatoru;

        public PodminkaSestavy(AXForm form, string name = null)
            : base(form, name)
        {
            // Hodnoty starts empty, so the setter appends one default(T) and raises
            // HodnotyZmeneny.
            PocetHodnot = 1;
            // Date conditions switch to a range, and the operator setter grows the slots to two,
            // unless JeMezi is already the current operator.
            if (typeof(T) == typeof(DateTime))
            {
                TypOperatoru = OperatorPodminkyEnum.JeMezi;
            }
        }

        private bool JeDataObjekt
        {
            get
            {
                // True when T is AXDataObject or derives from it; this turns on mask-based member
                // comparison, list-property lookup and the Oid and not-null handling.
                return typeof(AXDataObject).IsAssignableFrom(Typ);
            }
        }

        /// <summary>
        /// Typ, na kterém je podmínka definována
        /// </summary>
        public Type Typ
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// Vybraná podmínka pro zahrnutí do výsledného filtru
        /// </summary>
        public bool Vybrana
        {
            // When false, both DejCriteria and the list path return null, so the condition adds
            // nothing to the filter.
            get;
            set;
        }

        /// <summary>
        /// Varianta podmínky
        /// </summary>
        public VariantaPodminkySestavyEnum Varianta
        {
            // With the Having variant the compared expression is wrapped in the FunkceHaving
            // aggregate, in both the slot path and the list path.
            get;
            set;
        }

        /// <summary>
        /// Funkce, která bude použita v případě varanty Having
        /// </summary>
        public Aggregate? FunkceHaving
        {
            get
            {
                return _Aggregate;
            }
            set
            {
                _Aggregate = value;
            }
        }

        /// <summary>
        /// Maska zobrazeného textu
        /// </summary>
        /// <returns>Text masky</returns>
        public override string GetMask()
        {
            // Pokud je zadána maska v konstruktoru, potom bude použita.
            // V opačném případě se použije maska z designeru.
            if (!string.IsNullOrWhiteSpace(this.Mask))
            {
                return Mask;
            }
            else
            {
                // The ?. only covers missing metadata; a null or blank result is later replaced by
                // ThisString in DejCriteria.
                if (JeDataObjekt)
                {
                    // pokud tato podmínka pracuje s objektem
                    // potom bude maskou vždy zobrazovaný název
                    return SupervisorCore.GetMetadata(Typ)?.DisplayProperty.Name;
                }
                else
                {
                    return base.GetMask();
                }
            }
        }

        /// <summary>
        /// Příznak, zda je prováděna fake kontrola pro využití listView
        /// </summary>
        public bool FakedataObject { get; set; }

        /// <summary>
        /// Super filtr
        /// </summary>
        public CriteriaOperator Criteria
        {
            get
            {
                // List mode skips the CustomCriteria event; PodporujeSeznam refuses list mode
                // while a handler is attached, so a handler never receives an In criterion.
                if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
                {
                    return DejCriteria();
                }
                else
                {
                    CriteriaOperator criteriaOperator = null;
                    criteriaOperator = DejCriteria();

                    // vše obslouží custom criteria
                    CustomCriteriaEventArgs args = new CustomCriteriaEventArgs();
                    // The handler may replace the criterion or set it to null; whatever it leaves
                    // in args.Criteria is returned.
                    args.Criteria = criteriaOperator;
                    OnCustomCriteria(this, args);
                    return args.Criteria;
                }
            }
        }

        /// <summary>
        /// Predikát sestavený z výsledného filtru
        /// </summary>
        public Func<T, bool> FukcePodminky
        {
            get
            {
                // Rebuilt from Criteria on every read, so it follows the current values; DataSpace
                // must be an XPO Session or the cast throws InvalidCastException.
                return AXExtensionsCore.CreatePredicate<T>(Criteria, (Session)DataSpace, false);
            }
        }

        /// <summary>
        /// Operátor aktuální podmínky
        /// </summary>
        public OperatorPodminkyEnum TypOperatoru
        {
            get
            {
                return _TypOperatoru;
            }
            set
            {
                // Assigning the current operator again changes no slots and raises no event.
                if (_TypOperatoru == value)
                {
                    return;
                }
                OperatorPodminkyEnum oldvalue = _TypOperatoru;
                // Stored before the slot count is worked out, because the PocetHodnot getter and
                // setter read the current operator; once JeJednimZ is left, PocetHodnot goes back
                // to Hodnoty.Count.
                _TypOperatoru = value;
                // List mode leaves the Hodnoty slots untouched, so they come back when the
                // operator is switched away, and only notifies listeners.
                if (value == OperatorPodminkyEnum.JeJednimZ)
                {
                    OnHodnotyZmeneny(this, EventArgs.Empty);
                    return;
                }

                // Slots per operator: JeMezi needs two bounds, the two null tests none, every
                // other operator one. For example ZacinaNa to JeMezi goes from 1 to 2 slots, and
                // the PocetHodnot setter raises the event.
                int pochodnot;
                if (_TypOperatoru == OperatorPodminkyEnum.JeMezi)
                {
                    pochodnot = 2;
                }
                else if (_TypOperatoru == OperatorPodminkyEnum.JePrazna || _TypOperatoru == OperatorPodminkyEnum.NeniPrazdna)
                {
                    pochodnot = 0;
                }
                else
                {
                    pochodnot = 1;
                }

                if (pochodnot != PocetHodnot)
                {
                    this.PocetHodnot = pochodnot;
                }
                else
                {
                    // Pokud je změnen operátor na jiný je třeba vyvolat událost aby došlo k aktualizaci hodnot i v případě,
                    // že zůstal jen jeden datový prvek. Například jsme začali s operátorem ZACINASE a následně to změnili na OBSAHUJE.
                    // Událost se vyvolává pro DataObjekty nebo při přechodu z operátoru Je jedním z.
                    if (typeof(AXDataObject).IsAssignableFrom(this.Typ) || oldvalue == OperatorPodminkyEnum.JeJednimZ)
                    {
                        OnHodnotyZmeneny(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Příznak, zda u podmínky lze nabízet seznam hodnot jako druhou možnost vyhledávání.
        /// </summary>
        public bool PovolitSeznam { get; set; } = true;

        /// <summary>
        /// Počet hodnot filtru
        /// </summary>
        public int PocetHodnot
        {
            get
            {
                // List mode always reports a single slot, the list text, however many values
                // Hodnoty holds.
                if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
                {
                    return 1;
                }
                else
                {
                    // Boolean conditions report zero slots outside list mode, whatever Hodnoty
                    // contains.
                    if (typeof(T) == typeof(bool))
                    {
                        return 0;
                    }
                    else
                    {
                        return Hodnoty.Count;
                    }
                }
            }
            set
            {
                // Negative values and the current count are ignored. Shrinking removes from the
                // end, so slot 0 keeps its value; growing appends default(T), which is null for
                // reference types and keeps DejCriteria from building until the slot is filled.
                // Example: 1 to 2 appends one default(T); 2 to 0 removes index 1, then index 0.
                if (value >= 0 && value != PocetHodnot)
                {
                    if (value < PocetHodnot)
                    {
                        for (int i = PocetHodnot - 1; i >= value; i--)
                        {
                            Hodnoty.RemoveAt(i);
                        }
                    }
                    if (value > PocetHodnot)
                    {
                        int adds = value - PocetHodnot;
                        for (int i = 0; i < adds; i++)
                        {
                            Hodnoty.Add(default(T));
                        }
                    }
                    // Raised once per effective resize, after whichever branch ran.
                    OnHodnotyZmeneny(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Vrací hodnotu na pozici
        /// </summary>
        /// <param name="i">Index</param>
        /// <returns>Platná hodnota</returns>
        public T this[int i]
        {
            get
            {
                // Reads through the interface so list mode is respected; a stored value that is
                // not a T, such as null, yields default(T).
                var value = ((IPodminkaSestavy)this).DejHodnotu(i);
                if (value is T t) return t;
                else return default(T);
            }
            set
            {
                ((IPodminkaSestavy)this).NastavHodnotu(i, value);
            }
        }
        protected virtual void OnHodnotyZmeneny(object sender, EventArgs e)
        {
            if (HodnotyZmeneny != null)
            {
                HodnotyZmeneny(sender, e);
            }

        }
        object IPodminkaSestavy.DejHodnotu(int i)
        {
            // In list mode only index 0 exists and returns the raw SeznamHodnot text; every other
            // index gives null.
            if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
            {
                if (i == 0)
                {
                    return SeznamHodnot;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Indexes past the end give null instead of throwing, so slot 1 can be read for
                // one-operand operators.
                if (i < Hodnoty.Count)
                {
                    return Hodnoty[i];
                }
                else
                {
                    return null;
                }
            }
        }
        void IPodminkaSestavy.NastavHodnotu(int i, object value)
        {
            if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
            {
                // Only index 0 is writable in list mode; a non-string value becomes null through
                // the as cast, and the event fires only when the text changes.
                if (i == 0 && SeznamHodnot != value as string)
                {
                    SeznamHodnot = value as string;
                    OnHodnotyZmeneny(this, EventArgs.Empty);
                }
            }
            else
            {
                // Replaces an existing slot or appends when i equals the count; any larger index
                // is ignored. Example: with two slots, i = 2 appends a third and i = 4 does
                // nothing.
                if (i < Hodnoty.Count)
                {
                    if (Hodnoty[i] != value)
                    {
                        Hodnoty[i] = value;
                        OnHodnotyZmeneny(this, new EventArgs());
                    }
                }
                else if (Hodnoty.Count == i)
                {
                    Hodnoty.Add(value);
                    OnHodnotyZmeneny(this, new EventArgs());
                }
            }
        }
        public event EventHandler HodnotyZmeneny;

        /// <summary>
        /// Hodnota, kterou bude výsledný superfiltr používat v případě, že už neřeší operátory
        /// </summary>
        public T Value
        {
            get
            {
                // Reads slot 0 through the typed indexer, which already maps values that are not a
                // T to default(T).
                if (this[0] == null)
                {
                    return default(T);
                }
                return this[0];
            }
        }


        /// <summary>
        /// Builds the criterion from the current state. A given propertyname replaces Vyraz as the
        /// compared expression and skips the GetDate wrapping, mask handling, Having aggregate and
        /// fake-object steps; valueConverter is applied to each operand after mask extraction.
        /// </summary>
        public CriteriaOperator DejCriteria(string propertyname = null, Func<object, object> valueConverter = null)
        {
            if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
            {
                return DejCriteriaSeznamInternal(propertyname, propertyname != null, valueConverter);
            }

            CriteriaOperator criteriaOperator = null;
            if (Vybrana)
            {

                // Every slot must be filled, so one empty slot, such as an unset upper bound,
                // makes the condition return null. With no slots, as for the null tests, the check
                // passes; DateTime slots start as DateTime.MinValue, not null, so they always
                // pass.
                if (Hodnoty.TrueForAll(x => x != null))
                {

                    CriteriaOperator property;
                    string mask = null;
                    // Null tests check the expression itself and never use an operand or a member
                    // mask.
                    bool nullovyOperator = TypOperatoru == OperatorPodminkyEnum.JePrazna || TypOperatoru == OperatorPodminkyEnum.NeniPrazdna;
                    if (propertyname != null)
                    {
                        property = CriteriaOperator.Parse(propertyname);
                    }
                    else
                    {
                        string vyraz = Vyraz;
                        if (typeof(T) == typeof(DateTime))
                        {
                            // Dates are compared on the date part only, matching the list path,
                            // where SeznamHodnotFiltru truncates parsed dates with .Date.
                            vyraz = $"GetDate({vyraz})";
                        }
                        property = CriteriaOperator.Parse(vyraz);
                        if (JeDataObjekt)
                        {
                            // Defaults to GetMask, or ThisString when that is blank. Equality and
                            // null tests then clear the mask so the whole object is compared with
                            // the object in the slot; other operators compare Vyraz.mask with that
                            // member's value.
                            mask = string.IsNullOrWhiteSpace(GetMask()) ? "ThisString" : GetMask();
                            if (Varianta == VariantaPodminkySestavyEnum.Where)
                            {
                                // pokud není mask, nýbrž jen uživatel bude vybírat jen z ověřených dat, to znamená
                                // že je vybrán jen jeden záznam z Lookup nadřazeného datového objektu, a pokud podmínka není typu Like, Is Null, Not Null
                                if (TypOperatoru == OperatorPodminkyEnum.RovnaSe || TypOperatoru == OperatorPodminkyEnum.NeRovnaSe || nullovyOperator)
                                {
                                    mask = null;
                                }
                                else
                                {
                                    property = DejVyraz(mask);
                                }
                            }
                            else
                            {
                                if (TypOperatoru == OperatorPodminkyEnum.RovnaSe || TypOperatoru == OperatorPodminkyEnum.NeRovnaSe || nullovyOperator)
                                {
                                    mask = null;
                                }
                                else
                                {
                                    property = DejVyraz(mask);
                                }
                            }
                        }
                        if (Varianta == VariantaPodminkySestavyEnum.Having)
                        {
                            if (FunkceHaving != null)
                            {
                                // Aggregates the compared expression with the chosen function and
                                // no collection operand, so a Having filter compares the
                                // aggregated value.
                                property = new AggregateOperand(null, property, (Aggregate)FunkceHaving, null);
                            }
                        }
                        if (FakedataObject && !nullovyOperator)
                        {
                            // pokud se jedná o fakedataObject, která nemá null nebo not null podmínku
                            // potom podmínka hledá zda je fake objekt null nebo not null
                            if (TypOperatoru == OperatorPodminkyEnum.RovnaSe || TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                            {
                                // Equality and inequality compare the fake object's Oid; other
                                // operators compare Vyraz.mask. The criterion is seeded with
                                // "Vyraz is not null", so each case of the switch below is ANDed
                                // onto that seed.
                                mask = "Oid";
                            }
                            property = CriteriaOperator.Parse(Vyraz + "." + mask);
                            criteriaOperator = new NullOperator(CriteriaOperator.Parse(Vyraz)).Not();
                        }

                    }

                    // Operands are resolved with the same mask as the expression, so an object in
                    // a slot becomes its member value; value2 is read for every operator but only
                    // JeMezi uses it.
                    object value1 = DejHodnotu(0, mask);
                    if (valueConverter != null)
                    {
                        value1 = valueConverter(value1);
                    }
                    object value2 = DejHodnotu(1, mask);
                    if (valueConverter != null)
                    {
                        value2 = valueConverter(value2);
                    }
                    // Each case combines with &=: it is ANDed onto the not-null seed when the
                    // fake-object step set one, and otherwise criteriaOperator is still null and
                    // the result is just the new operator.
                    switch (TypOperatoru)
                    {
                        case OperatorPodminkyEnum.RovnaSe:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.Equal);
                            break;
                        case OperatorPodminkyEnum.NeRovnaSe:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.NotEqual);
                            break;
                        case OperatorPodminkyEnum.JeVetsi:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.Greater);
                            break;
                        case OperatorPodminkyEnum.JeVetsiRovno:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.GreaterOrEqual);
                            break;
                        case OperatorPodminkyEnum.JeMensi:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.Less);
                            break;
                        case OperatorPodminkyEnum.JeMensiRovno:
                            criteriaOperator &= new BinaryOperator(property, new OperandValue(value1), BinaryOperatorType.LessOrEqual);
                            break;
                        case OperatorPodminkyEnum.ZacinaNa:
                            criteriaOperator &= new FunctionOperator(FunctionOperatorType.StartsWith, property, new OperandValue(value1));
                            break;
                        case OperatorPodminkyEnum.Obsahuje:
                            criteriaOperator &= new FunctionOperator(FunctionOperatorType.Contains, property, new OperandValue(value1));
                            break;
                        case OperatorPodminkyEnum.Neobsahuje:
                            // Neobsahuje is the negated Contains, not a function of its own.
                            criteriaOperator &= new FunctionOperator(FunctionOperatorType.Contains, property, new OperandValue(value1)).Not();
                            break;
                        case OperatorPodminkyEnum.JePrazna:
                            criteriaOperator &= new NullOperator(property);
                            break;
                        case OperatorPodminkyEnum.NeniPrazdna:
                            criteriaOperator &= new NullOperator(property).Not();
                            break;
                        case OperatorPodminkyEnum.JeMezi:
                            criteriaOperator &= new BetweenOperator(property, new OperandValue(value1), new OperandValue(value2));
                            break;
                    }
                }
            }

            return criteriaOperator;
        }

        /// <summary>
        /// Criteria-language expression of the filtered property path, settable only from inside
        /// the assembly.
        /// </summary>
        public string Vyraz { get; internal set; }

        /// <summary>
        /// Raw list text for JeJednimZ, written only through slot 0 of NastavHodnotu.
        /// </summary>
        public string SeznamHodnot { get; private set; }

        /// <summary>
        /// Property of a data-object T that list values are matched against; when null, Mask is
        /// used, and then the attribute lookup in SeznamHodnotFiltru.
        /// </summary>
        public string VlastnostSeznamu { get; set; }

        public string NapovedaSeznamu
        {
            get
            {
                // DejVlastnost throws FormatException when no property can be found, so this
                // getter can throw for data objects.
                string vlastnost = JeDataObjekt ? SeznamHodnotFiltru.DejVlastnost(Typ, VlastnostSeznamu ?? Mask).Name : null;
                return (vlastnost == null ? "" : $"Hodnoty: {vlastnost}. ") + "Hodnoty oddělujte středníkem (;). Text obsahující středník uzavřete do uvozovek.";
            }
        }

        /// <summary>
        /// List mode needs PovolitSeznam and no CustomCriteria handler, because Criteria does not
        /// pass list criteria through that handler.
        /// </summary>
        public bool PodporujeSeznam => PovolitSeznam && CustomCriteria == null;

        /// <summary>
        /// Builds "property In (values)" from SeznamHodnot. explicitniVlastnost is true when the
        /// caller passed its own path; then the path is used as given, and the Having and
        /// fake-object wrapping are skipped.
        /// </summary>
        private CriteriaOperator DejCriteriaSeznamInternal(string vyraz, bool explicitniVlastnost, Func<object, object> converter)
        {
            // Unselected conditions return null before any parsing, so an invalid list does not
            // throw.
            if (!Vybrana)
            {
                return null;
            }

            try
            {
                if (!PodporujeSeznam)
                {
                    throw new FormatException("Tento filtr nepodporuje operátor Je jedním z.");
                }

                Type propertyType = Typ;
                string property = vyraz ?? Vyraz;
                if (JeDataObjekt)
                {
                    // Data objects are matched on one of their properties: values are parsed to
                    // its type, and its name is appended to the path. Example: Vyraz "Zakazka"
                    // with field "Cislo" gives "Zakazka.Cislo"; Vyraz "This" in any case gives
                    // just "Cislo".
                    PropertyInfo field = SeznamHodnotFiltru.DejVlastnost(Typ, VlastnostSeznamu ?? Mask);
                    propertyType = field.PropertyType;
                    if (!explicitniVlastnost)
                    {
                        property = property.Equals("This", StringComparison.OrdinalIgnoreCase) ? field.Name : property + "." + field.Name;
                    }
                }

                // Parses and de-duplicates the list; an empty or malformed list throws
                // FormatException.
                object[] values = SeznamHodnotFiltru.Preved(SeznamHodnot, propertyType);
                if (converter != null)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = converter(values[i]);
                    }
                }

                CriteriaOperator propertyCriteria = CriteriaOperator.Parse(property);
                // Nullable is unwrapped first, so both DateTime and DateTime? are compared on the
                // date part.
                if ((Nullable.GetUnderlyingType(propertyType) ?? propertyType) == typeof(DateTime))
                {
                    propertyCriteria = new FunctionOperator(FunctionOperatorType.GetDate, propertyCriteria);
                }

                if (!explicitniVlastnost && Varianta == VariantaPodminkySestavyEnum.Having && FunkceHaving != null)
                {
                    propertyCriteria = new AggregateOperand(null, propertyCriteria, (Aggregate)FunkceHaving, null);
                }

                CriteriaOperator result = new InOperator(propertyCriteria, Array.ConvertAll(values, value => new OperandValue(value)));
                if (FakedataObject && JeDataObjekt && !explicitniVlastnost)
                {
                    // Same not-null guard as the slot path, placed in front of the In.
                    result = new NullOperator(CriteriaOperator.Parse(vyraz ?? Vyraz)).Not() & result;
                }

                return result;
            }
            catch (FormatException e)
            {
                // Any FormatException, including those from parsing, is rethrown with the caption,
                // or the name when there is no caption, so the user can see which filter failed;
                // the original stays as the inner exception.
                throw new FormatException($"Filtr „{Caption ?? Name}“: {e.Message}", e);
            }
        }

        protected virtual void OnCustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (CustomCriteria != null)
            {
                CustomCriteria(sender, e);
            }

        }
        /// <summary>
        /// CustomCriteria post-processes criteria outside list mode; CustomLookupCriteria is raised
        /// only by GetLookupCriteria.
        /// </summary>
        public event CustomCriteriaHandler CustomCriteria;
        public event CustomCriteriaHandler CustomLookupCriteria;

        private CriteriaOperator DejVyraz(string mask)
        {
            // pokud je zadaný výraz, ale zeptáme se na vlastnost, tak výraz musíme správně zstavit pro vlastnost
            // například výraz = Zakazka a my si chceme zpytat vlastnost Partner, tak musíme vytvořit správný výraz
            if (!string.IsNullOrWhiteSpace(Vyraz) && JeDataObjekt && mask != null)
            {
                return CriteriaOperator.Parse(Vyraz + "." + mask);
            }
            else
            {
                return CriteriaOperator.Parse(Vyraz);
            }
        }

        /// <summary>
        /// Reads a slot and, for data-object conditions with a mask, turns it into the value
        /// compared against Vyraz.mask. A chosen object yields its mask member; typed text under a
        /// range or ordering operator is converted to the mask property's type when that type
        /// counts as numeric, e.g. "42" for an int member becomes 42, so the comparison is numeric
        /// and not textual. Anything else is returned unchanged.
        /// </summary>
        private object DejHodnotu(int i, string mask = null)
        {
            object value = ((IPodminkaSestavy)this).DejHodnotu(i);
            if (JeDataObjekt && mask != null)
            {
                if (value is AXDataObject o)
                {
                    return o.GetMemberValue(mask);
                }
                else if (value is string s)
                {
                    if (// toto vše probíhá jen pokud filtr pracuje s tímto operátorem, jinak vracíme value
                        TypOperatoru == OperatorPodminkyEnum.JeMezi || TypOperatoru == OperatorPodminkyEnum.JeVetsi || TypOperatoru == OperatorPodminkyEnum.JeVetsiRovno || TypOperatoru == OperatorPodminkyEnum.JeMensi || TypOperatoru == OperatorPodminkyEnum.JeMensiRovno)
                    {
                        // The mask is looked up as a direct public property of T; a dotted path
                        // finds nothing and leaves the text as it is.
                        Type type = typeof(T).GetProperty(mask)?.PropertyType;
                        if (type != null)
                        {
                            if (type.ToBaseTypeIfNullable().IsNumeric())
                            {
                                return System.ComponentModel.TypeDescriptor.GetConverter(type.ToBaseTypeIfNullable()).ConvertFromString(s);
                            }

                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Readable summary of the condition; data-object values are resolved with the designer
        /// Mask rather than GetMask, and operators without a case return null.
        /// </summary>
        public override string ToString()
        {
            if (TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
            {
                return string.Format("{0} je jedním z {1}", GetCaption(), SeznamHodnot);
            }

            object value1 = DejHodnotu(0, Mask);
            object value2 = DejHodnotu(1, Mask);
            switch (TypOperatoru)
            {
                case OperatorPodminkyEnum.RovnaSe:
                    return string.Format("{0} = {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.NeRovnaSe:
                    return string.Format("{0} != {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.JeVetsi:
                    return string.Format("{0} > {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.JeVetsiRovno:
                    return string.Format("{0} >= {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.JeMensi:
                    return string.Format("{0} < {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.JeMensiRovno:
                    return string.Format("{0} <= {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.ZacinaNa:
                    return string.Format("{0} začíná na {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.Obsahuje:
                    return string.Format("{0} obsahuje {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.Neobsahuje:
                    return string.Format("{0} neobsahuje {1}", GetCaption(), value1);
                case OperatorPodminkyEnum.JePrazna:
                    return string.Format("{0} je prazdný", GetCaption(), value1);
                case OperatorPodminkyEnum.JeMezi:
                    return string.Format("{0} je mezi {1} a {2}", GetCaption(), value1, value2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Raises CustomLookupCriteria with a new args object and returns what is left in it; no
        /// operator or slot values are involved.
        /// </summary>
        public CriteriaOperator GetLookupCriteria()
        {
            CustomCriteriaEventArgs args = new CustomCriteriaEventArgs();

            if (CustomLookupCriteria != null)
            {
                CustomLookupCriteria(this, args);
            }

            return args.Criteria;
        }

        /// <summary>
        /// The interface gets the raw designer mask from the base control, bypassing the GetMask
        /// override and its metadata fallback.
        /// </summary>
        string IPodminkaSestavy.Mask
        {
            get { return base.Mask; }
        }
    }
}
