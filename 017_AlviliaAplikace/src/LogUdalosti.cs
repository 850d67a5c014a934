/*
 * Persists an application event log entry with a name, severity, unlimited-length text, an owned
 * Identita and a delayed-load screenshot. The keyword and short-description overrides build search
 * and display text from these fields, and TextWindows reads the stored text back with CRLF line
 * endings.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Log události")]
    public class LogUdalosti : DatovyObjekt
    {
        public LogUdalosti(Session session) : base(session) { }

        /// <summary>
        /// PotlacitPopisy is set before the base call, so it is already in effect during base
        /// initialisation. Each new entry gets its own Identita in the same session, which
        /// Aggregated deletes along with the entry.
        /// </summary>
        public override void AfterConstruction()
        {
            PotlacitPopisy = true;
            base.AfterConstruction();
            Identita = new Identita(Session);
        }

        public override string DejKlicovaSlova()
        {
            // A null Identita, Nazev or Text each contributes empty text, so the result still has
            // both separating spaces.
            return Nazev + " " + Identita?.ToString() + " " + Text;
        }

        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        public override bool GenerujeGUID { get { return false; } }

        private Identita _Identita;
        [AXBindable("Identita"), Aggregated]
        public Identita Identita { get { return GetMemberValue(value: ref _Identita); } set { SetMemberValue(value, ref _Identita); } }

        private LogSeverityEnum _Dulezitost;
        [AXBindable("Dulezitost")]
        public LogSeverityEnum Dulezitost { get { return GetMemberValue(value: ref _Dulezitost); } set { SetMemberValue(value, ref _Dulezitost); } }

        private string _Log;
        [AXBindable("Text"), Size(SizeAttribute.Unlimited)]
        public string Text { get { return GetMemberValue(value: ref _Log); } set { SetMemberValue(value, ref _Log); } }

        [PersistentAlias("Text")]
        public string TextWindows
        {
            get
            {
                // Removes every CR and then turns each LF into CRLF, so both "a\r\nb" and "a\nb"
                // become "a\r\nb", and a null text stays null.
                var text = Convert.ToString(EvaluateAlias("TextWindows"));
                return text?.Replace("\r", "").Replace("\n", "\r\n");

            }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev { get { return GetMemberValue(value: ref _Nazev); } set { SetMemberValue(value, ref _Nazev); } }

        private byte[] _Screenshot;
        /// <summary>
        /// Delayed loads the bytes only on first access to the property, so plain loads of entries
        /// skip them.
        /// </summary>
        [AXBindable("Screenshot", Delayed = true), Delayed]
        public byte[] Screenshot { get { return GetMemberValue(value: ref _Screenshot); } set { SetMemberValue(value, ref _Screenshot); } }
    }
}
