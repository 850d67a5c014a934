/*
 * Decides which workflow states a received order may enter. It does this through two independent
 * checks. LzePrejitDoStavu looks at the order's data to judge a target system state. ExistujeSipka
 * looks only at the pair of system states to judge whether an edge exists between them. The
 * payment check computed at the start of LzePrejitDoStavu steers the path after approval: straight
 * to Kompletace, or through CekaniNaPlatbu first.
 */
using Alvilia.Aplikace.Workflow;
using System.Linq;

namespace Alvilia.Aplikace.Doklady.Workflows;

public class OD21BriroVan : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
{
	public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
	{
		// A deposit counts only if more than 1 is still unpaid and its payment method exists and
		// is not cash or card. A remaining 1.00 is ignored, but 1.50 counts.
		var existujeZalohaKUhrade = data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1 && y.ZpusobUhrady?.JeUhradaHotoveKartou == false);

		switch (s)
		{
			case SystemoveStavyObjednavkyEnum.Neurčeno:
				return false;

			case SystemoveStavyObjednavkyEnum.Zápis:
				return true;

			case SystemoveStavyObjednavkyEnum.Schválení:
				return data.PozadavkyNaProdukt.Any(x => x.Pozadovano != 0 || x.PotvrzeneMnozstvi != 0);

			case SystemoveStavyObjednavkyEnum.Kompletace:
				// Because of the negation, an approved order with an open deposit can enter
				// CekaniNaPlatbu but not Kompletace.
				if (data.Schvaleno)
					return !existujeZalohaKUhrade;
				else
					return false;

			case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu:
				return existujeZalohaKUhrade;

			// Zahajit vyskladnéní	(Vyskladnění)
			case SystemoveStavyObjednavkyEnum.Vyskladnění:
				// Items with a null Produkt count as non-stock. An empty item list also passes.
				return data.PozadavkyNaProdukt.All(x => x.RezervaceMnozstvi > 0 || x.Produkt?.JeSkladovaPolozka != true);


			// Dokončeno (Vybaveno)
			// - JeDokoncen && All(x => x.Uzavreno) ||
			// - Any(DodanoRadek != null) && All(DodanoRadek != null || Uzavreno);

			case SystemoveStavyObjednavkyEnum.Vybaveno:
				// A finished order with every item closed qualifies. This includes an order with
				// no items, since All is true on an empty list.
				if (data.JeDokoncen && data.PozadavkyNaProdukt.All(x => x.Uzavreno))
					return true;

				// Otherwise, at least one delivered line is required, and each remaining item must
				// be delivered or closed.
				if (data.PozadavkyNaProdukt.Any(x => x.DodanoRadek != null))
					return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);

				return false;

			case SystemoveStavyObjednavkyEnum.Zrušeno:
				return data.JeStornovano();

			default:
		        return false;
		}
	}

	protected override bool ExistujeSipka(
		StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1,
		StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
	{
		// Zrušeno is reachable from any state. Every other edge runs forward only.
		if (!(
			(s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) ||
			(s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) ||
			(s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) ||
			(s1 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu && s2 == SystemoveStavyObjednavkyEnum.Kompletace) ||
			(s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Kompletace) ||
			(s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) ||
			(s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vybaveno) ||
			(s1 == SystemoveStavyObjednavkyEnum.Vyskladnění && s2 == SystemoveStavyObjednavkyEnum.Vybaveno) ||
			(s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vybaveno) ||
			(s2 == SystemoveStavyObjednavkyEnum.Zrušeno)
			))
		{
			return false;
		}

		return true;
	}

	public override void PriVstupuDoStavu(StavObjednavkyDosle stav, bool opakovanyVstup)
	{
		base.PriVstupuDoStavu(stav, opakovanyVstup);
	}
}
