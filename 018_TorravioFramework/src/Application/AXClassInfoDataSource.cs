using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace Torravio.Framework.Application
{
    public class AXClassInfoDataSource : FocusedDataDataSource, IXPClassInfoProvider,IXPDictionaryProvider
    {

        private XPClassInfo _ClassInfo;

        /// <summary>
        /// Tato metoda ovšem nenastaví hodnotu pro Data. Je třeba provést buď UpdateList nebo
        /// BeginUpdateList (při asynchronním provádění)
        /// </summary>
        public AXClassInfoDataSource(AXForm form , string name = null) : base(form, name)
        {
           
        }


        /// <summary>
        /// Informace o tridě. Data budou jen těchto objektu daného typu.
        /// </summary>
        [TypeConverter("DevExpress.Xpo.Design.ObjectClassInfoTypeConverter, DevExpress.Xpo.v26.1.Design")]
        public XPClassInfo ClassInfo
        {
            get
            {
                return GetMemberValue(nameof(ClassInfo), ref _ClassInfo);
            }
            set
            {
                SetMemberValue(nameof(ClassInfo), value, ref _ClassInfo);
            }
        }


        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // The base runs first, so its handling of the change is done before metadata and
            // filters are rebuilt.
            base.OnObjectChanged(sender, e);
            if (e.IsResetOrPropertyName(nameof(ClassInfo)))
            {
                UpdateClassInfo();
            }
        }

        /// <summary>
        /// Metoda je volána při změně ClassInfo nebo DataSpace
        /// </summary>
        public override void UpdateClassInfo()
        {
            // A null ClassInfo clears Metadata but leaves Filters.DataType at its previous type.
            if (ClassInfo == null)
                Metadata = null;
            else
            {
                Metadata = SupervisorCore.GetMetadata(ClassInfo.ClassType);
                this.Filters.DataType = ClassInfo.ClassType;
            }
            base.UpdateClassInfo();
        }

#region IXPClassInfoProvider
        /// <summary>
        /// Null whenever the form, its data space or its session is absent.
        /// </summary>
        public XPDictionary Dictionary => this.Form?.DataSpace?.Session?.Dictionary;
#endregion
    }
}
