using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms.VisualStyles;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.DB;
using System.Collections;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Filter panel: condition fields that can be switched on, a current criterion, and named
    /// filters that are saved as one string.
    /// </summary>
    public class FiltrControl : AXControl, IAXNamedFiltersProvider, IAXFormProvider 
    {
    	/// <summary>
        /// Typovaný <c>XPCollection</c> pro získání nutných informaci o typu pole
        /// </summary>
    	private object fakedata;
        
        /// <summary>
        /// Allows a subscriber to change or replace the final criterion in DejFiltrDat.
        /// </summary>
        public event CustomCriteriaHandler CustomFiltr;

        //Private collections

        private Dictionary<AXControl, bool> Podminky = new Dictionary<AXControl, bool>();
        /// <summary>
        /// Names are keys, so duplicate names are rejected when added or renamed.
        /// </summary>
        private Dictionary<string, CriteriaOperator> PojmenovaneFiltry = new Dictionary<string, CriteriaOperator>();

        
        /// <summary>
        /// Typ filtrovaného objektu.
        /// </summary>
        public Type FilterType;

        /// <summary>
        /// Control pro zadávání filtrů. Při nastavení <c>Filtr</c> se mu předá aktuální kritérium.
        /// </summary>
        
        [SerializableByName]
        public IAXCriteriaProvider CriteriaControl { get => _CriteriaControl; set => _CriteriaControl = value; }
        private IAXCriteriaProvider _CriteriaControl;

        /// <summary>
        /// Aktuální fitr
        /// </summary>
        public CriteriaOperator Filtr { get => _Filtr; set 
            {
                // Setting the filter also pushes it into the selected named filter and the
                // criteria control, then updates the caption; null clears the caption.
                _Filtr = value;
                if(SelectedNamedFilter != null)
                    SelectedNamedFilter.SetFilter(value);
                if(CriteriaControl != null)
                    CriteriaControl.Criteria = value;

                if(value == null)
                {
                    CaptionBase = null;
                }
                else
                {
                    CaptionBase = value.LegacyToString();
                }
            } 
        }
        private CriteriaOperator _Filtr;

        private AXNamedFilter _SelectedNamedFilter;

        /// <summary>
        /// Panel s controly podmínek, ze kterých se sestavuje filtr.
        /// </summary>
        private AXPane _PanelParametru;

        /// <summary>
        /// Backing field read and written through GetMemberValue and SetMemberValue, so binding and
        /// serialization see the same value.
        /// </summary>
        private bool _AutomatickyAplikovatFiltr;

    	static FiltrControl()
        {
            // The static constructor registers the control type once, before the first instance is
            // made.
            DataFieldsColl.RegisterAXControl(typeof(FiltrControl));
        }

        public FiltrControl(AXForm form, String name = null) : base(form, name)
        {
        }

        [AXBindable("AutomatickyAplikovatFiltr")]
        [AXSerializable]
        public bool AutomatickyAplikovatFiltr
        {
            get => GetMemberValue<bool>("AutomatickyAplikovatFiltr",ref _AutomatickyAplikovatFiltr);
            set => SetMemberValue<bool>("AutomatickyAplikovatFiltr",value,ref _AutomatickyAplikovatFiltr);
        }

        public override bool IsLoadedAfterDeserialized
        {
            get
            {
                return true;
            }
        }

        protected override void Init()
        {
            base.Init();

            Caption = "Filtr není aplikován";
        }

        /// <summary>
        /// Metoda, která se volá pro získání filtru. Sestaví filtr ze zapnutých podmínek a aktuálního filtru
        /// a umožní jeho úpravu událostí <c>CustomFiltr</c>.
        /// </summary>
        /// <returns></returns>
        public virtual CriteriaOperator DejFiltrDat()
        {
            // Starts with null; combining with &= ignores a null side, so with no active condition
            // c stays null.
            CriteriaOperator c = null;

            foreach (var p in Podminky)
            {
                // Only conditions that are switched on and have a field name are added; each one
                // becomes an equality on that field, joined with AND.
                if (p.Value && ((AXDataComponent)p.Key).FieldName != null)
                {
                    c &= new BinaryOperator(((AXDataComponent)p.Key).FieldName, ((AXDataComponent)p.Key).Data);
                }
            }

            CustomCriteriaEventArgs t = new CustomCriteriaEventArgs();

            // Conditions are joined with AND to the current Filtr; the result is null if both are
            // null.
            t.Criteria = c & Filtr; 

            if (CustomFiltr != null)
            {
                // The handler may replace t.Criteria, and whatever it leaves there is returned.
                CustomFiltr(this, t);
            }

            return t.Criteria;
        }

        /// <summary>
        /// Zapne podminku hledavou podle jména podminky control
        /// </summary>
        /// <param name="nazev">Název podminky</param>
        public void VyberPodminku(String nazev)
        {
            // Conditions are matched by control Name; an unknown name is ignored.
            AXControl c = Podminky.Keys.FirstOrDefault(x => x.Name == nazev);
            if (c != null)
            {
                Podminky[c] = true;
            }
        }

        /// <summary>
        /// Vypne podminku hledavou podle jména podminky
        /// </summary>
        /// <param name="nazev">Název podminky</param>
        public void OdeberPodminku(String nazev)
        {
            AXControl c = Podminky.Keys.FirstOrDefault(x => x.Name == nazev);
            if (c != null)
            {
                Podminky[c] = false;
            }
        }

        /*
         * NamedCriteria
         */
        
        /// <summary>
        /// Serializace pojmenovaných filtrů ve tvaru "název;filtr;název;filtr".
        /// </summary>
        [AXSerializable]
        public string SerializacePojmenovanychFiltru
        {
            set
            {
                // Old named filters are cleared even when the new value is null.
                PojmenovaneFiltry.Clear();
                if (value is null)
                    return;
                // Names and filters alternate; empty entries are dropped, and an odd count leaves
                // the last entry unpaired and skipped. A name or criterion holding ';' would split
                // wrongly.
                String[] x = value.Split(new string[]{";"}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < x.Length/2; i++)
                {
                    // Duplicate names throw here, because Add does not replace.
                    PojmenovaneFiltry.Add(x[2*i],CriteriaOperator.Parse(x[2*i+1]));
                }
                
                if (Form is FormCiselnik)
                    ((FormCiselnik)Form).UpdateTlacitkoFiltrovat();
            }
            get
            {
                // Joins pairs with ';'; for two filters A and B the result is "A;critA;B;critB".
                // With no filters the result is null, not an empty string.
                return PojmenovaneFiltry.Aggregate<KeyValuePair<string, CriteriaOperator>, string>(null,
                    (x,y) => $"{x}{(x == null? null: ";")}{y.Key};{y.Value}");
            }
        }

		public object DejFakeData()
		{
			// Made once and cached; the type is taken from the criteria collection when FilterType
			// is not set. LoadingEnabled false keeps the collection from reading data, so it only
			// describes the type.
			if (fakedata == null)
			{
				if (FilterType == null && CriteriaControl is AXCollection && ((AXCollection)CriteriaControl).DataMemberInfo.CollectionType != null)
					FilterType = ((AXCollection)CriteriaControl).DataMemberInfo.CollectionType;
				fakedata = (FilterType != null) ? new XPCollection(FilterType) { LoadingEnabled = false } : null;
			}
			return fakedata;
		}
		
        /*
         * Práce s pojmenovanými filtry
         */
        
        /// <summary>
        /// Přidá pojmenovaný filtr.
        /// </summary>
        /// <param name="filtr">filtr</param>
        /// <param name="nazev"></param>
        /// <returns>Název přidaného filtru, nebo null pokud nebyl přidán.</returns>
        public String PridejPojmenovanyFiltr(CriteriaOperator filtr, String nazev = null)
        {
            // A null filter is not added and returns null.
            if (object.Equals(filtr, null))
                return null;

            // The default name is numbered from the count, e.g. with 2 filters it is "Pojmenovaný
            // filtr 3"; if that name already exists, the user gets a message and nothing is added.
            if (nazev == null)
                nazev = "Pojmenovaný filtr " + (PojmenovaneFiltry.Count + 1);

            if (PojmenovaneFiltry.ContainsKey(nazev))
            {
                Torravio.Framework.SupervisorCore.ShowDialogMessage(Jazyk.Filtr_s_tímto_názven_již);
                return null;
            }
            else
            {
                PojmenovaneFiltry.Add(nazev, filtr);
            }

            return nazev;
        }

        /// <summary>
        /// Změní jméno a filtr předempojmenovaného filtru.
        /// </summary>
        /// <param name="nazev">Jméno filtru, který má být změněn.</param>
        /// <param name="novyNazev">Nové jméno filtru. Pokud je <code>null</code> zůstane beze změny.</param>
        /// <param name="filtr">Nový filtr. Pokud je <code>null</code>, nic se nezmění.</param>
        /// <returns> False, pokud nezměněno, jinak true</returns>
        public bool ZmenPojmenovanyFiltr(string nazev, string novyNazev, CriteriaOperator filtr)
        {
            // Fails on an empty name, a null filter or an unknown name; a null filter is never
            // accepted, despite the parameter description.
            if (string.IsNullOrWhiteSpace(nazev) || object.Equals(filtr, null) || !PojmenovaneFiltry.ContainsKey(nazev))
                return false;

            // A rename to a free name removes the old entry and adds the new one, so its place in
            // the serialized order changes.
            if (novyNazev != null && nazev != novyNazev)
            {
                if (PojmenovaneFiltry.ContainsKey(novyNazev))
                    return false;
                VymazPojmenovanyFiltr(nazev);
                PojmenovaneFiltry.Add(novyNazev, null);
                nazev = novyNazev;
            }

            PojmenovaneFiltry[nazev] = filtr;

            return true;
        }

        /// <summary>
        /// Vrací pojmenovaný filtr
        /// </summary>
        /// <param name="nazev">Název filtru</param>
        /// <returns>Null pokud nezname</returns>
        public CriteriaOperator DejPojmenovanyFiltr(string nazev)
        {
            if (!string.IsNullOrWhiteSpace(nazev) && PojmenovaneFiltry.TryGetValue(nazev, out var filtr))
                return filtr;
            return null;
        }

        /// <summary>
        /// Získání seznamu dostupných pojmenovaných filtrů
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> DejNazvyPojmenovanychFiltru()
        {
	        return PojmenovaneFiltry.Keys.AsEnumerable();
        }

		/// <summary>
        /// Odebere pojmenovaný filtr
        /// </summary>
        /// <param name="nazev">Název filtru</param>
        /// <returns>True = pokud se podařilo odebrat, jinak False</returns>
        public bool VymazPojmenovanyFiltr(string nazev)
        {
            if (nazev == null || !PojmenovaneFiltry.ContainsKey(nazev))
                return false;

            PojmenovaneFiltry.Remove(nazev);

            return true;
        }

        /// <summary>
        /// Vybraný pojmenovaný filtr
        /// </summary>
        public AXNamedFilter SelectedNamedFilter
        {
            get
            {
                return _SelectedNamedFilter;
            }
            set
            {
                // Raises the event only when the value really changes.
                if (_SelectedNamedFilter == value)
                    return;

                _SelectedNamedFilter = value;

                if (this.SelectedNamedFilterChanged != null)
                    this.SelectedNamedFilterChanged(this, new EventArgs());
            }
        }

        public event EventHandler SelectedNamedFilterChanged;

        private AXPane PanelParametru
        {
            get
            {
                // The panel is created on first access.
                return _PanelParametru ?? (_PanelParametru = new AXPane(this.Form, null));
            }
        }

        public void AddObject(Type type, String name, String caption = null, object data = null)
        {
	        // Types that match no branch add no field; int gets mask "n0", other numbers "n2".
	        if (type.IsNumericNotDecimal())
            {
                var n = AddNumber(name,caption,data,type == typeof(int)?"n0":"n2");
                n.DataMemberInfo = type;
                n.Data = data;
            }
	        else if (type == typeof(decimal))
                AddCurrency(name, caption, data, "c0");
	        else if (type == typeof(string))
                AddText(name, caption, data, null);
	        else if (type == typeof(DateTime))
                AddDateTime(name, caption, data, "d");
	        else if (type == typeof(bool))
                AddLogical(name, caption, data, null);
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání čísla
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXTextDataField AddNumber(String name, String caption = null, object data = null, string mask = null)
        {
            // Each Add method adds the field switched off; VyberPodminku turns it on.
            var c = new AXTextDataField(this.Form, null) { Name = name, Caption = caption, Mask = mask, DataMemberInfo = typeof(Int32) };
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            // A second call with the same control is impossible, but the same name can be added
            // twice, and then name lookups find only the first.
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá do filtrů ovládací prvek pro zadání částky
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXTextDataField AddCurrency(String name, String caption = null, object data = null, string mask = null)
        {
            AXTextDataField c = new AXTextDataField(this.Form, null) { Name = name, Caption = caption, Mask = mask, DataMemberInfo = typeof(decimal) };
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Do UI filtru přidá okno pro zadní datumu
        /// </summary>
        /// <param name="name">Název pole s datem</param>
        /// <param name="caption"> Popisek</param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXDateTimeDataField AddDateTime(String name, String caption = null, object data = null, string mask = null)
        {
            AXDateTimeDataField c = new AXDateTimeDataField(this.Form, null) { Name = name, Caption = caption, Mask = mask, DataMemberInfo = typeof(DateTime) };
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání textu
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXTextDataField AddText(String name, String caption = null, object data = null, string mask = null)
        {
            AXTextDataField c = new AXTextDataField(this.Form, null) { Name = name, Caption = caption, Mask = mask, DataMemberInfo = typeof(String) };
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání logické hodnoty
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXCheckBoxControl AddLogical(String name, String caption = null, object data = null, string mask = null)
        {
            AXCheckBoxControl c = new AXCheckBoxControl(this.Form, null) { Name = name, Caption = caption, DataMemberInfo = typeof(Boolean) };
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání cizího klice
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXLookUpControl AddDataObject<T>(String name, String caption = null, T data = default(T), AXLookupInfoBase lookupInfo = null) where T : AXDataObject
        {
            AXLookUpControl c = new AXLookUpControl(this.Form, null) { Name = name, Caption = caption, DataMemberInfo = typeof(T) };
            c.LookupInfo = lookupInfo;
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání prvků z ComboBoxu
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXComboEdit AddList(String name, IEnumerable list, String caption = null, object data = null)
        {
            AXComboEdit c = new AXComboEdit(this.Form, null) { Name = name, Caption = caption };

            foreach (var item in list)
            {
                c.Items.Add(item);
            }

            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Přidá ovládací prvek pro zadání prvků z ComboBoxu
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public AXCheckedLookUpControl AddCheckedList(String name, IEnumerable list, String caption = null, object data = null, AXLookupInfoBase lookupInfo = null)
        {
            AXCheckedLookUpControl c = new AXCheckedLookUpControl(this.Form, null) { Name = name, Caption = caption };
            c.LookupInfo = lookupInfo; 
            c.Data = data;
            this.PanelParametru.Controls.Add(c);
            this.Podminky.Add(c, false);

            return c;
        }

        /// <summary>
        /// Metoda na získání hodnoty parametru z controlu filtru.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public T GetParameter<T>(String name)
        {
            object o = GetParameter(name);

            // Returns default(T) when the value is missing or of another type.
            if (o is T)
                return (T)o;
            else
                return default(T);
        }

        public object GetParameter(String name)
        {
            // Returns the first control with that name, or null.
            foreach (AXControl control in PanelParametru.Controls)
            {
                if (control.Name == name)
                    return ((AXDataComponent)control).Data;
            }
            return null;
        }

        /// <summary>
        /// Vrací kolekci pojmenovaných filtrů formuláře, případně datového zdroje
        /// </summary>
        public AXNamedFilters Filters
        {
            get
            {
                // The form's collection takes precedence over the data source.
                if (Form is IAXNamedFiltersProvider)
                {
                    return ((IAXNamedFiltersProvider)Form).Filters;
                }
                else if (DataSource != null)
                {
                    return ((IAXNamedFiltersProvider)DataSource).Filters;
                }
                return null;
            }
        }
    }
}
