/*
 * Describes a form for display, holding the form, a small and a large image, a name and a caption,
 * with fallbacks for the last two.
 */
using DevExpress.Xpo;
using System.Drawing;

namespace Torravio.Framework.Application
{
    public class SiteInfo
    {
        private AXForm _Site;
        private Image _Image;
        private object _LargeImage;
        private string _Name;
        private string _Caption;
        public AXForm AXsite
        {
            get { return _Site; }
            set { _Site = value; }
        }
        public Image Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        public object LargeImage
        {
            get { return _LargeImage; }
            set { _LargeImage = value; }
        }
        public string Name
        {
            get 
            {
                // A null name falls back to the runtime type name, so a subclass shows its class
                // name; an empty string is kept.
                if (_Name == null)
                    return this.GetType().Name;
                return _Name; 
            }
            set { _Name = value; }
        }
        public string Caption
        {
            get
            {
                // A null or empty caption falls back to Name, which may itself be the type name.
                if (string.IsNullOrEmpty(_Caption))
                    return Name;
                return _Caption;
            }
            set { _Caption = value; }
        }

        /// <summary>
        /// True unless a subclass overrides it.
        /// </summary>
        public virtual bool CanBeRun { get { return true; } }

        #region Konstruktor
        public SiteInfo(AXForm site)
        {
            AXsite = site;
        }
        #endregion

        public virtual void PoNacti() { }        
    }
}
