/*
 * Fills a lookup table of distinct (place, full school name) pairs taken from the stored
 * KodVZD_Skola records. The import filters out records lacking either value, trims both, removes
 * duplicates in memory, creates one lookup record per pair and commits once.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Kód vzdělání - škola lookup")]
    [Ciselnik]
    public class KodVZD_Skola_Lookup : DatovyObjekt
    {
        
        private string misto;
        private string _PlnyNazevSkoly;
        public KodVZD_Skola_Lookup(Session session) : base(session)
        {
        }

        [Size(100)]
        public string Misto
        {
            get => misto;
            set => SetPropertyValue(nameof(Misto), ref misto, value);
        }

        [Size(255)]
        public string PlnyNazevSkoly
        {
            get => _PlnyNazevSkoly;
            set => SetPropertyValue(nameof(PlnyNazevSkoly), ref _PlnyNazevSkoly, value);
        }

        public override string ToString()
        {
            return PlnyNazevSkoly;
        }

        public override string DejKratkyPopis()
        {
            return PlnyNazevSkoly;
        }

        [GodFunction]
        public static void ImportSkolProLookUpProKodVZD()
        {
            DatovyProstor<KodVZD_Skola_Lookup> ds = new DatovyProstor<KodVZD_Skola_Lookup>(null, true);
            using (var tr = new DatovyProstor(new Session(ds.Session.DataLayer)))
            {        
                // The emptiness filter is part of the database query; values that are only
                // whitespace pass it and become empty after trimming.
                var skoly = new XPQuery<KodVZD_Skola>(tr)
                    .Where(x => !string.IsNullOrEmpty(x.Misto) && !string.IsNullOrEmpty(x.PlnyNazevSkoly));

                // Distinct runs in memory after ToList and compares the anonymous pairs member by
                // member, case-sensitively, so "Brno " and "Brno" merge after trimming but "brno"
                // stays separate.
                var distinctSelection = skoly
                    .Select(x => new
                    {
                        Misto = x.Misto.Trim(),
                        PlnyNazevSkoly = x.PlnyNazevSkoly.Trim()
                    })
                    .ToList()
                    .Distinct();

                foreach (var item in distinctSelection)
                {
                    // Creating the object in session tr is enough for it to be saved by the commit
                    // below.
                    var kodVZDLookup = new KodVZD_Skola_Lookup(tr)
                    {
                        Misto = item.Misto,
                        PlnyNazevSkoly = item.PlnyNazevSkoly
                    };
                }

                tr.CommitTransaction();
            }
        }
    }
}
