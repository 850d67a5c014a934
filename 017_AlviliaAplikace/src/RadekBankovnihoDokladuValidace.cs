using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Rules of a bank statement line: a variable symbol finds the open ledger item it pays, the
	/// item gets a balance movement that follows the line amount, and a line that no longer
	/// settles a ledger item loses both. Written from the statement imports (BLBanka)
	/// and the cash-line rules (RadekPokladnihoDokladuValidace).
	/// </summary>
	[AXProxy(typeof(RadekBankovnihoDokladu))]
	public class RadekBankovnihoDokladuValidace : AXDataRule<RadekBankovnihoDokladu>
	{
		public RadekBankovnihoDokladuValidace(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		/// <summary>The candidates preloaded for an import, per data space, while its scope lives.</summary>
		private static readonly ConditionalWeakTable<DatovyProstor, KandidatiSalda> prednacteni = new ConditionalWeakTable<DatovyProstor, KandidatiSalda>();

		/// <summary>
		/// Loads the open ledger items of all the given variable symbols in one query; until the
		/// returned scope is disposed, assigning a variable symbol to a line of this data space
		/// looks its candidates up there instead of querying.
		/// </summary>
		public static IDisposable PrednactiKandidatySaldaProImport(DatovyProstor prostor, IEnumerable<string> variabilniSymboly)
		{
			var vs = variabilniSymboly.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToArray();
			var kandidati = new KandidatiSalda(prostor,
				vs.Length == 0
					? new List<PolozkaSaldokonta>()
					: prostor.Query<PolozkaSaldokonta>().Where(x => vs.Contains(x.VariabilniSymbol)).ToList());
			prednacteni.Remove(prostor);
			prednacteni.Add(prostor, kandidati);
			return kandidati;
		}

		private sealed class KandidatiSalda : IDisposable
		{
			private readonly DatovyProstor prostor;
			public readonly ILookup<string, PolozkaSaldokonta> PodleVS;

			public KandidatiSalda(DatovyProstor prostor, List<PolozkaSaldokonta> polozky)
			{
				this.prostor = prostor;
				PodleVS = polozky.ToLookup(x => x.VariabilniSymbol);
			}

			public void Dispose()
			{
				if (prednacteni.TryGetValue(prostor, out var aktualni) && ReferenceEquals(aktualni, this))
				{
					prednacteni.Remove(prostor);
				}
			}
		}

		/// <summary>Open items with this symbol that an incoming line (they pay us) or an outgoing line (we pay) settles.</summary>
		private static List<PolozkaSaldokonta> NajdiKandidaty(RadekBankovnihoDokladu data)
		{
			bool prijem = data.Strana == StranaBankovniTransakceEnum.Příjem;
			string vs = data.VariabilniSymbol;
			IEnumerable<PolozkaSaldokonta> polozky = data.DatovyProstor != null && prednacteni.TryGetValue(data.DatovyProstor, out var kandidati)
				? kandidati.PodleVS[vs]
				: data.Session.Query<PolozkaSaldokonta>().Where(x => x.VariabilniSymbol == vs).ToList();
			return polozky.Where(x => prijem ? x.MajiZaplatit > 0 : x.MameZaplatit > 0).ToList();
		}

		public override void OnChanged(RadekBankovnihoDokladu data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
			{
				#region Je úhrada salda

				if (e.PropertyName == nameof(RadekBankovnihoDokladu.JeUhradaSalda)
					&& !data.JeUhradaSalda)
				{
					if (data.PohybSaldokonta != null)
					{
						data.PohybSaldokonta.Delete();
						data.PohybSaldokonta = null;
					}
					data.PolozkaSalda = null;
				}

				#endregion Je úhrada salda

				#region Variabilní symbol

				if (e.PropertyName == nameof(RadekBankovnihoDokladu.VariabilniSymbol)
					&& !string.IsNullOrWhiteSpace(data.VariabilniSymbol))
				{
					// A non-blank symbol marks the line as a payment of an open item. One candidate
					// is taken as is; of several, only one with the exact amount; otherwise the
					// item stays unchanged.
					data.JeUhradaSalda = true;
					List<PolozkaSaldokonta> psList = NajdiKandidaty(data);
					if (psList.Count == 1)
					{
						data.PolozkaSalda = psList[0];
					}
					else if (psList.Count > 1)
					{
						bool prijem = data.Strana == StranaBankovniTransakceEnum.Příjem;
						var ps = psList.FirstOrDefault(x => (prijem ? x.MajiZaplatit : x.MameZaplatit) == data.Castka);
						if (ps != null)
						{
							data.PolozkaSalda = ps;
						}
					}
				}

				#endregion Variabilní symbol

				#region Položka salda

				if (e.PropertyName == nameof(RadekBankovnihoDokladu.PolozkaSalda))
				{
					if (data.PolozkaSalda == null || data.PolozkaSalda.JeJineSaldo)
					{
						if (data.PohybSaldokonta != null)
						{
							data.PohybSaldokonta.Delete();
							data.PohybSaldokonta = null;
						}
					}
					else
					{
						if (data.PohybSaldokonta == null)
						{
							data.PohybSaldokonta = new PohybSaldokonta(data.Session);
						}
						data.PohybSaldokonta.Objekt = data.Doklad?.GUID;
						data.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
						data.PohybSaldokonta.Castka = 0M;
						data.PohybSaldokonta.Datum = data.Datum;
						data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
						// The side is who pays: an incoming line is paid by them, an outgoing one by us.
						data.PohybSaldokonta.Strana = data.Strana == StranaBankovniTransakceEnum.Příjem
							? StranaPohybuSaldokonta.Oni
							: StranaPohybuSaldokonta.My;
						if (data.Castka == 0M && data.Doklad != null && data.Doklad.Mena == data.PolozkaSalda.Mena)
						{
							data.Castka = data.PolozkaSalda.CastkaZbyvaUhradit;
						}
						data.TriggerPropertyChanged(nameof(RadekBankovnihoDokladu.Castka));
					}
				}

				#endregion Položka salda

				#region Částka

				if (e.PropertyName == nameof(RadekBankovnihoDokladu.Castka)
					&& data.PohybSaldokonta != null
					&& data.PolozkaSalda != null)
				{
					data.PohybSaldokonta.KurzMeny = data.PolozkaSalda.KurzMeny;
					data.PohybSaldokonta.CastkaNaDokladu = data.Castka;
					data.PohybSaldokonta.MenaDokladu = data.Doklad?.Mena;
					data.PohybSaldokonta.KurzDokladu = data.KurzMeny;
					if (data.Doklad == null || data.Doklad.Mena == data.PolozkaSalda.Mena || data.PolozkaSalda.KurzMeny == 0 || data.KurzMeny == 0)
					{
						data.PohybSaldokonta.Castka = data.Castka;
					}
					else if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
					{
						data.PohybSaldokonta.Castka = AXMath.Round(data.Castka * Convert.ToDecimal(data.PolozkaSalda.KurzMeny) / Convert.ToDecimal(data.KurzMeny), 2);
					}
					else
					{
						data.PohybSaldokonta.Castka = AXMath.Round(data.Castka / Convert.ToDecimal(data.PolozkaSalda.KurzMeny) * Convert.ToDecimal(data.KurzMeny), 2);
					}
				}

				#endregion Částka
			}

			if (e.Reason == IAXObjectChangedReasonEnum.ObjectDeleted && data.PohybSaldokonta != null)
			{
				data.PohybSaldokonta.Delete();
			}
		}

		/// <summary>Only changes to these properties reach OnChanged as PropertyChanged.</summary>
		public override Collection<String> PropertiesToValidate
		{
			get
			{
				var retVal = new Collection<String>();
				retVal.Add("JeUhradaSalda");
				retVal.Add("VariabilniSymbol");
				retVal.Add("PolozkaSalda");
				retVal.Add("Castka");
				return retVal;
			}
		}
	}
}
