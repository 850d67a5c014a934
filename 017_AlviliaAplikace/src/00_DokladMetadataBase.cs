/*
 * Provides metadata for Doklad records and a persistent record that links a doklad to a
 * PorizeniPujcovna. DokladMetadata widens the assignable types to every registered Doklad type.
 * DokladMetadataBase<T> adds a computed exchange-rate alias whose formula depends on the
 * NeprimaKotace setting, and picks a colour image for Stav properties. DokladPorizeniPujcovny
 * stores the link, a document kind and a target Sklad through framework-tracked members.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Doklad))]
    public class DokladMetadata : Metadata<Doklad>
    {
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // With no property name, collects the DataType of each registered metadata whose type
            // is Doklad or derives from it; with a name, base behaviour applies.
            if (propertyName == null)
                return SupervisorCore.GetAllMetaData().Where(x => typeof(Doklad).IsAssignableFrom(x.DataType)).Select(x => x.DataType).ToList();
            return base.GetAssignableDataTypes(propertyName);
        }


    }

    public class DokladMetadataBase<T> : Metadata<T>
        where T : Doklad
    {
        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            var list = base.GetPersistentAliases();
            //kurz kotace
            string exp = "";
            // For KurzMeny 25, the alias is 0.04 when NeprimaKotace is set and 25 otherwise; a
            // zero rate yields 1 in both branches, so the inverse never divides by zero.
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                exp = "iif(KurzMeny=0,1,1/KurzMeny)";                
            }
            else
            {
                exp = "iif(KurzMeny=0,1,KurzMeny)";
            }
            // The alias is appended to the list returned by the base method and is declared as
            // float.
            list.Add(new PersistentAliasInfo { Caption = "Kurz příma kotace", Name = "kurz_primakotace", Expression = exp, DataType = typeof(float) });
            return list;
        }

        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            // Only for property names containing "Stav" with data present; a Stav.Barva of 3 gives
            // "color3", while null falls back to the base image.
            if (propertyName != null && data != null && propertyName.Contains("Stav"))
            {
                var file = "Stav.Barva";
                var val = data.GetValue<int?>(file);
                if (val != null)
                    return $"color{val}";
            }
            return base.GetImageName(propertyName, data);
        }
    }

    [DataInfo("Doklad k půjčovně")]
    public class DokladPorizeniPujcovny : DatovyObjekt
    {
        public DokladPorizeniPujcovny(DevExpress.Xpo.Session session) : base(session) { }

        public override bool GenerujeGUID { get { return false; } }


        private PorizeniPujcovna _PorizeniPujcovny;
        /// <summary>
        /// XPO pairs this reference with the collection end that carries the same association name.
        /// </summary>
        [DevExpress.Xpo.Association("PorizeniPujcovny-Doklady")]
        [AXBindable("PorizeniPujcovny")]
        public PorizeniPujcovna PorizeniPujcovny
        {
            get
            {
                return GetMemberValue(ref _PorizeniPujcovny);
            }
            set
            {
                SetMemberValue(value, ref _PorizeniPujcovny);
            }
        }

        private DruhDokladuPorizeniPujcovnyEnum _DruhDokladu;
        [AXBindable("Druh dokladu")]
        public DruhDokladuPorizeniPujcovnyEnum DruhDokladu
        {
            get
            {
                return GetMemberValue(ref _DruhDokladu);
            }
            set
            {
                SetMemberValue(value, ref _DruhDokladu);
            }
        }

        private Doklad _Doklad;
        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get
            {
                return GetMemberValue(ref _Doklad);
            }
            set
            {
                SetMemberValue(value, ref _Doklad);
            }
        }

        private Sklad _Sklad;
        [AXBindable("Na sklad")]
        public Sklad Sklad
        {
            get
            {
                return GetMemberValue(ref _Sklad);
            }
            set
            {
                SetMemberValue(value, ref _Sklad);
            }
        }


    }

}
