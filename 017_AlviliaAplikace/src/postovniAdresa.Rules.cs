/*
 * Holds the data rules for PostovniAdresa, attached through AXProxy, which react to changes of its
 * properties. Choosing a post office fills the town, PSC and ZUJ. A PSC change looks up
 * coordinates, district and region. A district change copies its region. A country change
 * re-raises notifications on loaded documents that use the address. Street, town or PSC changes
 * run a municipal-office check for linked persons. Static helpers look up address data by PSC, and
 * a batch function fills districts for stored addresses that lack them.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PostovniAdresa))]
    public class PostovniAdresaRules : ValidaceKontaktuBase<PostovniAdresa>
    {
        private bool _NedelejValidace;
        public PostovniAdresaRules(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// While true, OnChanged skips all of this class's reactions; base.OnChanged still runs.
        /// </summary>
        public bool NedelejValidace
        {
            get { return _NedelejValidace; }
            set { _NedelejValidace = value; }
        }

        /// <summary>
        /// Each reaction needs a non-null PropertyName. Most of them also need the Zmena reason,
        /// but the Okres and Zeme branches react to any reason.
        /// </summary>
        public override void OnChanged(PostovniAdresa data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (!NedelejValidace)
            {
                if (e.PropertyName != null)
                {
                    if (e.Reason == IAXObjectChangedReasonEnum.Zmena && e.PropertyName == nameof(data.Posta))
                    {
                        PSC psc = data.Posta;
                        if (psc != null)
                        {
                            // The town becomes the town name plus " - " and the town part, unless
                            // the part is blank or equal to the town. For example Obec "Praha"
                            // with CastObce "Smíchov" gives "Praha - Smíchov".
                            data.Obec = psc == null ? null : psc.Obec + (string.IsNullOrWhiteSpace(psc.CastObce) || psc.Obec == psc.CastObce ? null : " - " + psc.CastObce);
                            data.PSC = psc == null ? null : psc.Psc;
                            data.ZUJ = psc == null ? null : psc.ZUJ;
                        }
                    }

                    if (e.Reason == IAXObjectChangedReasonEnum.Zmena && e.PropertyName == nameof(data.PSC))
                    {
                        NactiOkresAKrajPodlePsc(data);
                    }

                    // Setting a non-null district copies its region. Clearing the district leaves
                    // the region untouched.
                    if (e.PropertyName == nameof(data.Okres) && data.Okres != null)
                    {
                        data.Kraj = data.Okres.Kraj;
                    }

                    // Re-raises the change on each loaded Doklad whose registered or branch
                    // address is this one. The branch address is re-raised only when it differs
                    // from the registered one, so a shared address is notified once.
                    if (e.PropertyName == nameof(data.Zeme))
                    {
                        foreach (Doklad doklad in DataSpace.GetLoadedObjects<Doklad>())
                        {
                            if (doklad.SubjektSidlo == data)
                                doklad.TriggerPropertyChanged(nameof(doklad.SubjektSidlo));
                            if (doklad.ProvozovnaAdresa != doklad.SubjektSidlo && doklad.ProvozovnaAdresa == data)
                                doklad.TriggerPropertyChanged(nameof(doklad.ProvozovnaAdresa));
                        }
                    }

                    // Runs the ObecniUrad check only when street, PSC and town are all filled. It
                    // runs once for each loaded Osoba with a Vazba whose Sidlo is this address,
                    // and shows a dialog when an office is returned.
                    if (e.Reason == IAXObjectChangedReasonEnum.Zmena && (e.PropertyName == nameof(data.Ulice) || e.PropertyName == nameof(data.Obec) || e.PropertyName == nameof(data.PSC)))
                    {
                        foreach (Osoba podsubjekt in DataSpace.GetLoadedObjects<Osoba>())
                        {
                            if (podsubjekt.Vazby.Any(x => x.Sidlo == data) && data.Ulice != null && data.PSC != null && data.Obec != null)
                            {
                                var obecnyUrad = ObecniUrad.ZkontrolujObecniUrad(data);
                                if (obecnyUrad != null)
                                {
                                    ProtokolDotazuDokladu.Zobrazit(this.DataSpace, obecnyUrad.Nazev + Environment.NewLine + obecnyUrad.PostovniAdresa.ThisString, "Kontrola na obecní úřad");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A static table shared across all instances, keyed by PSC without spaces. Item1 is the
        /// latitude and Item2 the longitude, as read below.
        /// </summary>
        public static Dictionary<String, Tuple<double, double>> gpsdata = new();

        /// <summary>
        /// Returns at once for a null address or PSC. Spaces are stripped, so "110 00" becomes
        /// "11000". Coordinates are set only on a table hit; otherwise existing values stay.
        /// </summary>
        public static void NactiOkresAKrajPodlePsc(PostovniAdresa data)
        {
            if (data?.PSC == null)
                return;

            string psc = data.PSC.Replace(" ", "");

			if (gpsdata.TryGetValue(psc, out var gps))
            {
                data.Latitude = gps.Item1;
                data.Longitude = gps.Item2;
            }

			// When there is no data space or no cache, the query lambda runs directly. It returns
			// the distinct district Oids that records with this PSC belong to.
			var cache = data.DatovyProstor?.DavkovaCacheCiselnikuDokladu;

			Func<Nullable<int>[]> dotaz = () =>
				data.Session.Query<PSC>().Where(x => x.Psc == psc).GroupBy(x => x.Okres.Oid).Select(x => (int?)x.Key).ToArray();
			var okresyPsc = cache?.DejOkresyPsc(psc, dotaz) ?? dotaz();

            // A single district sets both district and region. Otherwise, a single region sets
            // only Kraj and the district is left as it was. None or several regions change
            // nothing.
            if (okresyPsc.Length == 1)
            {
                data.Okres = data.Session.GetObjectByKey<Okres>(okresyPsc[0]);
                data.Kraj = data.Okres?.Kraj;
            }
            else
            {
                Func<Nullable<int>[]> dotaz2 = () =>
                    data.Session.Query<PSC>().Where(x => x.Psc == psc).GroupBy(x => x.Okres.Kraj.Oid).Select(x => (int?)x.Key).ToArray();
                var krajePsc = cache?.DejKrajePsc(psc, dotaz2) ?? dotaz2();

                if (krajePsc.Length == 1)
                {
                    data.Kraj = data.Session.GetObjectByKey<Kraj>(krajePsc[0]);
                }
            }
        }

        /// <summary>
        /// Takes the first matching PSC record, in no defined order. It overwrites PSC with the
        /// stored form, and Obec with the town without its part, unlike the post-office branch
        /// above. With no match, nothing changes.
        /// </summary>
        public static void DoplnUdajeAdresyPodlePsc(PostovniAdresa data)
        {
            if (data != null && !string.IsNullOrWhiteSpace(data.PSC))
            {
                var psc = data.PSC.Replace(" ", "");
                var novePsc = data.Session.Query<PSC>().Where(x => x.Psc == psc).FirstOrDefault();

                if (novePsc != null)
                {
                    data.PSC = novePsc.Psc;
                    data.Obec = novePsc.Obec;
                    data.ZUJ = novePsc.ZUJ;
                    data.Okres = novePsc.Okres;
                    data.Kraj = data.Okres?.Kraj;
                }
            }
        }

        /// <summary>
        /// Uses its own data space, disposed by using. It fills every address that has a PSC but
        /// neither district nor region, saves each one and commits once at the end.
        /// </summary>
        [GodFunction]
        public static void NactiOkresAKrajPodlePssSubjektu()
        {
            using var ds = new DatovyProstor();
            foreach(var x in ds.Query<PostovniAdresa>().Where(x => x.PSC != null && x.Okres == null && x.Kraj == null).ToList())
            {
                NactiOkresAKrajPodlePsc(x);
                x.Save();
            }
            ds.CommitChanges();
        }

        /// <summary>
        /// Extends the base list of properties to validate with the address fields.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> vlastnosti = base.PropertiesToValidate;
                vlastnosti.Add(nameof(PostovniAdresa.Ulice));
                vlastnosti.Add(nameof(PostovniAdresa.Obec));
                vlastnosti.Add(nameof(PostovniAdresa.PSC));
                vlastnosti.Add(nameof(PostovniAdresa.Okres));
                vlastnosti.Add(nameof(PostovniAdresa.Posta));
                vlastnosti.Add(nameof(PostovniAdresa.Zeme));
                return vlastnosti;
            }
        }
    }
}
