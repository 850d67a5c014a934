/*
 * Dialog that shows the Protokol text in one memo field. Init copies Protokol into the field once,
 * so the caller must set Protokol before Init runs, and later changes are not shown.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using Torravio.Framework;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using System.ServiceModel.Channels;

namespace Alvilia.Aplikace
{
	public class DialogProtokolAkce : FormKlasik
	{
		public string Protokol = "";

		private Torravio.Framework.Application.AXMemoDataField MemoDataFieldProtokol;

		public DialogProtokolAkce(Torravio.Framework.AXFormTask task = null)
			: base(task)
		{
		}

		protected override void Init()
		{
			base.Init();
			MemoDataFieldProtokol = new Torravio.Framework.Application.AXMemoDataField(this, "MemoDataFieldProtokol")
			{
				Caption = "Protokol"
			};
			MemoDataFieldProtokol.Data = Protokol;
			Add(MemoDataFieldProtokol);
		}

		public override string GetCaption()
		{
			return "Protokol akce";
		}

		/// <summary>
		/// Only passes the base value through.
		/// </summary>
		public override string SerializationType
		{
			get
			{
				return base.SerializationType;
			}
		}
	}
}
