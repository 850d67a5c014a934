/*
 * A Lokalita holds a name, an active flag, a postal address and coordinates, linked to a Zakazka.
 * AktualizujLokalityPodleZakazek runs as one batch over its own DatovyProstor. It creates missing
 * places for every Zakazka that is not finished, clears the flag on places whose Zakazka has
 * ended, and saves once at the end.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using QRCoder;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Lokalita")]
    [Ciselnik]
    public class Lokalita(Session session) : DatovyObjekt(session)
    {
        /// <summary>
        /// Works in two passes over one data space. The first pass creates a place, marked active,
        /// for each Zakazka whose Stav is not finished and which has no place yet. The second pass
        /// can only switch Aktivni off, never on. If Save fails, the framework's exception display
        /// is shown instead of throwing.
        /// </summary>
        [GodFunction]
        public static void AktualizujLokalityPodleZakazek()
        {
            using var ax = new DatovyProstor<Lokalita>();

            foreach (var zakazka in ax.Query<Zakazka>().Where(x => x.Stav.JeUkoncena == false))
            {
                // Matches by Oid, so at most one place per Zakazka is looked for. Any duplicates
                // beyond the first are left as they are.
                var lokalita = ax.Query<Lokalita>().Where(x => x.Zakazka.Oid == zakazka.Oid).FirstOrDefault();
                if (lokalita == null)
                {
                    lokalita = new Lokalita(ax);
                    lokalita.Zakazka = zakazka;
                    lokalita.Aktivni = true;
                }
            }

            foreach (var lokalita in ax.Query<Lokalita>().Where(x => x.Zakazka != null))
            {
                // The lifted comparison is false when Stav is null, so a place whose Zakazka has
                // no Stav is also deactivated. A place that is already inactive stays inactive.
                lokalita.Aktivni = lokalita.Aktivni && lokalita.Zakazka.Stav?.JeUkoncena == false;
            }

            if (!ax.Save())
            {
                SupervisorCore.ShowException(ax.Exception);
            }
        }

        private string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        private bool _Aktivni;
        [AXBindable("Aktivni")]
        public bool Aktivni
        {
            get { return GetMemberValue(ref _Aktivni); }
            set { SetMemberValue(value, ref _Aktivni); }
        }

        private Zakazka _Zakazka;
        [AXBindable("Zakazka")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue(ref _Zakazka); }
            set { SetMemberValue(value, ref _Zakazka); }
        }

        private PostovniAdresa _Adresa;
        [AXBindable("Adresa")]
        public PostovniAdresa Adresa
        {
            get { return GetMemberValue(ref _Adresa); }
            set { SetMemberValue(value, ref _Adresa); }
        }

        private double _Latitude;
        [AXBindable("Latitude")]
        public double Latitude
        {
            get { return GetMemberValue(ref _Latitude); }
            set { SetMemberValue(value, ref _Latitude); }
        }

        private double _Longitude;
        [AXBindable("Longitude")]
        public double Longitude
        {
            get { return GetMemberValue(ref _Longitude); }
            set { SetMemberValue(value, ref _Longitude); }
        }

        /// <summary>
        /// Falls back to the Zakazka text when Nazev is blank, and returns null if both are
        /// missing.
        /// </summary>
        public override string DejKratkyPopis()
        {
            if (string.IsNullOrWhiteSpace(Nazev))
            {
                return Zakazka?.ThisString;
            }
            return Nazev;
        }
    }
}
