/*
 * Gives a new price list the national currency by default and refuses to end editing while no
 * currency is set.
 */
namespace Alvilia.Aplikace
{
    using Torravio.Framework;

    [AXProxy(typeof(Cenik))]
	public class CenikValidace : AXDataRule<Cenik>
	{
		public CenikValidace(AXSpace dataSpace)
			: base(dataSpace)
		{

		}

		public override void OnChanged(Cenik data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
			if (e.Reason == IAXObjectChangedReasonEnum.ObjectCreated && data.IsNew)
			{
				// The currency is fetched by key Mena.OidNarodniMeny in the object's own session.
				data.Mena = data.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
			}
			if (e.Reason == IAXObjectChangedReasonEnum.EditEnd && ! data.IsDeleted)
			{
				if (data.Mena == null)
				{
					e.Error = "Nezadána měna";
				}

			}
		}
	}
}
