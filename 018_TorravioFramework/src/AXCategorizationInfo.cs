using System;
using System.Collections;
using System.Collections.Generic;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;


namespace Torravio.Framework {
    /// <summary>
    /// kategorizace
    /// </summary>
    public abstract class AXCategorizationInfo : AXBehaviourInfoBase {


        /// <summary>
        /// tohle je do filtru
        /// </summary>
        private CriteriaOperator _Filter;

        /// <summary>
        /// vrací seznam kategorií
        /// </summary>
        public abstract IEnumerable GetCategories();

        /// <summary>
        /// vrací aktivní kategorie
        /// </summary>
        public readonly List<object> SelectedCategories = new List<object>();


        /// <summary>
        /// konstruktor
        /// </summary>
        public AXCategorizationInfo(IAXInteractive forControl) : base(forControl) { }


        /// <summary>
        /// kdo je aktivním celkem kategorií
        /// </summary>
        public void SetSelectedCategory(params object[] categories) {
            // Replaces the whole selection rather than adding to it; calling with no arguments
            // leaves the list empty and still rebuilds the filter.
            SelectedCategories.Clear();
            SelectedCategories.AddRange(categories);
            UpdateFilter();
        }


        /// <summary>
        /// vybraná kategorie - název
        /// </summary>
        public object FocusedCategory { get; set; }


        /// <summary>
        /// rozřadí data do všech kategorií
        /// </summary>
        /// <param name="data"></param>
        public virtual void CategorizeData(IEnumerable<IAXDataDescription> data) { }


        /// <summary>
        /// znova načte kategorie
        /// </summary>
        public virtual void Reload() {
            // Clearing the field first means the setter compares against null, so a rebuilt filter
            // equal to the old one still raises CategorizationFilterChanged, unless the rebuilt
            // filter is itself null.
            _Filter = null;
            UpdateFilter();
        }


        /// <summary>
        /// překreslí filtr
        /// </summary>
        public void UpdateFilter() {
            // The base builder returns null, so without an override the filter stays null and
            // nothing is filtered.
            Filter = CreateCatorizationFilter();
        }


        /// <summary>
        /// vytvoří filtr z aktivních a odložených kategorií podle nastavené úrovně kategorií
        /// </summary>
        /// <returns></returns>
        protected virtual CriteriaOperator CreateCatorizationFilter() {
            return null;
        }


        /// <summary>
        /// filtr pro roztřízení do kategorií
        /// </summary>
        public CriteriaOperator Filter {
            get { return _Filter; }
            set {
                // Equals on criteria compares content, so assigning an equivalent filter raises no
                // event.
                if (Equals(_Filter, value))
                    return;
                _Filter = value;
                if (CategorizationFilterChanged != null)
                    CategorizationFilterChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// vyvolá se ve chvíli, kdy se změní filtr kategorizace
        /// </summary>
        public event EventHandler CategorizationFilterChanged;



        #region Implementace kategorizace /////////////////////////////////////////////////////////////////////////////////////////////


        /// <summary>
        /// jméno atributu se zakategorizovanými daty, který značí, že záznam je ve vybrané kategorii
        /// </summary>
        public virtual string ParentFieldName {
            // Default field names; subclasses override them when the categorized data uses other
            // attribute names.
            get { return "ParentOid"; }
        }


        /// <summary>
        /// jméno atributu, kde je uloženo přiřazení dat do kategorie
        /// </summary>
        public virtual string KeyFieldName {
            get { return "Oid"; }
        }


        /// <summary>
        /// jméno atributu s popisem kategorie
        /// </summary>
        public virtual string DescriptionFieldName {
            get { return "ThisString"; }
        }


        /// <summary>
        /// vrací zda zadaný záznam projektu je v aktuální kategorii
        /// </summary>
        public virtual bool IsInFocusedCategory(IAXDataDescription category, IAXDataDescription data) {
            // Base behaviour treats no record as being in the focused category; subclasses that
            // support categorization must override this.
            return false;
        }


        /// <summary>
        /// přidá do kategorie
        /// </summary>
        public virtual void AddIntoCategory(IAXDataDescription category, IAXDataDescription data) {

        }


        /// <summary>
        /// odebere z kategorie
        /// </summary>
        public virtual void RemoveFromCategory(IAXDataDescription category, IAXDataDescription data) {

        }
        #endregion

    }

}
