/*
 * A translation dictionary entry that pairs a source Text with its Preklad in one language. Its
 * revision date both stores when the entry was checked and signals that it was checked.
 * ValidaceSlovniku is registered as the proxy for Slovnik; after entries are saved, it calls
 * SupervisorCore.DropDictionary and then the base handling.
 */
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Slovnik")]
    public class Slovnik : DatovyObjekt
    {
        public Slovnik(DevExpress.Xpo.Session session) : base(session) {}

        private JazykEnum _Jazyk;
        private String _Text;
        private String _Preklad;

        /// <summary>
        /// The first five members keep implicit values 0 to 4, while česky is pinned to 99, so a
        /// new entry's Jazyk defaults to english (0).
        /// </summary>
        public enum JazykEnum
        {
            english,
            polski,
            deutsch,
            slovensky,
            nizozemsky,
            česky = 99
        }

        [AXBindable("Jazyk")]
        public JazykEnum Jazyk {
            get { return GetMemberValue(ref _Jazyk); }
            set { SetMemberValue(value, ref _Jazyk); }
        }

        [AXBindable("Text")]
        public String Text {
            get { return GetMemberValue(ref _Text); }
            set { SetMemberValue(value, ref _Text); }
        }

        [AXBindable("Překlad")]
        public String Preklad {
            get { return GetMemberValue(ref _Preklad); }
            set { SetMemberValue(value, ref _Preklad); }
        }

        /// <summary>
        /// Datum revize slovniku, je bráno za datum preložení                                                  a kontroly
        /// </summary>
        [AXBindable("Datum revize")]
        public DateTime? DatumRevize {
            get { return GetMemberValue<DateTime?>(); }
            set { SetMemberValue<DateTime?>(value); }
        }

        [AXBindable("Zkontrolováno")]
        [DevExpress.Xpo.NonPersistent]
        public bool Zkontrolovano {
            // Not stored: an entry counts as checked exactly when DatumRevize has a value.
            get { return DatumRevize.HasValue; }
            set
            {
                // Setting true stamps the current local time and overwrites any earlier date.
                // Setting false clears the date.
                DatumRevize = value ? DateTime.Now : (DateTime?)null;
            }
        }
    }
    [AXProxy(typeof(Slovnik))]
    public class ValidaceSlovniku : Validace<Slovnik>
    {
        public ValidaceSlovniku(AXSpace dataSpace) : base(dataSpace) {}

        public override void AfterSaved(System.Collections.Generic.IEnumerable<Slovnik> data, System.Collections.Generic.IEnumerable<IAXObject> allObjectsInTransaction)
        {
            // Called once per save batch regardless of how many entries it holds, and before the
            // base AfterSaved runs.
            SupervisorCore.DropDictionary();
            base.AfterSaved(data, allObjectsInTransaction);
        }

    }

}
