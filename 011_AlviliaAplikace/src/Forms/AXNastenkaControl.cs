/*
 * Provides a board control that exposes four request events: refreshing the board, refreshing its
 * data source, showing a designer and showing parameters. Each event has a method that raises it
 * with this control as sender and an empty EventArgs. Each method does nothing when no handler is
 * attached. Pars holds named parameters, and XmlLayout is stored through the base class's
 * member-value accessors and is bindable.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Xml.Linq;

namespace Alvilia.Aplikace.Forms
{
    public class AXNastenkaControl : AXControl
    {
        public AXNastenkaControl(AXForm form, string name = null)
            : base(form, name)
        {
        }

        /// <summary>
        /// Pars is created with the control and is a public field, so callers read and fill it
        /// directly; unlike XmlLayout, it carries no attributes.
        /// </summary>
        public NamedParameters Pars = new NamedParameters();

        /// <summary>
        /// Spustí událost pro aktualizaci nástěnky.
        /// </summary>
        public void AktualizujNastenku()
        {
            // The null test keeps the raise from throwing when nobody has subscribed.
            if (PozadavekNaAktualizaci != null)
                PozadavekNaAktualizaci(this, new EventArgs());
        }
        public event EventHandler PozadavekNaAktualizaci;

        /// <summary>
        /// Spustí událost pro aktualizaci zdroje dat.
        /// </summary>
        public void AktualizujZdrojDat()
        {
            if (PozadavekNaAktualizaciZdrojeDat != null)
                PozadavekNaAktualizaciZdrojeDat(this, new EventArgs());
        }
        public event EventHandler PozadavekNaAktualizaciZdrojeDat;

        /// <summary>
        /// Zobrazí designer.
        /// </summary>
        public void ZobrazDesigner()
        {
            if (PozadavekNaDesigner != null)
                if (PozadavekNaDesigner != null) 
                    PozadavekNaDesigner(this, new EventArgs());
        }

        public event EventHandler PozadavekNaDesigner;

        /// <summary>
        /// Zobrazí parametry.
        /// </summary>
        public void ZobrazParametry()
        {
            if (PozadavekNaParametry != null)
                if (PozadavekNaParametry != null) 
                    PozadavekNaParametry(this, new EventArgs());
        }
        public event EventHandler PozadavekNaParametry;

        [AXBindable("XmlLayout")]
        [XmlNastavitelnaProperty(PropertyType = Torravio.Framework.SupervisorCore.UserTypeEnum.AllUsers)]
        public XElement XmlLayout
        {
            get { return GetMemberValue("XmlLayout", ref _XmlLayout); }
            set { SetMemberValue("XmlLayout", value, ref _XmlLayout); }
        }
        private XElement _XmlLayout;
    }
}
