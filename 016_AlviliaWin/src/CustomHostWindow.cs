/*
 * A ribbon form with a hidden ribbon serves as a document host window, exposes its DocumentManager
 * and places each tabbed document's control in the fill panel.
 */
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.NoDocuments;
using System;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class CustomHostWindow : DevExpress.XtraBars.Ribbon.RibbonForm, IDocumentsHostWindow, IDisposable
    {
        public CustomHostWindow()
        {
            InitializeComponent();
            // This runs after InitializeComponent has created tabbedView1.
            this.tabbedView1.DocumentAdded += new DevExpress.XtraBars.Docking2010.Views.DocumentEventHandler(this.tabbedView1_DocumentAdded);
        }

        private void tabbedView1_DocumentAdded(object sender, DocumentEventArgs e)
        {
            this.panelControl1.Controls.Add(e.Document.Control);
        }

        public bool DestroyOnRemovingChildren { get { return false; } }

        public DocumentManager DocumentManager
        {
            get { return documentManager1; }
        }
    }
}
