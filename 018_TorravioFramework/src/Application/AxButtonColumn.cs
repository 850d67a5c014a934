/*
 * Column that adds three serialized, bindable button settings (color name, text and image name) as
 * plain auto-properties.
 */
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AxButtonColumn : AXColumnBase
	{
        public AxButtonColumn(AXForm form, string name = null) : base(form, name)
        {
        }

        /// <summary>
        /// The property is ColorButtonName but it is bound as "ButtonColorName", so bindings must
        /// use the latter.
        /// </summary>
        [AXBindable("ButtonColorName")]
        [AXSerializable]
        public string ColorButtonName { get; set; }


        [AXBindable("ButtonText")]
        [AXSerializable]
        public string ButtonText { get; set; }

        [AXBindable("ButtonImageName")]
        [AXSerializable]
        public string ButtonImageName { get; set; }
    }
}
