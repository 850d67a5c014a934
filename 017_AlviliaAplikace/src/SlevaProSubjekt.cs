/*
 * Stores one discount for a Subjekt within a SkupinaSlevy, indexed as unique per pair. The
 * non-persistent Sleva1 mirrors Sleva: it is filled on load and whenever Sleva changes, and
 * writing it writes Sleva back. The aliased properties aggregate Sleva over all records of the
 * same group, counting only positive values.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Sleva subjektu")]
	[Obrazek("percent")]
	public class SlevaProSubjekt : DatovyObjekt
	{
		private decimal? _Sleva1;
		private decimal _Sleva;
		private SkupinaSlevy _SkupinaSlevy;
		private Subjekt _Subjekt;
		[AXBindable("Subjekt")]
		[Association("Subjekt-Slevy")]
		public Subjekt Subjekt
		{
			get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); }
			set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
		}
		[MemberDesignTimeVisibility()]
		public XPCollection<Produkt> Polozky => SkupinaSlevy?.Produkty;
		[AXBindable("Skupina slevy")]
		[Indexed(nameof(Subjekt), Unique = true)]
		public SkupinaSlevy SkupinaSlevy
		{
			get { return GetMemberValue(nameof(SkupinaSlevy), ref _SkupinaSlevy); }
			set 
			{
				// The reset runs only when SetMemberValue reports a change, so cached values are
				// cleared only when the group really changes.
				if (SetMemberValue(nameof(SkupinaSlevy), value, ref _SkupinaSlevy))
					ResetCachedValues();
			}
		}
		[AXBindable("Sleva")]
		public decimal Sleva
		{
			get { return GetMemberValue(nameof(Sleva), ref _Sleva); }
			set { SetMemberValue(nameof(Sleva), value, ref _Sleva); }
		}

		public SlevaProSubjekt(Session session) : base(session) { }

		public override bool GenerujeGUID
		{
			get
			{
				return false;
			}
		}
		protected override void OnLoaded()
		{
			base.OnLoaded();
			// New objects keep Sleva1 null, while loaded ones copy the stored Sleva into it.
			if (!IsNew)
				Sleva1 = Sleva;
		}
		protected override void OnChanged(string propertyName, object oldValue, object newValue)
		{
			base.OnChanged(propertyName, oldValue, newValue);
			if (propertyName == nameof(Sleva))
			{
				// Copying only on a difference ends the loop through the Sleva1 setter, which
				// assigns Sleva again with an equal value.
				if (Sleva1 == null || Sleva != Sleva1.Value)
					Sleva1 = Sleva;
			}
		}
		[AXBindable("Sleva 1", Mask = "##")]
		[NonPersistent]
		public decimal? Sleva1
		{
			get { return GetMemberValue(nameof(Sleva1), ref _Sleva1); }
			set
			{
				SetMemberValue(nameof(Sleva1), value, ref _Sleva1);
				if (value != null)
				{
					// When both are 0, the backing field is set to -1 first, so the following
					// assignment of 0 differs from the stored value.
					if (value.Value == 0 && _Sleva == 0)
						_Sleva = -1;
					Sleva = value.Value;
				}
			}
		}
		[AXBindable("Průměrná sleva")]
		[PersistentAlias("[<SlevaProSubjekt>][SkupinaSlevy.Oid = ^.SkupinaSlevy.Oid and Sleva > 0].Avg(Sleva)")]
		public decimal PrumernaSleva => SkupinaSlevy == null ? 0 : AXEvaluateAlias<decimal>(nameof(PrumernaSleva), true, false);
		[AXBindable("Minimální sleva")]
		[PersistentAlias("[<SlevaProSubjekt>][SkupinaSlevy.Oid = ^.SkupinaSlevy.Oid and Sleva > 0].Min(Sleva)")]
		public decimal MinimalniSleva => AXEvaluateAlias<decimal>(nameof(MinimalniSleva), true, false);
		[AXBindable("Maximální sleva")]
		[PersistentAlias("[<SlevaProSubjekt>][SkupinaSlevy.Oid = ^.SkupinaSlevy.Oid and Sleva > 0].Max(Sleva)")]
		public decimal MaximalniSleva => AXEvaluateAlias<decimal>(nameof(MaximalniSleva), true, false);
		public override string DejKratkyPopis()
		{
			return $"{SkupinaSlevy} {Sleva}";
		}
	}
}
