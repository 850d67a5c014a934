/*
 * Event data for PageButtonClick that carries the page whose button was clicked.
 */
using System;
using DevExpress.XtraBars.Ribbon;

namespace Torravio.Win.Ribbon
{
    public class PageButtonClickEventArgs : EventArgs
    {
        private RibbonPage fPage;

        public PageButtonClickEventArgs(RibbonPage page)
        {
            fPage = page;
        }

        public RibbonPage Page
        {
            get { return fPage; }
        }
    }
}
