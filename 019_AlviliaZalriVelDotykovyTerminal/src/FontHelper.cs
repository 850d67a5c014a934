/*
 * A designer component that only holds an integer font size, 14 by default. The container
 * constructor adds the component to the given container.
 */
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class FontHelper : Component
    {
        public FontHelper() : base()
        {
            FontSize = 14;
        }

        public FontHelper(IContainer container) : base()
        {
            container.Add(this);
            FontSize = 14;
        }

        private int fontSize;

        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
            }
        }
    }
}
