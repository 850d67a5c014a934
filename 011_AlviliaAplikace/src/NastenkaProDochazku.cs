/*
 * Defines an Uloha, captioned Nástěnka, that builds a new FormNastenkaDochazky around itself on
 * each call to GetFormInternal.
 */
using DevExpress.Xpo;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraEditors.Repository;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace {
	public class NastenkaProDochazku : Uloha {
		public NastenkaProDochazku() {
			Caption = "Nástěnka";
		}

		protected override object GetFormInternal() {

			return new FormNastenkaDochazky(this);
		}
	}
}
