/*
 * Adds a WinKlasik kind of synchronization schema that stores a table name and marks its own type
 * when created. Metadata classes tell the framework which schema types can be assigned, and give
 * WinKlasik schemas their display name and detail form.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class SchemaSynchronizaceMetadataBase<T> :Metadata<OutlookSchemaSynchronizace>
    {
        /// <summary>
        /// The same two types come back whatever propertyName is passed.
        /// </summary>
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            return new List<Type>() { typeof(SchemaSynchronizaceWinKlasik), typeof(OutlookSchemaSynchronizace) };
        }
    }

    [DataInfo("Schéma synchronizace win klasik")]
    public class SchemaSynchronizaceWinKlasik : SchemaSynchronizace
    {
        private string _Tabulka;

        public SchemaSynchronizaceWinKlasik(DevExpress.Xpo.Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            // The type is set before the base call, so it is already in place while the base
            // construction runs.
            Typ = TypSynchronizaceEnum.WinKlasik;
            base.AfterConstruction();
        }

        [AXBindable("Tabulka")]
        public string Tabulka
        {
            get
            {
                return GetMemberValue<string>(nameof(Tabulka), ref _Tabulka);
            }
            set
            {
                SetMemberValue<string>(nameof(Tabulka), value, ref _Tabulka);
            }
        }
    }

    [AXProxy(typeof(SchemaSynchronizaceWinKlasik))]
    public class SchemaSynchronizaceWinKlasikMetaData : Metadata<SchemaSynchronizaceWinKlasik>
    {
        public override string DisplayName
        {
            get { return "schéma WinKlasik synchronizace"; }
        }

        public override AXFormTask DetailTask
        {
            // The form task is looked up by name on every read of this property.
            get { return SupervisorCore.GetTaskByName("KartaWinKlasikSchematuSynchronizaceForm"); }
        }
    }
}
