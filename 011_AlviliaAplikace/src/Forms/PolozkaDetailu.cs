/*
 * Holds one entry of a detail view: the detail specification, the caption to show and a list of
 * UrceniDataSHodnotou items. Detail and Nazev simply pass through to their private fields; Hodnoty
 * is a public field that starts as an empty list.
 */
using System.Collections.Generic;

namespace Alvilia.Aplikace.Forms
{
    public class PolozkaDetailu
    {
        private DetailniNahledDat _Detail;
        private string _Nazev;
        /// <summary>
        /// Podrobná specifikace detailního nálhedu
        /// </summary>
        public DetailniNahledDat Detail
        {
            get
            {
                return _Detail;
            }
            set
            {
                _Detail = value;
            }
        }

        /// <summary>
        /// Název, který se zobrazí v detailu
        /// </summary>
        public string Nazev
        {
            get
            {
                return _Nazev;
            }
            set
            {
                _Nazev = value;
            }
        }

        private bool Bold { get; set; }

        public List<UrceniDataSHodnotou> Hodnoty = new List<UrceniDataSHodnotou>();
    }
}
