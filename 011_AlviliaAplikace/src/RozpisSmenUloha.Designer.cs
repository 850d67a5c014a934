using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Graphics;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;

namespace Alvilia.Aplikace
{
	public class RozpisSmenUloha : Uloha
	{
		public RozpisSmenUloha()
		{
			this.Caption = "Rozpis směn";
		}

		protected override object GetFormInternal()
		{
			return new RozpisSmenForm(this);
		}
	}
}
