/*
 * A persistent attachment of an automatic email. It holds a serialized report (Sestava), its
 * export type and export parameters, and an object expression. It is tied to its email through the
 * "AutomatickyEmail-Prilohy" association, and it derives from that email the data type the
 * attachment works over.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Příloha automatického emailu")]
	public class PrilohaAutomatickehoEmailu : DatovyObjekt
	{
		public override bool GenerujeGUID
		{
			get
			{
				return false;
			}
		}

		[NonPersistent]
		public Type TypDataInfo
		{
			// This resolves the type through the email's TypDat key. It yields null when there is
			// no email, the email has no TypDat, or the key is zero or less.
			get
			{
				if (AutomatickyEmail?.TypDat?.Oid > 0)
				{
					return SupervisorKlasikCore.DejTypDat(AutomatickyEmail.TypDat.Oid);
				}
				return null;
			}
		}

		public PrilohaAutomatickehoEmailu(Session session) : base(session) { }

		private string _ObjektExpression;
		[AXBindable("Objekt expression")]
		public string ObjektExpression
		{
			get { return GetMemberValue(ref _ObjektExpression); }
			set { SetMemberValue(ref _ObjektExpression, value); }
		}

		private Serializace _Sestava;
		[AXBindable("Sestava")]
		public Serializace Sestava
		{
			get { return GetMemberValue(ref _Sestava); }
			set { SetMemberValue(ref _Sestava, value); }
		}

		private TypExportuReportuEnum _TypExportu;
		[AXBindable("Typ exportu")]
		public TypExportuReportuEnum TypExportu
		{
			get { return GetMemberValue(ref _TypExportu); }
			set { SetMemberValue(ref _TypExportu, value); }
		}

		private string _ParametryExportu;
		[AXBindable("Parametry exportu")]
		public string ParametryExportu
		{
			get { return GetMemberValue(ref _ParametryExportu); }
			set { SetMemberValue(ref _ParametryExportu, value); }
		}

		/// <summary>
		/// This is the owning side of "AutomatickyEmail-Prilohy", so assigning an email adds the
		/// attachment to that email's attachments.
		/// </summary>
		[AXBindable("AutomatickyEmail")]
		[Association("AutomatickyEmail-Prilohy")]
		public AutomatickyEmail AutomatickyEmail
		{
			get { return GetMemberValue(ref _AutomatickyEmail); }
			set { SetMemberValue(ref _AutomatickyEmail, value); }
		}
		private AutomatickyEmail _AutomatickyEmail;
	}
}
