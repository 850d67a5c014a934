/*
 * Holds a user's WinForms appearance preferences as an XmlSerializer-compatible object whose
 * properties read and write global DevExpress and thread state directly. It also stores start-up
 * task choices as plain arrays. Ulozit writes AplikaceHelper.NastaveniUzivatele as bytes into a
 * Serializace row keyed by a fixed class name and the user's Oid, and Nacti reads such a row back
 * into a new instance. The start-task methods keep UlohaPoStartu and the Vyber flags in
 * ParametryUlohyPoStartu aligned with UlohyPoStartu by index.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public class NastaveniVzhleduWinforms
    {
        private const string bezierskin = "The Bezier";

        public string TemaVzhledu
        {
            // Re-applies the current palette with the new skin. The BarevneSchema setter in turn
            // re-applies the current skin with the new palette, so setting the two in either order
            // ends with both applied.
            set { DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(value, this.BarevneSchema); }
            get
            {
                return DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
            }
        }
        public string Jazyk
        {
            // Replaces the UI culture of the calling thread only, and an unknown culture name
            // throws CultureNotFoundException. The getter returns just the two-letter code, so
            // "cs-CZ" reads back as "cs".
            set { System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(value); }
            get
            {
                return System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
        }

        public string BarevneSchema
        {
            set { DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(this.TemaVzhledu, value); }
            get
            {
                return DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSvgPaletteName;
            }
        }
        public bool RezimTabletu
        {
            get
            {
                return DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode == DevExpress.LookAndFeel.TouchUIMode.True;
            }
            set
            {
                // On switches touch scrolling, touch UI and pixel scrolling on. Off restores
                // desktop scrolling and touch off, and also sets animations to DemosOnly, which
                // PouzivatAnimace reports as false.
                if (value)
                {
                    DevExpress.XtraEditors.WindowsFormsSettings.ScrollUIMode = DevExpress.XtraEditors.ScrollUIMode.Touch;
                    DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.True;
                    DevExpress.XtraEditors.WindowsFormsSettings.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.True;
                }
                else
                {
                    DevExpress.XtraEditors.WindowsFormsSettings.ScrollUIMode = DevExpress.XtraEditors.ScrollUIMode.Desktop;
                    DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.False;
                    DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode = DevExpress.XtraEditors.AnimationMode.DemosOnly;
                }
            }
        }
        public bool MaleRozliseni
        {
            get; set;
        }
        public bool FullTextBezCTRL
        {
            get;
            set;
        }
        public bool AutomatickaSirkaSloupcu
        {
            get;
            set;
        }
        public bool ViceInformaciNaObrazovce
        {
            get
            {
                // Only DefaultBoolean.True counts as compact; Default reads as false.
                return DevExpress.XtraEditors.WindowsFormsSettings.CompactUIMode == DevExpress.Utils.DefaultBoolean.True;
            }
            set
            {
                DevExpress.XtraEditors.WindowsFormsSettings.CompactUIMode = value ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
            }
        }
        public bool PouzivatAnimace
        {
            get { return DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode != DevExpress.XtraEditors.AnimationMode.DemosOnly; }
            set
            {
                // Enabling also forces DirectX painting; disabling does not undo that.
                DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode = value ? DevExpress.XtraEditors.AnimationMode.EnableAll : DevExpress.XtraEditors.AnimationMode.DemosOnly;
                if (value) DevExpress.XtraEditors.WindowsFormsSettings.ForceDirectXPaint();
            }
        }
        public Torravio.Framework.Supervisor.ImagesTypeEnum TypIkon
        {
            get
            {
                return Torravio.Framework.Supervisor.ImageType;
            }
            set
            {
                Torravio.Framework.Supervisor.ImageType = value;
            }
        }
        public Color Barva1
        {
            get { return DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor; }
            // No filtering here, unlike Barva2: an Empty colour is passed straight to the skin
            // mask.
            set { DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor = value; }
        }

        public Color Barva2
        {
            get { return DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor2; }
            set
            {
                // Empty colours and colours whose Name is "0" are skipped, leaving the current
                // mask colour in place.
                if (!value.IsEmpty)
                {
                    if (value.Name != "0") DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinMaskColor2 = value;
                }
            }
        }

        public DateTime PracovniDobaKalendareOd { get; set; }
        public DateTime PracovniDobaKalendareDo { get; set; }
        public bool VetsiOdsazeniURadkuTabulek
        {
            get; set;
        }
        public enum StylRibonuEnum
        {
            Torravio,
            OfficeXP,
            Office2007,
            Office2010,
            Office2013,
            TabletOffice,
            TabletOfficeEx,
            UniversalAppsUI,
            MacOS
        }
        public StylRibonuEnum StylProgramu { get; set; } = StylRibonuEnum.Office2013;
        /// <summary>
        /// Starts as an empty array, so the value is never null unless something assigns null.
        /// </summary>
        public string[] OblibeneUlohy { get; set; } = new string[0];

        public bool BarevneRozliseniRadkuTabulek { get; set; } = true;

        bool _obarvovatFormularePodleBarvyTypu;
        public bool ObarvovatFormularePodleBarvyTypu
        {
            get
            {
                // True only when the flag is set and the active skin name contains one of the
                // listed names; a null skin name gives false.
                return !(new[] { "Office 2016", "Office 2013", "Visual Studio 2013" }.Any(x => TemaVzhledu?.Contains(x) ?? false)) ? false : _obarvovatFormularePodleBarvyTypu;
            }
            set { _obarvovatFormularePodleBarvyTypu = value; }
        }


        /// <summary>
        /// Fixed Trida value for the Serializace row; Ulozit and Nacti both look the row up by it
        /// together with the user's Oid.
        /// </summary>
        const string tridaserializaci = "nastaveniwinform";
        public void Ulozit(Uzivatel u = null)
        {
            // Falls back to the logged-in user. Nothing is saved when there is no user or when its
            // Oid is not positive.
            if (u == null) u = Uzivatel.PrihlasenehyUzivatel;
            if (u?.Oid > 0)
            {
                using (var s = new DatovyProstor(typeof(Serializace), "uživatelské nastavení"))
                {
                    // The user is fetched again inside the new session, so the Serializace row
                    // refers to an object that belongs to that session.
                    Uzivatel ut = s.Session.GetObjectByKey<Uzivatel>(u.Oid);
                    // Reuses the user's first matching row or creates a new one marked Vychozi and
                    // not Systemove.
                    var d = s.Query<Serializace>().FirstOrDefault(x => x.Trida == tridaserializaci && x.Uzivatel.Oid == ut.Oid) ?? new Serializace(s) { Trida = tridaserializaci, Uzivatel = ut, Systemove = false, Vychozi = true };
                    var xs = new XmlSerializer(typeof(NastaveniVzhleduWinforms));
                    using (var ms = new MemoryStream())
                    {
                        // The object written is the shared AplikaceHelper.NastaveniUzivatele,
                        // whichever instance Ulozit is called on.
                        xs.Serialize(ms, AplikaceHelper.NastaveniUzivatele);
                        d.XML = ms.ToByteArray();
                    }
                    // A failed save is logged, and the session's exception is then rethrown to the
                    // caller.
                    if (!s.Save(true))
                    {
                        Torravio.Framework.SupervisorCore.LogException(s.Exception);
                        throw s.Exception;
                    }
                }
            }
        }
        public static NastaveniVzhleduWinforms Nacti(Uzivatel u = null)
        {
            // Returns a fresh default instance when there is no user, no stored row, or any
            // exception; exceptions, including unreadable XML, are logged first.
            try
            {
                if (u == null) u = Uzivatel.PrihlasenehyUzivatel;
                if (u?.Oid > 0)
                {
                    using (var s = Torravio.Framework.SupervisorCore.GetSession())
                    {
                        var data = s.Query<Serializace>().Where(x => x.Trida == tridaserializaci && x.Uzivatel.Oid == u.Oid).Select(x => x.XML).FirstOrDefault();
                        if (data != null)
                        {
                            var xs = new XmlSerializer(typeof(NastaveniVzhleduWinforms));
                            using (var ms = new MemoryStream(data))
                            {
                                return xs.Deserialize(ms) as NastaveniVzhleduWinforms;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.LogException(ex);
            }
            return new NastaveniVzhleduWinforms();
        }
        public float VelikostPisma
        {
            get
            {
                return DevExpress.Utils.AppearanceObject.DefaultFont.Size;
            }
            set
            {
                // Clamped to the range 8 to 12: 14 becomes 12, 5 becomes 8, and 10 stays 10. The
                // family is kept from the current default font.
                value = Math.Min(12, Math.Max(value, 8));
                DevExpress.Utils.AppearanceObject.DefaultFont = new Font(this.DruhPisma, value);
            }
        }
        public bool DotazNaUzavreniProgramu { get; set; }
        public string DruhPisma
        {
            get
            {
                return DevExpress.Utils.AppearanceObject.DefaultFont.Name;
            }
            set
            {
                // Keeps the current default font size and changes only the family.
                DevExpress.Utils.AppearanceObject.DefaultFont = new Font(value, this.VelikostPisma);
            }
        }
        public bool HamburgerMenu { get; set; }

        public string[] UlohyPoStartu { get; set; }
        /// <summary>
        /// Entries match UlohyPoStartu by index. The array can be shorter, longer or null, so every
        /// reader bounds its loop by both lengths.
        /// </summary>
        public (string Nazev, string Parametry, bool Vyber)[] ParametryUlohyPoStartu { get; set; }

        public string UlohaPoStartu { get; set; }

        public int? DejIndexVychoziUlohy()
        {
            // Two-step lookup. First it returns the lowest index whose Vyber flag is set, scanning
            // only indexes present in both arrays. Otherwise it looks for an ordinal,
            // case-sensitive match of UlohaPoStartu. Example: three tasks with two parameter
            // entries, the second flagged, gives 1; with no flag and UlohaPoStartu equal to the
            // third name it gives 2; no match gives null.
            var n = UlohyPoStartu?.Length ?? 0;
            for (var i = 0; i < Math.Min(n, ParametryUlohyPoStartu?.Length ?? 0); i++)
            {
                if (ParametryUlohyPoStartu[i].Vyber) return i;
            }
            if (!string.IsNullOrWhiteSpace(UlohaPoStartu))
            {
                for (var i = 0; i < n; i++)
                {
                    if (string.Equals(UlohyPoStartu[i], UlohaPoStartu, StringComparison.Ordinal)) return i;
                }
            }
            return null;
        }

        public void NastavVychoziUlohu(int? index)
        {
            var pocet = UlohyPoStartu?.Length ?? 0;
            // A null or out-of-range index clears both the name and every Vyber flag. Example:
            // with 3 tasks, index 3 sets UlohaPoStartu to null.
            var platny = index.HasValue && index.Value >= 0 && index.Value < pocet;
            UlohaPoStartu = platny ? UlohyPoStartu[index.Value] : null;
            NastavVybranyIndex(platny ? index : null);
        }

        public void NastavVychoziUlohu(string nazevUlohy)
        {
            UlohaPoStartu = string.IsNullOrWhiteSpace(nazevUlohy) ? null : nazevUlohy;
            // Choosing by name clears all Vyber flags, so DejIndexVychoziUlohy falls back to the
            // name match. A blank name clears the choice entirely.
            NastavVybranyIndex(null);
        }

        private void NastavVybranyIndex(int? index)
        {
            var pocet = UlohyPoStartu?.Length ?? 0;
            var puvodni = ParametryUlohyPoStartu ?? Array.Empty<(string, string, bool)>();
            // Rebuilds the array to exactly the length of UlohyPoStartu. Existing name and
            // parameter entries are kept by index, missing ones become nulls, extra ones are
            // dropped, and only the given index gets Vyber true.
            var nove = new (string, string, bool)[pocet];
            for (var i = 0; i < pocet; i++)
            {
                var z = i < puvodni.Length ? puvodni[i] : (null, null, false);
                nove[i] = (z.Item1, z.Item2, index.HasValue && i == index.Value);
            }
            ParametryUlohyPoStartu = nove;
        }

        public string MenuVlastni { get; set; }
    }
    
    
}
