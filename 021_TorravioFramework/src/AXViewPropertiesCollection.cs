/*
 * Holds the ViewProperty entries of an AXView together with a separate per-name visibility map.
 * Visibility lookups fall back to IsVisibleDefault for names never set. Changing the visibility of
 * a name toggles the matching property's Fetch flag when that property is already in the list, or
 * asks the owner to rebuild its properties when a forced show targets a name that is absent.
 * Lookups by name or criteria scan the list linearly.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;

namespace Torravio.Framework
{
    [ListBindable(BindableSupport.No)]
    public class AXViewPropertiesCollection : CollectionBase
    {
        private AXView owner;

        public AXViewPropertiesCollection(AXView owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Visibility is tracked by name independently of list membership, so names can be marked
        /// before their properties are added.
        /// </summary>
        Dictionary<string, bool> isVisible = new Dictionary<string, bool>();
        public bool IsVisible(ViewProperty property)
        {
            return property != null && IsVisible(property.Name);
        }
        public bool IsVisible(string property)
        {
            bool result;
            return isVisible.TryGetValue(property, out result) ? result : IsVisibleDefault;
        }

        public bool IsVisibleDefault { get; set; }

        public void SetVisible(string property, bool visible, bool force = false)
        {
            if (property == null)
                return;

            if (isVisible.ContainsKey(property))
            {
                if (isVisible[property] != visible)
                    isVisible[property] = visible;

                // A name already in the map but absent from the list only triggers a rebuild when
                // shown with force; hiding it just records the flag.
                if (AXExtensionsCore.ContainsProperty(this, property))
                    this[property].Fetch = visible;
                else if (visible && force)
                {
                    owner.ForcePropertiesReconstruct = true;
                }
            }
            else
            {
                // For a first-time name, Fetch is not touched even if the property is already in
                // the list.
                isVisible.Add(property, visible);
                if (visible && force)
                {
                    owner.ForcePropertiesReconstruct = true;
                }
            }
        }
        /// <summary>
        /// Never forces, so it can update Fetch but never requests a rebuild.
        /// </summary>
        public void SetVisible(ViewProperty property, bool visible)
        {
            if (property != null)
                SetVisible(property.Name, visible);
        }

        public void Add(ViewProperty sortProperty)
        {
            (this as IList).Add(sortProperty);
        }
        public void AddRange(ViewProperty[] sortProperties)
        {
            foreach (var item in sortProperties)
                Add(item);
        }
        public void Add(ViewPropertiesCollection sortProperties)
        {
            foreach (ViewProperty item in sortProperties)
                Add(item);
        }

        protected override void OnInsertComplete(int index, object value)
        {
        }

        protected override void OnRemoveComplete(int index, object value)
        {
        }

        public ViewProperty this[int index] { get { return (ViewProperty)this.List[index]; } }
        public ViewProperty this[CriteriaOperator expression]
        {
            get
            {
                foreach (ViewProperty property in this)
                {
                    // The first property whose Property equals the expression wins; no match
                    // yields null.
                    if (Equals(expression, property.Property)) return property;
                }
                return null;
            }
        }
        public ViewProperty this[string name]
        {
            get
            {
                foreach (ViewProperty property in this)
                {
                    if (Equals(name, property.Name)) return property;
                }
                return null;
            }
        }

        public string CriteriaOperatorCollection
        {
            get
            {
                string criteriaOperatorCollection = null;
                foreach (ViewProperty item in this)
                {
                    criteriaOperatorCollection += item.Name + ";";
                }
                // Joins names with semicolons, e.g. A and B give "A;B"; the trailing separator is
                // cut, and an empty collection returns null.
                return criteriaOperatorCollection?.Remove(criteriaOperatorCollection.Length - 1);
            }
        }
    }
}
