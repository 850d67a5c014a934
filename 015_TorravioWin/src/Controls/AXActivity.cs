/*
 * Wraps an appointment-like record around an optional UrceniDat built from a ViewRecord and
 * exposes typed properties mapped to fixed property paths. Setters never touch Data; they store
 * values in a local dictionary. Getters first return a stored value of the right type, then fall
 * back to Data, and finally to the type's default. The implicit conversion hands the wrapped
 * UrceniDat to code that expects it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Torravio.Framework;
using System.Drawing;
using DevExpress.Xpo;

namespace Torravio.Win.Controls
{
    public class AXActivity
    {
        /// <summary>
        /// Returns Data, which is null when the activity was built from a null record; converting a
        /// null AXActivity throws NullReferenceException.
        /// </summary>
        public static implicit operator UrceniDat(AXActivity a)
        {
            return a.Data;
        }
        /// <summary>
        /// Local overrides keyed by property path; values here win over Data on read and are not
        /// written back to Data by this class.
        /// </summary>
        Dictionary<string, object> values = new Dictionary<string, object>();
        public AXActivity(ViewRecord data)
        {
            if (data != null)
            {
                // With no record, Data stays null and every property not set locally reads as
                // default(T).
                Data = new UrceniDat(data);
            }

        }

        public UrceniDat Data { get; set; }

        /// <summary>
        /// Adds or overwrites, so the last value set for a path wins.
        /// </summary>
        private void SetValue(string property, object value)
        {
            if (values.ContainsKey(property))
            {
                values[property] = value;
            }
            else
            {
                values.Add(property, value);
            }
        }

        private T GetValue<T>(string property)
        {
            object o;
            // A stored null never passes the `is T` test, so after Subject = null the getter falls
            // back to Data instead of returning null.
            if (values.TryGetValue(property, out o) && o is T)
            {
                return (T)o;
            }
            else if (Data != null)
            {
                return Data.GetValue<T>(property, default(T), true);
            }
            else
            {
                return default(T);
            }
        }

        public string AppointmentId
        {
            get
            {
                return GetValue<string>("Oid");
            }
            set
            {
                SetValue("Oid", value);
            }
        }

        public bool AllDay
        {
            get
            {
                return GetValue<bool>("Celodenni");
            }
            set
            {
                SetValue("Celodenni", value);
            }
        }

        public bool Editable
        {
            get
            {
                return GetValue<bool>("EditovatelnaAktivita");
            }
            set
            {
                SetValue("EditovatelnaAktivita", value);
            }
        }

        public bool ImTheOwner
        {
            get
            {
                return GetValue<bool>("JsemMajitelem");
            }
            set
            {
                SetValue("JsemMajitelem", value);
            }
        }
        /// <summary>
        /// Dotted paths such as this one are passed unchanged to both the dictionary and
        /// Data.GetValue.
        /// </summary>
        public string Status
        {
            get
            {
                return GetValue<string>("Kategorie.Nazev");
            }
            set
            {
                SetValue("Kategorie.Nazev", value);
            }
        }
        public DateTime Start
        {
            get
            {
                return GetValue<DateTime>("DatumOd");
            }
            set
            {
                SetValue("DatumOd", value);
            }
        }

        public DateTime End
        {
            get
            {
                return GetValue<DateTime>("DatumDo");
            }
            set
            {
                SetValue("DatumDo", value);
            }
        }

        public string Subject
        {
            get
            {
                return GetValue<string>("Nazev");
            }
            set
            {
                SetValue("Nazev", value);
            }
        }

        public string Description
        {
            get
            {
                return GetValue<string>("GUID.DlouhyPopis");
            }
            set
            {
                SetValue("GUID.DlouhyPopis", value);
            }
        }

        /// <summary>
        /// The setter stores a boxed int from ToArgb, which satisfies the int? check in GetValue,
        /// so a locally set colour round-trips through ToColor.
        /// </summary>
        public Color Color
        {
            get
            {
                return GetValue<int?>("Kategorie.Barva").ToColor();
            }
            set
            {
                SetValue("Kategorie.Barva", value.ToArgb());
            }
        }

        public string User
        {
            get
            {
                return GetValue<string>("Uzivatel.ThisString");
            }
            set
            {
                SetValue("Uzivatel.ThisString", value);
            }
        }

        public string Location
        {
            get
            {
                return GetValue<string>("Umisteni");
            }
            set
            {
                SetValue("Umisteni", value);
            }
        }
    }
}
