/*
 * Column with a bindable, serialized ClassInfoProviderFieldName stored through the member-value
 * helpers under its own name.
 */
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXExpressionColumn : AXColumnBase
	{
        string _ClassInfoProviderFieldName;
        public AXExpressionColumn(AXForm form, string name = null) : base(form, name)
        {
        }

        /// <summary>
        /// Bound and serialized under the same name, so bindings and saved forms refer to
        /// "ClassInfoProviderFieldName".
        /// </summary>
        [AXBindable("ClassInfoProviderFieldName")]
        [AXSerializable]
        public string ClassInfoProviderFieldName
        {
            get
            {
                return GetMemberValue("ClassInfoProviderFieldName", ref _ClassInfoProviderFieldName);
            }
            set
            {
                SetMemberValue("ClassInfoProviderFieldName", value, ref _ClassInfoProviderFieldName);
            }
        }

    }
}
