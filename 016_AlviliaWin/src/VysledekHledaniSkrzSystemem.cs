/*
 * Holds one search result: its display name, its type, its key and the data space it came from;
 * ToString returns the name, so lists show that. Odskoc opens the result and DejObrazek picks its
 * icon, both branching the same way. A key of type string with a Typ derived from Uloha is looked
 * up as a task by name, and a Guid key with a Typ derived from DatovyObjekt is treated as a data
 * object of that type.
 */
using System;
using System.Drawing;
using DevExpress.XtraPrinting;
using Torravio.Framework;
using DevExpress.XtraBars;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using DevExpress.LookAndFeel;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    public class VysledekHledaniSkrzSystemem
    {

        private AXSpace _DataSpace;
        private object _Klic;
        private Type _Typ;
        private string _Nazev;

        /// <summary>
        /// Modul
        /// </summary>
        public string Nazev { get => _Nazev; set => _Nazev = value; }
        /// <summary>
        /// Datovy prostor
        /// </summary>
        public AXSpace DataSpace { get => _DataSpace; set => _DataSpace = value; }
        /// <summary>
        /// Typ objektu
        /// </summary>
        public Type Typ { get => _Typ; set => _Typ = value; }
        /// <summary>
        /// Přepisovatelný klíč objektu
        /// </summary>
        public object Klic { get => _Klic; set => _Klic = value; }

        /// <summary>
        /// Převedení na string
        /// </summary>
        /// <returns>Zobrazovaný text</returns>
        public override string ToString()
        {
            return Nazev;
        }

        /// <summary>
        /// Otevře objekt v klasickém režimu
        /// </summary>
        public async void Odskoc()
        {
            if (typeof(Uloha).IsAssignableFrom(Typ) && Klic is string)
            {
                // Nothing happens when no task has that name or the task found is not an Uloha.
                if (SupervisorCore.GetTaskByName((string)Klic) is Uloha uloha)
                    (await uloha.RunEx()).Show();
            }

            if (typeof(DatovyObjekt).IsAssignableFrom(Typ) && Klic is Guid)
            {
                // The Guid is passed as a one-element key array together with the type.
                ChovaniAplikace.OpravData(Typ, new object[] { Klic });
            }
        }

        public Image DejObrazek()
        {

            if (typeof(Uloha).IsAssignableFrom(Typ) && Klic is string)
            {
                if (SupervisorCore.GetTaskByName((string)Klic) is Uloha uloha)
                    return Supervisor.GetSmallImage(uloha.ImageName);
            }

            if (typeof(DatovyObjekt).IsAssignableFrom(Typ) && Klic is Guid)
            {
                // This branch reads DataSpace, so it must be set on data object results.
                AXMetadata info = DataSpace.GetIAXObjectMetaData(Typ);
                if (info != null)
                    return info.GetImage();
            }

            // Null for every other combination, for example a task type that does not derive from
            // Uloha.
            return null;

        }
    }
}
