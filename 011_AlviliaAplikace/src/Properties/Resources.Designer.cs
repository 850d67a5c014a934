namespace Alvilia.Aplikace.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    public class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("Klasik.Aplikace.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static System.Drawing.Icon A
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("A", resourceCulture); }
        }

        public static byte[] creditCheckIcon
        {
            get { return (byte[])ResourceManager.GetObject("creditCheckIcon", resourceCulture); }
        }

        public static string gpsobce
        {
            get { return ResourceManager.GetString("gpsobce", resourceCulture); }
        }

        public static string serializace
        {
            get { return ResourceManager.GetString("serializace", resourceCulture); }
        }

        public static string obce
        {
            get { return ResourceManager.GetString("obce", resourceCulture); }
        }

        public static string psc
        {
            get { return ResourceManager.GetString("psc", resourceCulture); }
        }

        public static System.Drawing.Bitmap semaforBad
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("semaforBad", resourceCulture); }
        }

        public static System.Drawing.Bitmap semaforGood
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("semaforGood", resourceCulture); }
        }

        public static System.Drawing.Bitmap semaforWarning
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("semaforWarning", resourceCulture); }
        }

        public static string skpsc
        {
            get { return ResourceManager.GetString("skpsc", resourceCulture); }
        }

        public static string tabulkakolek
        {
            get { return ResourceManager.GetString("tabulkakolek", resourceCulture); }
        }
    }
}
