/*
 * Rozvoz is an XPO-persisted record that ties a date, a vehicle, a warehouse, start and end
 * addresses and a time window to collections of ObjednavkaDosla and DodaciList items.
 * ValidaceRozvozu reacts to edits of that record. A change of Datum resets Zacatek and Konec to a
 * fixed window on that day. A change of Sklad copies the warehouse subject's Sidlo address into
 * both Start and Cil. OnChanged tells changes apart by property name, matched through nameof, so a
 * renamed property stays in step with its handler.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Rozvoz")]
    [Ciselnik]
    public class Rozvoz : DatovyObjekt
    {
        /// <summary>
        /// XPO objects live inside a Session; the addresses that ValidaceRozvozu creates for this
        /// record use the same session as the record itself.
        /// </summary>
        public Rozvoz(Session session) : base(session)
        {
        }

        private DateTime _Datum;
        /// <summary>
        /// Set Datum before any custom Zacatek or Konec, because the handler for a Datum change
        /// overwrites both.
        /// </summary>
        [AXBindable("Datum odjezdu")]
        public DateTime Datum
        {
            get { return GetMemberValue(nameof(Datum), ref _Datum); }
            set { SetMemberValue(nameof(Datum), value, ref _Datum); }
        }

        private Vozidlo _Vozidlo;
        [AXBindable("Vozidlo")]
        public Vozidlo Vozidlo
        {
            get { return GetMemberValue(nameof(Vozidlo), ref _Vozidlo); }
            set { SetMemberValue(nameof(Vozidlo), value, ref _Vozidlo); }
        }

        private Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue(nameof(Sklad), ref _Sklad); }
            set { SetMemberValue(nameof(Sklad), value, ref _Sklad); }
        }

        /// <summary>
        /// When the Sklad handler creates Start and Cil they are separate objects, so later edits
        /// to one do not reach the other.
        /// </summary>
        private PostovniAdresa _Start;
        [AXBindable("Start")]
        public PostovniAdresa Start
        {
            get { return GetMemberValue(nameof(Start), ref _Start); }
            set { SetMemberValue(nameof(Start), value, ref _Start); }
        }

        private DateTime _Zacatek;
        [AXBindable("Začátek")]
        public DateTime Zacatek
        {
            get { return GetMemberValue(nameof(Zacatek), ref _Zacatek); }
            set { SetMemberValue(nameof(Zacatek), value, ref _Zacatek); }
        }

        private DateTime _Konec;
        [AXBindable("Konec")]
        public DateTime Konec
        {
            get { return GetMemberValue(nameof(Konec), ref _Konec); }
            set { SetMemberValue(nameof(Konec), value, ref _Konec); }
        }

        private PostovniAdresa _Cil;
        [AXBindable("Cíl")]
        public PostovniAdresa Cil
        {
            get { return GetMemberValue(nameof(Cil), ref _Cil); }
            set { SetMemberValue(nameof(Cil), value, ref _Cil); }
        }

        /// <summary>
        /// Free-text driver name kept alongside the Zamestnanec reference; nothing here keeps the
        /// two in agreement.
        /// </summary>
        private string _Ridic;
        [AXBindable("Řidič jméno")]
        public string Ridic
        {
            get { return GetMemberValue(nameof(Ridic), ref _Ridic); }
            set { SetMemberValue(nameof(Ridic), value, ref _Ridic); }
        }

        private Zamestnanec _Zamestnanec;
        [AXBindable("Řidič")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        private bool _Hotovo;
        [AXBindable("Hotovo")]
        public bool Hotovo
        {
            get { return GetMemberValue(nameof(Hotovo), ref _Hotovo); }
            set { SetMemberValue(nameof(Hotovo), value, ref _Hotovo); }
        }

        /// <summary>
        /// XPO pairs the two ends of a link by this association name, so the matching reference on
        /// ObjednavkaDosla must carry the same name; the same holds for DodaciList below.
        /// </summary>
        [Association("Rozvoz-OD")]
        [AXBindable("Objednávky")]
        public XPCollection<ObjednavkaDosla> Objednavky
        {
            get { return GetCollection<ObjednavkaDosla>(nameof(Objednavky)); }
        }

        [Association("Rozvoz-DL")]
        [AXBindable("Dodací listy")]
        public XPCollection<DodaciList> DodaciListy
        {
            get { return GetCollection<DodaciList>(nameof(DodaciListy)); }
        }

        /// <summary>
        /// Nullable so an unknown route length stays distinct from a real 0 km; TrasaCas follows
        /// the same rule for time.
        /// </summary>
        private double? _TrasaKm;
        [AXBindable("Délka trasy")]
        public double? TrasaKm
        {
            get { return GetMemberValue(nameof(TrasaKm), ref _TrasaKm); }
            set { SetMemberValue(nameof(TrasaKm), value, ref _TrasaKm); }
        }

        private TimeSpan? _TrasaCas;
        [AXBindable("Celkový čas")]
        public TimeSpan? TrasaCas
        {
            get { return GetMemberValue(nameof(TrasaCas), ref _TrasaCas); }
            set { SetMemberValue(nameof(TrasaCas), value, ref _TrasaCas); }
        }

        public override string DejKratkyPopis()
        {
            // Gives the abbreviated day name in the current culture, then dd.MM.yyyy, then the
            // vehicle text and the driver name in parentheses; a null Ridic leaves empty
            // parentheses.
            return $"{Datum.ToString("ddd dd.MM.yyyy")} {Vozidlo}({Ridic})";
        }
    }

    [AXProxy(typeof(Rozvoz))]
    public class ValidaceRozvozu : Validace<Rozvoz>
    {
        public ValidaceRozvozu(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Rozvoz data, IAXObjectChangedEventArgs e)
        {
            // Base handling runs first; after it, only Datum and Sklad changes trigger anything
            // here.
            base.OnChanged(data, e);
            if (e.PropertyName == nameof(Rozvoz.Datum))
            {
                // AddHours on the Date part discards any time in Datum, so a Datum at 14:30 gives
                // Zacatek 08:00 and Konec 22:00 of that same day.
                data.Zacatek = data.Datum.Date.AddHours(8);
                data.Konec = data.Datum.Date.AddHours(22);
            }

            if (e.PropertyName == nameof(Rozvoz.Sklad))
            {
                // If Sklad is cleared, or its Subjekt has no Sidlo, Start and Cil keep their
                // previous values.
                if (data.Sklad?.Subjekt?.Sidlo != null)
                {
                    // An existing Start is overwritten field by field rather than replaced, so any
                    // of its fields not copied below keep their values.
                    if (data.Start == null)
                    {
                        data.Start = new PostovniAdresa(data.Session);
                    }
                    data.Start.Ulice = data.Sklad.Subjekt.Sidlo.Ulice;
                    data.Start.Obec = data.Sklad.Subjekt.Sidlo.Obec;
                    data.Start.PSC = data.Sklad.Subjekt.Sidlo.PSC;
                    data.Start.Latitude = data.Sklad.Subjekt.Sidlo.Latitude;
                    data.Start.Longitude = data.Sklad.Subjekt.Sidlo.Longitude;

                    // Cil receives the same five values, so the run ends where it starts until Cil
                    // is edited.
                    if (data.Cil == null)
                    {
                        data.Cil = new PostovniAdresa(data.Session);
                    }
                    data.Cil.Ulice = data.Sklad.Subjekt.Sidlo.Ulice;
                    data.Cil.Obec = data.Sklad.Subjekt.Sidlo.Obec;
                    data.Cil.PSC = data.Sklad.Subjekt.Sidlo.PSC;
                    data.Cil.Latitude = data.Sklad.Subjekt.Sidlo.Latitude;
                    data.Cil.Longitude = data.Sklad.Subjekt.Sidlo.Longitude;
                }
            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Union drops duplicates, so Sklad and Datum appear once even if the base list
                // already holds them; a new collection is built on every read.
                return new System.Collections.ObjectModel.Collection<string>(base.PropertiesToValidate.Union(new[] { nameof(Rozvoz.Sklad), nameof(Rozvoz.Datum) }).ToList());
            }
        }
    }
}
