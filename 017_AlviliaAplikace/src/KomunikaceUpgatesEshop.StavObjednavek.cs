/*
 * Pushes order status changes from local received orders to the Upgates e-shop API. It reads the
 * first Upgates e-shop flagged for export and checks its token, username and URL. It then maps
 * each order changed after the given date to an e-shop status code and sends all of them in a
 * single call.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core;
using System.Net;
using Torravio.Framework;
using static System.Net.WebRequestMethods;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída pro práci s API e-shop systémů - Upgates
    /// </summary>
    public static partial class KomunikaceUpgatesEshop
    {
        public static async Task AktualizujStavObjednavek(DateTime datumPoslednihoExportu)
        {
            string stringApiUserName = string.Empty;
            string stringApiToken = string.Empty;
            string stringStringApiUrl = string.Empty;

            using (DatovyProstor<ObjednavkaDosla> obrat = new((string)null, true))
            {
                if (obrat.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Upgates && x.Exportovat))
                {
                    var configuration = obrat.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Upgates && x.Exportovat);

                    stringApiUserName = configuration?.ApiUserName;
                    stringApiToken = configuration?.Token;
                    // The export URL wins, and the import URL is used only when the export URL is
                    // null; an empty export string is kept and then stops the run at the URL
                    // check.
                    stringStringApiUrl = configuration?.APIUrlExport ?? configuration?.APIUrlImport;

                    // Checks run in order (token, username, URL), so only the first missing value
                    // is logged and nothing is sent.
                    if (string.IsNullOrEmpty(stringApiToken))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Aktualizace objednávek z APLEXu do Upgates API se nezdařil", "Nenalezen API klíč pro import z Upgates API");
                    }

                    else if (string.IsNullOrEmpty(stringApiUserName))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Aktualizace objednávek z APLEXu do Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API");
                    }

                    else if (string.IsNullOrEmpty(stringStringApiUrl))
                    {
                        Torravio.Framework.SupervisorCore.LogEvent("Aktualizace objednávek z APLEXu do Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API");
                    }

                    else
                    {
                        // Loads every status mapping of this e-shop into memory, so the matching
                        // below runs client-side.
                        var stavyObjednavekDosle = obrat.Query<EshopStavObjednavkyDosle>().Where(x => x.Eshop.Oid == configuration.Oid).Select(x => new { stav = x.Stav.Oid, kod = x.Kod, rada = x.KodRady }).ToArray();

                        // Takes orders changed after the date that have an HS_Obj value. Each is
                        // matched on three tiers: state, code and series; then state and code;
                        // then state alone. For example, an order in state S whose number matches
                        // no code falls back to the first mapping for S. Orders whose state has no
                        // mapping are dropped.
                        var seznamId = obrat.Query<ObjednavkaDosla>()
                            .Where(x => x.GUID.DatumPoslZmeny > datumPoslednihoExportu && !string.IsNullOrEmpty(x.HS_Obj))
                            .Select(x => new { obj = x.HS_Obj, stav = x.Stav.Oid, rada = x.Rada.Rada })
                            .ToList()
                            .Select(obj => new
                            {
                                obj.obj,
                                stav =
                                    stavyObjednavekDosle
                                        .FirstOrDefault(stav => stav.stav == obj.stav && stav.kod == obj.obj && obj.rada == stav.rada) ??
                                    stavyObjednavekDosle
                                        .FirstOrDefault(stav => stav.stav == obj.stav && stav.kod == obj.obj) ??
                                    stavyObjednavekDosle
                                        .FirstOrDefault(stav => stav.stav == obj.stav)
                            })
                            .Where(x => x.stav != null)
                            .Select(x => $"{{\"order_number\":\"{x.obj}\",\"status\":\"{x.stav.kod}\"}}")
                            .ToList();

                        // Skips creating the client and calling the API when no order matched.
                        if (seznamId.Any())
                        {
                            using UpgatesEshopAPI apiClient = new(stringApiToken, stringApiUserName, stringStringApiUrl);
                            await apiClient.PutOrdersStatesAsync(seznamId);
                        }
                    }
                }
            }
        }
    }
}
