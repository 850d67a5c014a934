/*
 * Holds a form's data sources and limits which data source types may be created from serialized
 * form. It uses a static type list shared by every instance, which RegisterDatasource can extend
 * at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using System.Windows.Forms;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class DataSourcesColl : AXSerializialbleCollection<IAXDataSource>
    {
        public override bool DelayedLoading => true;
        public DataSourcesColl(AXForm form, string name = null) : base(form, name) { }

        protected override Type[] ComponentTypes => Types.ToArray();



        public static List<Type> Types = new List<Type> { typeof(AXViewDataSource)
                                                         ,typeof(AXCollection)
                                                         ,typeof(AXDataObjectDataSource)
                                                         ,typeof(FocusedDataDataSource)
                                                         };

        /// <summary>
        /// Only strict subclasses of AXDataSource are added, and each only once; any other type is
        /// ignored without an error.
        /// </summary>
        public static void RegisterDatasource(Type type)
        {
            if (type.IsSubclassOf(typeof(AXDataSource)))
            {
                if (!Types.Contains(type))
                    Types.Add(type);
            }
        }

        public override string ToString()
        {
            return "Datové zdroje";
        }

    }
}
