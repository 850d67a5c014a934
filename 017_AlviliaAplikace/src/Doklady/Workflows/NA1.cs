/*
 * Defines which state changes a Nabidka may make. ExistujeSipka decides from a pair of system
 * states whether an arrow joins them. LzePrejitDoStavu checks the document data to decide whether
 * a target state may be entered.
 */
using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
	public class NA1 : AXEnumStateMachine<Nabidka, StavNabidky, SystemoveStavNabidkyEnum>
	{
		protected override bool ExistujeSipka(StavNabidky S1, SystemoveStavNabidkyEnum s1, StavNabidky S2, SystemoveStavNabidkyEnum s2)
		{
			if(s1 == SystemoveStavNabidkyEnum.Neurčeno && s2 == SystemoveStavNabidkyEnum.Zápis) return true;

			if(s1 == SystemoveStavNabidkyEnum.Zápis && s2 == SystemoveStavNabidkyEnum.Schválení) return true;
			if(s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Doplnění) return true;
			if(s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.CekaniNaOdpoved) return true;
			if(s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
			if(s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Nepřijato) return true;
			if(s1 == SystemoveStavNabidkyEnum.CekaniNaOdpoved && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
			if(s1 == SystemoveStavNabidkyEnum.Objednáno && s2 == SystemoveStavNabidkyEnum.CekaniNaOdpoved) return true;
			if(s1 == SystemoveStavNabidkyEnum.Nepřijato && s2 == SystemoveStavNabidkyEnum.Zrušeno) return true;
			// Any source state, Neurčeno included, may move to Nepřijato or Zrušeno. So Objednáno
			// to Nepřijato is allowed here, while Zápis to Objednáno falls through and returns
			// false.
			if(s2 == SystemoveStavNabidkyEnum.Nepřijato) return true;
			return s2 == SystemoveStavNabidkyEnum.Zrušeno;
		}

		public override bool LzePrejitDoStavu(StavNabidky stav, SystemoveStavNabidkyEnum s, Nabidka data)
		{
			switch(s)
			{
				case SystemoveStavNabidkyEnum.Neurčeno: return false;
				case SystemoveStavNabidkyEnum.Zápis: return true;
				// Needs the document no longer in progress and at least one row with a non-zero
				// quantity. With no rows, Any returns false.
				case SystemoveStavNabidkyEnum.Schválení: return !data.JeRozpracovan && data.Radky.Any(x => x.Mnozstvi != 0);
				// A null Schvaleni is compared as the enum's default value.
				case SystemoveStavNabidkyEnum.Doplnění: return data.Schvaleni.GetValueOrDefault() == SchvaleniDokladuEnum.VrácenoKPřepracování;
				case SystemoveStavNabidkyEnum.CekaniNaOdpoved: return data.Schvaleno && data.Radky.Any(x => x.ObjednanoRadek is null && !x.Stornovano);
				// Needs at least one ordered row and every row either ordered or cancelled. Rows
				// ordered plus cancelled give true, ordered plus open give false, and all
				// cancelled give false.
				case SystemoveStavNabidkyEnum.Objednáno: return data.Radky.Any(x => x.ObjednanoRadek is not null) && data.Radky.All(x => x.ObjednanoRadek is not null || x.Stornovano);
				case SystemoveStavNabidkyEnum.Zrušeno: return data.JeStornovano();
				case SystemoveStavNabidkyEnum.Nepřijato: return data.Nerealizovano;
				case SystemoveStavNabidkyEnum.Odstoupeno:
				default:
					return false;
			}
		}
	}
}
