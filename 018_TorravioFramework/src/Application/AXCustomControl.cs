/*
 * Control that keeps all AXControl behaviour and adds only ControlTypeName, a serializable plain
 * auto-property without change notification; the constructor forwards form and name.
 */
#region Using directives

using DevExpress.XtraEditors;
using System.Windows.Forms;

#endregion Using directives

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Vlastní prvek v ploše
    /// </summary>
    [System.ComponentModel.DisplayName("Jiný prvek")]
    public class AXCustomControl : AXControl
    {
        #region Constructors

        public AXCustomControl(AXForm form, string name = null)
            : base(form, name)
        {
        }
        #endregion Constructors

        #region Properties

        [AXSerializable]
        public string ControlTypeName { get; set; }
        #endregion Properties
    }
}
