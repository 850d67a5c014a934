using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Kontejner na stavební kameny pro tiskovou sestavu.
    /// </summary>
    public class KontejnerNaPodminky
    {
        private int _VelikostPopisku;

        public AXForm Form { get; set; }

        public Dictionary<string, IPodminkaSestavy> Podminky { get; set; } = new Dictionary<string, IPodminkaSestavy>();

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="form">Formulář, do kterého se přidají prvky sestavy.</param>
        public KontejnerNaPodminky(AXForm form)
        {
            Form = form;
            // Label sizes are announced only after the form has loaded, so a change made earlier
            // is sent again at this point.
            form.AfterLoaded += Form_AfterLoaded;
        }

        private void Form_AfterLoaded(object sender, EventArgs e)
        {
            OnVelikostPopiskuZmenena();
        }

        /// <summary>
        /// Kritéria odvozená z podmínek.
        /// </summary>
        public CriteriaOperator CriteriaWhere
        {
            get
            {
                // Where conditions are combined with AND starting from null; the & operator keeps
                // the other operand when one side is null. With no conditions the result is null,
                // meaning no filter.
                return Podminky.Values.Where(x => x.Varianta == VariantaPodminkySestavyEnum.Where).Aggregate((CriteriaOperator)null, (x, y) => x & y.Criteria);
            }
        }

        /// <summary>
        /// Kritéria odvozená z podmínek.
        /// </summary>
        public CriteriaOperator CriteriaHaving
        {
            get
            {
                // This is built the same way as CriteriaWhere, but from conditions in the Having
                // variant.
                return Podminky.Values.Where(x => x.Varianta == VariantaPodminkySestavyEnum.Having).Aggregate((CriteriaOperator)null, (x, y) => x & y.Criteria);
            }
        }

        /// <summary>
        /// Přidá podmínku do šablony.
        /// </summary>
        /// <typeparam name="T">Typ podmínky.</typeparam>
        /// <param name="jmeno">Jméno komponenty.</param>
        /// <param name="vyraz">Výraz použitý v kritériích.</param>
        /// <param name="popisek">Popisek komponenty.</param>
        /// <param name="varianta">Varianta, podle které se rozhodne kam se vloží daný filtr - buď do Where nebo Having.</param>
        /// <param name="hodnota">Výchozí hodnota komponenty.</param>
        /// <returns>Vrací instanci komponenty.</returns>
        public PodminkaSestavy<T> PridejPodminku<T>(
            string jmeno,
            string vyraz,
            string popisek = null,
            VariantaPodminkySestavyEnum varianta = VariantaPodminkySestavyEnum.Where,
            Aggregate? funkceHaving = null,
            T hodnota = default)
        {
            // An empty name, a duplicate name or a missing form means no condition is added and
            // null is returned.
            if (Form != null && jmeno.IsNotWhiteSpace() && !Podminky.ContainsKey(jmeno))
            {
                var ctrl = new PodminkaSestavy<T>(Form, jmeno)
                {
                    Caption = popisek,
                    Vyraz = vyraz,
                    Varianta = varianta,
                    FunkceHaving = funkceHaving,
                };

                // The default value is stored at index 0 of the condition before it is added to
                // the form.
                ctrl[0] = hodnota;

                Form.Add(ctrl);
                Podminky.Add(jmeno, ctrl);

                return ctrl;
            }

            return null;
        }

        public void UpdateVilikostPopisku(int dpi)
        {
            // The width comes from the caption with the most characters, which is not always the
            // widest one when drawn, plus a 20-pixel margin, converted to DPI-independent units.
            // With no conditions an empty string is measured. A null caption counts as having no
            // characters.
            VelikostPopisku = (Supervisor.MeasureString(Podminky.Values
                .Select(x => ((AXControl)x).Caption)
                .OrderByDescending(x => x?.Length ?? 0)
                .FirstOrDefault() ?? "", null)
                .Width + 20)
                    .ToDpiIndependent(dpi);
        }

        /// <summary>
        /// Velikost popisku v DPI nezávislých jednotkách.
        /// </summary>
        public int VelikostPopisku
        {
            get
            {
                return _VelikostPopisku;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (_VelikostPopisku == value)
                {
                    return;
                }

                _VelikostPopisku = value;

                OnVelikostPopiskuZmenena();
            }
        }

        /// <summary>
        /// Odvolání metod změny velikosti popisku komponenty.
        /// </summary>
        protected virtual void OnVelikostPopiskuZmenena()
        {
            // Before the form is loaded the event is suppressed; Form_AfterLoaded raises it later.
            if (Form?.IsLoaded == true)
            {
                VelikostPopiskuZmenena?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler VelikostPopiskuZmenena;

        public string DejPopisekPodminky(string jmeno)
        {
            if (Podminky.TryGetValue(jmeno, out var podminka) && podminka is AXControl ctrl)
            {
                return ctrl.Caption;
            }

            // An unknown name, or a condition that is not a control, falls back to the name
            // itself.
            return jmeno;
        }

        public T DejHotnotuPodminy<T>(string nazev)
        {
            // The value is returned only when the stored condition's type argument is exactly T;
            // otherwise the default is returned.
            if (Podminky.TryGetValue(nazev, out var podminka) && podminka is PodminkaSestavy<T> p)
            {
                return p.Value;
            }

            return default;
        }
        public Func<T, bool> DejFunkciPodminky<T>(string nazev)
        {
            if (Podminky.TryGetValue(nazev, out var podminka) && podminka is PodminkaSestavy<T> p)
            {
                return p.FukcePodminky;
            }

            // An unknown name, or a type that does not match, gives a predicate that accepts
            // everything.
            return x => true;
        }

        public CriteriaOperator DejCriteriaPodminky(string nazev)
        {
            if (Podminky.TryGetValue(nazev, out var podminka))
            {
                return podminka.Criteria;
            }

            return null;
        }

        public bool JePodminkaVybrana(string nazev)
        {
            return Podminky.TryGetValue(nazev, out var podminka) && podminka.Vybrana;
        }

        internal string DejPopisPodminek()
        {
            // Only selected Where conditions are described, joined by " & ". With none, the result
            // is null.
            return Podminky.Values
                .Where(x => x.Varianta == VariantaPodminkySestavyEnum.Where && x.Vybrana)
                .Aggregate((string)null, (x, y) => $"{x}{(x == null ? null : " & ")}{y}");
        }
    }
}
