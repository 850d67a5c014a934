/*
 * A form control, derived from AXControl, that registers its type with DataFieldsColl and carries
 * a StavEditace value that callers set and read without validation.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    public class AXVyberRadyControl : AXControl
    {
        #region Static Contructor
        static AXVyberRadyControl()
        {
            DataFieldsColl.RegisterAXControl(typeof(AXVyberRadyControl));
        }
        #endregion

        /// <summary>
        /// Backing field for StavEditace; it holds the enum's default value until a caller assigns
        /// one.
        /// </summary>
        private TypPraceSDatyEnum _StavEditace;

        /// <summary>
        /// Konstruktor <see cref="AXVyberRadyControl"/>
        /// </summary>
        public AXVyberRadyControl(AXForm form, string name = null)
            : base(form, name)
        {

        }

        public TypPraceSDatyEnum StavEditace
        {
            get { return this._StavEditace; }
            set { this._StavEditace = value; }
        }
    }
}
