/*
 * Column kind derived from AXColumnBase that adds one serializable, bindable string,
 * ClassInfoProviderFieldName, stored through the shared member-value storage; the constructor only
 * forwards form and name.
 */
#region Using directives


#endregion Using directives

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Druh zobrazení pro izolovaně zobrazené sloupce. To kde jsou prvky zobrazeny. 
    /// </summary>
    public class AXCriteriaColumn : AXColumnBase
    {
        #region Constructors

        public AXCriteriaColumn(AXForm form, string name = null)
            : base(form, name)
        {
        }
        #endregion Constructors

        #region Properties
        string _ClassInfoProviderFieldName;
        [AXBindable("ClassInfoProviderFieldName"), AXSerializable]
        public string ClassInfoProviderFieldName
        {
            get { return GetMemberValue(ref _ClassInfoProviderFieldName); }
            set { SetMemberValue(value, ref _ClassInfoProviderFieldName); }
        }
        #endregion Properties
    }
}
