/*
 * Opens a list form as a lookup for the calling control and returns it, or null if there is no
 * list form. It combines a filter, filter name, quick-access flag and serialization name from
 * three sources: subclass hooks, the caller's lookup info, and the call parameters. It then loads
 * a saved layout for the list, preferring one tied to the creator form's type. The list runs with
 * these values as named parameters, plus "jakoHledacek" set to true.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
namespace Alvilia.Aplikace
{
    public class AkceOtevreniHledacku : AkceSPojmenovanymiDaty
    {
        protected override bool MamZobrazitFormPoSpusteni => true;

        public override bool VolanyJeHlavni => true;

        protected virtual string? DejNazevFiltrHledacku() => null;

        protected virtual bool? RozhodniORychlemPristupuKFiltruHledacku() => null;

        protected virtual string? DejNazevSerializace() => null;

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            AXLookupInfo? infoSelectu = null;

            if (zPrvku is IAXLookupInfoProvider lookup)
            {
                // The control is switched out of combo mode before its lookup info is read.
                lookup.ComboMode = false;
                infoSelectu = lookup.GetLookupInfo(false) as AXLookupInfo;
            }

            // The filter is taken in order: the subclass default, then the caller's lookup
            // criteria when it has one, then the last CriteriaOperator among the parameters, each overriding the
            // one before.
            CriteriaOperator? filtr = DejFiltrHledacku();
            if (infoSelectu != null)
            {
                filtr = infoSelectu.GetCriteria() ?? filtr;
            }

            // The subclass hooks take precedence over the name and quick-access setting carried by
            // HledacekInfo.
            var filtrHledackuNazev = DejNazevFiltrHledacku() ?? (infoSelectu as HledacekInfo)?.NazevFiltruHledacku;
            var filtrHledackuRychle = RozhodniORychlemPristupuKFiltruHledacku() ?? (infoSelectu as HledacekInfo)?.RychlyPristupKFiltruHledacku;

            if (infoSelectu is HledacekInfo)
            {
                filtr = infoSelectu.GetCriteria() ?? filtr;
            }

            foreach (object o in sParametry)
            {
                if (o is CriteriaOperator op)
                {
                    filtr = op;
                }
            }

            var seznam = DejFormSeznamu(zPrvku);
            if (seznam != null)
            {
                // Order of choice: the lookup's own serialization name, then the subclass hook,
                // then HledacekInfo, and finally "hledacek" when all are empty or whitespace.
                var nazevSerializace = infoSelectu?.LookupSerializationName ?? DejNazevSerializace() ?? (infoSelectu as HledacekInfo)?.NazevSerializaceHledacku;
                if (string.IsNullOrWhiteSpace(nazevSerializace))
                {
                    nazevSerializace = "hledacek";
                }

                // A layout stored for this list under the creator form's type is tried first; if
                // none exists, the layout stored with no creator type is used.
                var json = Serializace.DejSerializaci(seznam.SerializationType, this.Creator.Form.SerializationType, nazevSerializace);

                if (json == null)
                {
                    json = Serializace.DejSerializaci(seznam.SerializationType, null, nazevSerializace);
                }

                seznam.Run(json, new NamedParameter { Name = "filtrHledacku", Value = filtr }, new NamedParameter { Name = "filtrHledackuNazev", Value = filtrHledackuNazev }, new NamedParameter { Name = "filtrHledackuRychle", Value = filtrHledackuRychle }, new NamedParameter { Name = "jakoHledacek", Value = true }, sParametry);
            }

            return seznam;
        }

        /// <summary>
        /// Default filter for subclasses to override; null means no default.
        /// </summary>
        public virtual CriteriaOperator? DejFiltrHledacku()
        {
            return null;
        }
    }
}
