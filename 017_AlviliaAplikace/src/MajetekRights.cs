/*
 * Decides, for each Majetek property, whether to return RightEnum.ok directly or to leave the
 * decision to the PravaKDatum base rules. Small assets get one fixed list of properties, and
 * long-term assets get a list chosen by their accounting depreciation method. A location rule then
 * applies to both kinds. Any property no rule matches, and any data object that is not a Majetek,
 * goes to the base class.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Práva ke zdrojovému řádku Majetku
    /// </summary>
	[AXProxy(typeof(Majetek))]
    public class MajetekRights : PravaKDatum
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MajetekRights(AXSpace dataSpace) 
            : base(dataSpace) { 
        }

        /// <summary>
        /// Checks run top to bottom and the first matching case returns. A property missing from
        /// its depreciation list still reaches the location rule. Example: a long-term asset using
        /// Dle_roční_sazby asked about OpravkyPocetMesicu returns ok, while OpravkyRocneProcent
        /// falls through to the location rule and then to the base.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // A null or non-Majetek data object skips every rule below.
            Majetek majetek = data as Majetek;
			if (majetek != null)
			{
				//pravidla pro drobný majetek
				if (majetek.JeDrobny == true)
				{
					switch (propertyName)
					{
						case nameof(Majetek.OdpisovaSkupina):
						case nameof(Majetek.ZpusobDanovychOdpisu):
						case nameof(Majetek.ZpusobUcetnichOdpisu):
						case nameof(Majetek.Klasifikace):
						case nameof(Majetek.RocniOdpisCastkou):
						case nameof(Majetek.OpravkyPocetMesicu):
						case nameof(Majetek.OpravkyMesicneProcent):
						case nameof(Majetek.OpravkyRocneProcent):
						case nameof(Majetek.OpravkyRocneProcent1rok):
						case nameof(Majetek.OpravkyvMesiciZarazeni):
							//zakázat editaci
							return RightEnum.ok;
					}
				}
				else //dlouhodobejsi
				{
					//pomocné pravidlo
					if (majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové || majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Neodepisovat)
					{
						// Účetní_jako_daňové and Neodepisovat share one list. Unlike the
						// small-asset list, it includes MesicniOpravkyCastka and leaves the group,
						// the methods and Klasifikace to later rules.
						switch (propertyName)
						{
							case nameof(Majetek.OpravkyPocetMesicu):
							case nameof(Majetek.OpravkyMesicneProcent):
							case nameof(Majetek.OpravkyRocneProcent):
							case nameof(Majetek.OpravkyRocneProcent1rok):
							case nameof(Majetek.OpravkyvMesiciZarazeni):
							case nameof(Majetek.MesicniOpravkyCastka):
								//zakázat editaci							
								return RightEnum.ok;
						}
					}
					else if (majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Zadaný_počet_měsíců)
					{
						switch (propertyName)
						{
							case nameof(Majetek.OpravkyMesicneProcent):
							case nameof(Majetek.OpravkyRocneProcent):
							case nameof(Majetek.OpravkyRocneProcent1rok):
							case nameof(Majetek.MesicniOpravkyCastka):
								//zakázat editaci							
								return RightEnum.ok;
						}
					}
					else if (majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_měsíční_sazby)
					{
						switch (propertyName)
						{
							case nameof(Majetek.OpravkyPocetMesicu):
							case nameof(Majetek.OpravkyRocneProcent):
							case nameof(Majetek.OpravkyRocneProcent1rok):
							case nameof(Majetek.MesicniOpravkyCastka):
								//zakázat editaci							
								return RightEnum.ok;
						}
					}
					else if (majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_roční_sazby)
					{
						switch (propertyName)
						{
							case nameof(Majetek.OpravkyPocetMesicu):
							case nameof(Majetek.OpravkyMesicneProcent):
							case nameof(Majetek.OpravkyvMesiciZarazeni):
							case nameof(Majetek.MesicniOpravkyCastka):
								//zakázat editaci							
								return RightEnum.ok;
						}
					}
					else if (majetek.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Zadanou_částkou)
					{
						// Zadanou_částkou is the only method whose list leaves out
						// MesicniOpravkyCastka.
						switch (propertyName)
						{
							case nameof(Majetek.OpravkyPocetMesicu):
							case nameof(Majetek.OpravkyMesicneProcent):
							case nameof(Majetek.OpravkyvMesiciZarazeni):
							case nameof(Majetek.OpravkyRocneProcent):
							case nameof(Majetek.OpravkyRocneProcent1rok):
								//zakázat editaci							
								return RightEnum.ok;
						}
					}
				}

				//umístění - propojení s ostatními číselnou řadou
				if (majetek.IsNew || string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku))
				{
					// Location fields return ok for an unsaved asset, or whenever the
					// RadaZmenyUmisteniMajetku setting is empty or whitespace. A saved asset with
					// that setting filled gets the base rule. Any accounting method not named
					// above adds no rule of its own and arrives here directly.
					switch (propertyName)
					{
						case nameof(Majetek.NaOsobu):
						case nameof(Majetek.NaMisto):
						case nameof(Majetek.DatumZmenyUmisteni):
							return RightEnum.ok;


					}
				}
			}
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
