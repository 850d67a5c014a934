/*
 * Holds the behaviour settings group, named "Chování" unless a caller passes another name, with
 * serialized defaults for row rights, the sales-receipt flow, opening a single data instance,
 * lookup result count, start task and double-click action. PocetVyhledanychVetHledacku keeps no
 * field of its own: it reads and writes a static on AXLookupInfoBase, so its value is shared
 * process-wide rather than held per instance.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    public class NastaveniChovani : NastaveniBase
    {
        #region Constructors
        public NastaveniChovani()
            : base("Chování")
        {
        }

        public NastaveniChovani(string nazev)
            : base(nazev)
        {
        }
        #endregion

        #region Properties
        private string _StartovaciUloha = "KalendarTask";

        /// <summary>
        /// The default is the bitwise OR of four flags; AXEnumSerializable is used here instead of
        /// AXSerializable.
        /// </summary>
        [AXEnumSerializable]
        public RightEnum VychoziPravoKRadam { get; set; } = RightEnum.ZobrazitNaformulari | RightEnum.Noveobjekty | RightEnum.Aktualizovatobjekty | RightEnum.SmazaniobjektuNapi;

        [AXSerializable]
        public bool NovaProdejkaPouzePresZaplatit { get; set; } = true;

        [AXSerializable]
        public bool OteviratPouzeJednuInstanciDat { get; set; } = false;

        [AXSerializable]
        public int PocetVyhledanychVetHledacku
        {
            get => AXLookupInfoBase.TopReturnedFullTextRecords;
            // Zero becomes 20, so a stored count of 0 falls back to 20 results; any other value,
            // negative included, is kept as given.
            set => AXLookupInfoBase.TopReturnedFullTextRecords = value == 0 ? 20 : value;
        }

        [AXSerializable]
        [DisplayName("Výchozí úloha")]
        public string StartovaciUloha
        {
            get => _StartovaciUloha;
            set => _StartovaciUloha = value;
        }

        [AXSerializable]
        public bool UkazovatSklademACenu { get; set; } = false;

        [Category("Chování")]
        [DisplayName("Akce při dvojkliku")]
        [AXEnumSerializable]
        public VychoziRychlaAkceEnum TypVychoziAkce { get; set; }
        #endregion
    }
}
