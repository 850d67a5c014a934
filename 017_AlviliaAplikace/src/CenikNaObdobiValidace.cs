/*
 * Data rule that reacts to changes of CenikNaObdobi objects. When a new period is assigned a price
 * list, its start is set to the day after the latest existing end of that list, and its end to the
 * largest date. When editing ends without a property name, it requires a price list and clamps
 * dates below 1900-01-01. It also rejects an end before the start and rejects periods that overlap
 * another period of the same list. PropertiesToValidate names Cenik and RezimVypoctuCen.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Torravio.Framework;
    using DevExpress.Xpo;

    [AXProxy(typeof(CenikNaObdobi))]
	public class CenikNaObdobiValidace : AXDataRule<CenikNaObdobi>
	{
		public CenikNaObdobiValidace(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		public override void OnChanged(CenikNaObdobi data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// Defaults apply only to objects not yet saved, at the moment their price list is set.
			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(data.Cenik) && data.Cenik != null && data.IsNew)
			{
				// Max returns null when the price list has no periods yet.
				DateTime? zdo = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == data.Cenik.Oid).Max(x=>x.PlatnyDo);
				if (zdo == null || zdo == DateTime.MinValue)
				{
					data.PlatnyOd =new DateTime(1900, 1, 1);
				}
				else
				{
					DateTime zd = (DateTime)zdo;
					zd = zd.Date;
					// Example: if the latest period ends on 31 March, the new one starts on 1
					// April. If the latest end is already DateTime.MaxValue.Date, adding a day
					// would overflow, so the start takes that date unchanged.
					data.PlatnyOd = zd < DateTime.MaxValue.Date ? zd.AddDays(1) : zd;
                }
				// New periods are open-ended up to the largest representable date.
				data.PlatnyDo = DateTime.MaxValue.Date;
			}
            if (e.Reason == IAXObjectChangedReasonEnum.EditEnd && ! data.IsDeleted)
            {
                if (e.PropertyName == null)
                {
                    if (data.Cenik == null)
                    {
                        e.Error = "Nezadán ceník";
                        return;
                    }
                    // Dates below 1900-01-01 are raised to that date rather than rejected.
                    if (data.PlatnyOd < new DateTime(1900, 1, 1))
                    {
                        data.PlatnyOd = new DateTime(1900, 1, 1);
                    }
                    if (data.PlatnyDo < new DateTime(1900, 1, 1))
                    {
                        data.PlatnyDo = new DateTime(1900, 1, 1);
                    }
                    // The error is set but checking goes on, so an overlap message below can
                    // replace it.
                    if (data.PlatnyDo < data.PlatnyOd)
                    {
                        e.Error = "OD větší než DO";
                    }

                    // Two periods overlap unless one ends before the other starts. Example: an
                    // existing period from 1 Jan to 31 Mar and a new one from 15 Mar to 30 Apr
                    // overlap. The object itself is excluded from the comparison.
                    var sameck = new XPQuery<CenikNaObdobi>(this.DataSpace).Where(obdobi =>
                        obdobi.Cenik.Oid == data.Cenik.Oid &&
                        !(obdobi.PlatnyDo < data.PlatnyOd || obdobi.PlatnyOd > data.PlatnyDo) && obdobi != data
                    );
                    var newercpp = sameck.Select(obdobi => new {obdobi.Cenik.Nazev, obdobi.PlatnyOd, obdobi.PlatnyDo});
                    var npc = newercpp.Count();
                    if (npc > 0)
                    {
                        var text = "Konflikt období ";
                        // Each conflicting period's price list name and dates are added to the
                        // message.
                        foreach (var cp in newercpp)
                        {
                            text += $"{cp.Nazev} {cp.PlatnyOd.ToShortDateString()} {cp.PlatnyDo?.ToShortDateString()}";
                        }

                        e.Error = text;
                    }
                }

				if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(data.RezimVypoctuCen) && !data.IsDeleted && !data.ToBeDeleted)
				{
					if (data.RezimVypoctuCen)
					{
						foreach (CenaProduktu cp in data.CenyProduktu)
						{
							cp.DatovyProstor.SuspendTrackingChanges();
							cp.ZacniEditaci();
							cp.CenaZakladni = cp.Cena;
							cp.UkonciEditaci();
							cp.DatovyProstor.ResumeTrackingChanges();
						}
					}

				}

            }
		}
		/// <summary>
		/// Changes of these two properties are passed to this rule.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				var fields = CenikNaObdobi.Fields;
				return new Collection<string>() { "Cenik", "RezimVypoctuCen" };
			}
		}
	}
}
