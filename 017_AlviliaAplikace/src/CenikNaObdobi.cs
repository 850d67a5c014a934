/*
 * Holds one validity period of a price list: a start, an end stored as a date only, and the
 * product prices valid within it. JePlatny is computed by the data layer from the dates against
 * today. RezimVypoctuCen is a flag that is not stored and is handled by CenikNaObdobiValidace.
 * Copying a period runs the base copy with change tracking suspended on the target space.
 */
namespace Alvilia.Aplikace
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Torravio.Framework;
	using Alvilia.Aplikace;
	using DevExpress.Xpo;
	using Alvilia.Komunikace.Core;
	
	// <summary>
	/// Datová třída Ceník na období
	/// </summary>
	[DataInfo("Ceník na obdobi")]
	public class CenikNaObdobi : DatovyObjekt
	{
		public CenikNaObdobi(Session session) : base(session) { }

		private Cenik _Cenik;
		private DateTime _PlatnyOd;
		private DateTime? _PlatnyDo;
		private bool _RezimVypoctuCen;

		/// <summary>
		/// The other end of the Cenik-CenikNaObdobi association.
		/// </summary>
		[AXBindable("Ceník", true, 1), Association("Cenik-CenikNaObdobi")]
		public Cenik Cenik { get { return GetMemberValue(nameof(Cenik), ref _Cenik); }
			set { SetMemberValue(nameof(Cenik), value, ref _Cenik); }
		}

		[AXBindable("Platný OD", "d", true, 2)]
		[Index(2)]
		public DateTime PlatnyOd { get { return GetMemberValue(nameof(PlatnyOd), ref _PlatnyOd); }
			set { SetMemberValue(nameof(PlatnyOd), value, ref _PlatnyOd); }
		}

		[AXBindable("Platný DO", true, 3)]
		[Index(3)]
		public DateTime? PlatnyDo { get { return GetMemberValue(nameof(PlatnyDo), ref _PlatnyDo); }
			// The time part is dropped, so the end always means the whole day; null is kept as
			// null.
			set { SetMemberValue(nameof(PlatnyDo), value == null ? (DateTime?)null : ((DateTime)value).Date, ref _PlatnyDo); }
		}
		/// <summary>
		/// Evaluated as a persistent alias, so it compares both dates with today's date in the data
		/// layer.
		/// </summary>
		[PersistentAlias("PlatnyOd <= Today() and PlatnyDo >= Today()")]
		[AXBindable("Je platný?")]
		public bool JePlatny { get { return AXEvaluateAlias<bool>(nameof(JePlatny), true, false); } }

		/// <summary>
		/// Product prices belonging to this period, linked with PevnaVazba.
		/// </summary>
		[Association("CenikNaObdobi-CenaProduktu"), PevnaVazba]
		[AXBindable("Ceny produktů")]
		public XPCollection<CenaProduktu> CenyProduktu { get { return GetCollection<CenaProduktu>(nameof(CenyProduktu)); } }
		public override string DejKratkyPopis()
		{
			// An open-ended period shows nothing after the dash.
			return $"{Cenik} ({PlatnyOd.ToShortDateString()} - {PlatnyDo?.ToShortDateString()})";
		}

		public override string DejDlouhyPopis()
		{
			return $"{Cenik} ({PlatnyOd.ToShortDateString()} - {PlatnyDo?.ToShortDateString()})";
		}

		[NonPersistent, AXBindable("RezimVypoctuCen", true, 7)]
		public bool RezimVypoctuCen { get { return GetMemberValue(nameof(RezimVypoctuCen), ref _RezimVypoctuCen); }
			set { SetMemberValue(nameof(RezimVypoctuCen), value, ref _RezimVypoctuCen); }
		}

		public override void ZkopirujSe(DatovyObjekt doObjektu)
		{
			foreach (IEnumerable<int> batch in CenyProduktu.Select(x => x.Produkt.Oid).EnumerateInBatches(2000))
			{
				var produkty = doObjektu.Space.Query<Produkt>().Where(x => batch.Contains(x.Oid)).ToList();
			}
			// Tracking is suspended only around the base copy and resumed afterwards with false.
			doObjektu.Space.SuspendTrackingChanges();
			base.ZkopirujSe(doObjektu);
			doObjektu.Space.ResumeTrackingChanges(false);
		}
	}
}
