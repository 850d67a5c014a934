/*
 * Sets how stock inventory documents behave in the framework through classes bound to
 * InventuraZasob by AXProxyAttribute. It supplies captions for some properties, property rights
 * once an inventory is finished or merged, and validation hooks. The hooks keep the document's
 * system state current by calling NastavSystemovyStav whenever the inputs to that state may have
 * changed.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxyAttribute(typeof(InventuraZasob))]
	public class InventuraZasobMetadata : DokladMetadataBase<InventuraZasob>
	{
		public InventuraZasobMetadata() { }
		
		public override PopisNazvu DejNazvyClenuDat(string propertyName)
		{
			// Only Datum, DatumPorizeni and JeZuctovan get their own captions here; any other name
			// falls through to the base document captions.
			switch (propertyName)
			{
				case "Datum":
					return "Ke dni";
				case "DatumPorizeni":
					return "Pořízena";
				case "JeZuctovan":
					return "Zaúčtována?";
				default:
					return base.DejNazvyClenuDat(propertyName);
			}
		}
	}

	[AXProxyAttribute(typeof(InventuraZasob))]
	public class PravaKInventure : PravaKDokladu
	{
		public PravaKInventure(AXSpace dataSpace) : base(dataSpace) { }
	}

	[AXProxyAttribute(typeof(InventuraZasob))]
	class InventuraZasobRights : PravaKDokladu
	{
		public InventuraZasobRights(AXSpace dataSpace) : base(dataSpace) { }

		/// <summary>
		/// Rules apply only to a concrete InventuraZasob and a named property; a null property name
		/// or other data goes to the base rights.
		/// </summary>
		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			var item = data as InventuraZasob;
			if (item != null && propertyName != null)
				if (item.SystemovyStav == SystemovyStavInventuryZasobEnum.Inventura_dokončena || item.SystemovyStav == SystemovyStavInventuryZasobEnum.Inventura_sloučena)
					if (propertyName == nameof(InventuraZasob.DatumDo) && item.SystemovyStav != SystemovyStavInventuryZasobEnum.Inventura_sloučena || propertyName == nameof(InventuraZasob.Poznamka))
						return RightEnum.Read | RightEnum.Update | RightEnum.Create | RightEnum.Delete;
					else return RightEnum.Read;
			return base.GetDataRightEnum(propertyName, data);
		}
	}

	[AXProxyAttribute(typeof(InventuraZasob))]
	public class InventuraZasobValidace : DokladValidace<InventuraZasob>
	{
		public InventuraZasobValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(InventuraZasob data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
			// Each new inventory starts in validation group 1.
			if (e.Reason == IAXObjectChangedReasonEnum.Create)
				data.ValidationGroupIndex = 1;
			// The state is recomputed on entering edit mode only when the data space is driven by
			// InventuraZasob itself.
			if (e.BecomeEditable && data.DatovyProstor.UrcujiciTypDatLogiky == typeof(InventuraZasob))
				data.NastavSystemovyStav();
			// DatumDo, Prijemka and Vydejka feed the system state, so changing them recomputes it,
			// except on a deleted document.
			if (e.Reason == IAXObjectChangedReasonEnum.Property)
				if (e.PropertyName == nameof(InventuraZasob.DatumDo) || e.PropertyName == nameof(InventuraZasob.Prijemka) || e.PropertyName == nameof(InventuraZasob.Vydejka))
					if (!data.IsDeleted)
						data.NastavSystemovyStav();
			if (e.Reason == IAXObjectChangedReasonEnum.Validate)
				data.NastavSystemovyStav();
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				Collection<string> list = base.PropertiesToValidate;
				// These three are added to the base list, so validation also covers the properties
				// that drive the state.
				list.Add(nameof(InventuraZasob.DatumDo));
				list.Add(nameof(InventuraZasob.Prijemka));
				list.Add(nameof(InventuraZasob.Vydejka));
				return list;
			}
		}
	}
}
