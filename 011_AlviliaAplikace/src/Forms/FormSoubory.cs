/*
 * Shows the files uploaded to the system as folders in an explorer control, which is bound to a
 * view data source over Slozka. OnRunning builds the data source and sets its starting criteria.
 * It then binds and loads the data and focuses the first folder before adding the explorer to the
 * form.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Formulář s prohlížečem souborů nahraných do systému.
    /// </summary>
    public class FormSoubory : FormKlasik
    {
        public AXExplorerControl Pruzkumnik { get; private set; }
        public AXViewDataSource DataSource { get; private set; }

        /// <summary>
        /// TřídaBaseForm.
        /// </summary>
        public FormSoubory(AXFormTask task = null)
            : base(task)
        {
        }

        public override void OnRunning(params object[] args)
        {
            Pruzkumnik = new AXExplorerControl(this, "Pruzkumnik");

            DataSource = new AXViewDataSource(this, "DataSource");
            Add(DataSource);
            DataSource.ClassInfo = DataSpace.Session.GetClassInfo<Slozka>();

            // Null criteria start the view at the top-level folders, those with no Nadslozka.
            SetFullTextCriteria(null);

            Pruzkumnik.DataSource = DataSource;

            DataSource.LoadingEnabled = true;
            DataSource.UpdateData(true, false);
            DataSource.SetFocusedObjectFirstFromCollection();

            Add(Pruzkumnik);
            
            base.OnRunning(args);
        }

        public void SetFullTextCriteria(string filter)
        {
            // DataSource is created in OnRunning, so this method relies on OnRunning having run
            // first. A non-null filter switches the view to a full-text search on
            // GUID.KlicovaSlova.
            if (filter == null)
                DataSource.Criteria = new NullOperator("Nadslozka");
            else
                DataSource.Criteria = filter.GetFulltextCriteria("GUID.KlicovaSlova");
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
        }
    }
}
