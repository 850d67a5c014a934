/*
 * Polls Balikobot for the tracking state of packages on recently exported delivery notes and
 * writes the results back. AktualizaceStavuZasilekAsync loads the StavPrepravy lookup once. Then,
 * for each dispatch point with an API user name, it builds a BalikobotFactory and selects that
 * point's due packages. It groups them by carrier and sends their carrier IDs in batches of four
 * to the client GetClient returns for that carrier. Each returned status updates its package and,
 * when the enum changes, the delivery note. An error in a batch is logged and the next batch
 * continues; the wait window is hidden after the outer try/catch.
 */
using BalikoBot;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;

namespace Alvilia.Aplikace
{
	public partial class DodaciList
	{
		public enum TypDodavkyEnum
		{
			/// <summary>
			/// Konečná dodávka
			/// </summary>
			Konečná = 0,

			/// <summary>
			/// Dílčí dodávka
			/// </summary>
			Dílčí = 1
		}

		public static async System.Threading.Tasks.Task AktualizaceStavuZasilekAsync()
		{
			SupervisorCore.ShowWaitWindow("Aktualizuji stavy baliků ...");

			try
			{
				using var dataProstor = new DatovyProstor("aktualizace balikobot");

				Dictionary<BalikoBotTrackStatuses, StavPrepravy> stavyPrepravy;

				try
				{
					// ToDictionary throws when two StavPrepravy rows share a StatusBalikobot. The
					// fallback logs that failure and keeps the first row for each status.
					stavyPrepravy = dataProstor.Query<StavPrepravy>().ToDictionary(x => x.StatusBalikobot);
				}
				catch (Exception ex)
				{
					SupervisorCore.LogException(ex, LogSeverityEnum.Kriticke);
					var result = dataProstor.Query<StavPrepravy>().GroupBy(x => x.StatusBalikobot).Select(x => x.FirstOrDefault()).ToDictionary(x => x.StatusBalikobot);
					stavyPrepravy = result;
				}

				// The filter checks the production user name even for a point in test mode, where
				// BalikobotConfiguration uses the TEST credentials.
				foreach (var vydejniMisto in dataProstor.Query<VydejniMisto>().Where(x => !string.IsNullOrEmpty(x.BalikobotAPIUserName)))
				{
					using BalikobotFactory bfactory = new(vydejniMisto);
					// Only this dispatch point's delivery notes created in the last 30 days are polled. Packages changed
					// within the last hour are skipped, so a package is queried at most about once
					// an hour.
					var oddata = DateTime.Now.AddDays(-30);
					var limit = DateTime.Now.AddHours(-1);

					// A package qualifies when its document is an exported DodaciList and its
					// CarrierID is set. The dispatch point is taken from the document, or else
					// from its template's warehouse. It also needs no status text yet, or a
					// StatusBalikobot other than 1, 3 or 4.
					var balikobotPackages = dataProstor.Query<BalikobotPackage>().Where(
						x => x.Doklad is DodaciList && ((DodaciList)x.Doklad).VyexportovanoPreprSpol && ((DateTime)x.Doklad.GUID.DatumZalozeni) > oddata &&
						(x.Doklad.VydejniMisto ?? x.Doklad.Sablona.SkladHodnota.VydejniMisto) == vydejniMisto &&
						(x.DatumZmenyStavu == null || (x.DatumZmenyStavu < limit)) && !string.IsNullOrEmpty(x.CarrierID)
						&& (string.IsNullOrEmpty(x.Status) || (((int)x.StatusBalikobot != 1 && (int)x.StatusBalikobot != 3 && (int)x.StatusBalikobot != 4)))).GroupBy(x => x.CarrierBalikobot).ToList();

					// The logged count is the number of packages selected for polling, not the
					// number whose status changed.
					var statusReport = $"Zaktualizováno zásilek: {balikobotPackages.Sum(x => x.Count())}";
					SupervisorCore.LogEvent("Aktualizace stavů Balíkobot", statusReport);

					foreach (var balikobotPackagesGrp in balikobotPackages)
					{
						// In-memory ordering puts null dates first, so packages that were never
						// refreshed are queried before the others.
						var list = balikobotPackagesGrp.OrderBy(x => x.DatumZmenyStavu).ToList();
						int offset = 0;
						while (offset < list.Count)
						{
							var huuu = new List<string>();

							// Ten packages give offsets 0, 4 and 8, so the batches hold 4, 4 and 2
							// IDs.
							for (int i = 0; i < 4 && offset + i < list.Count; i++)
							{
								huuu.Add(list[offset + i].CarrierID);
							}

							try
							{
								// For a carrier GetClient does not list, the client is null and
								// the call throws. The batch catch logs that, and the loop moves
								// on.
								var bclient = bfactory.GetClient(balikobotPackagesGrp.Key);
								foreach (var status in await bclient.TrackStatus(huuu.ToArray()))
								{
									// The match searches the whole carrier group, not just this
									// batch; with duplicate CarrierIDs the first package matches.
									var npToUpdateStatus = list.FirstOrDefault(x => x.CarrierID == status.CarrierId);

									if (npToUpdateStatus != null)
									{
										var statusType = status.Status;
										var statusText = status.Text;

										if (npToUpdateStatus.StatusBalikobot != statusType || npToUpdateStatus.Status != statusText)
										{
											if (npToUpdateStatus.StatusBalikobot != statusType)
											{
												npToUpdateStatus.StatusBalikobot = statusType;
												if (npToUpdateStatus.Doklad is DodaciList dodaciList)
												{
													// The session query is overwritten by the preloaded
													// lookup whenever that lookup has the status.
													dodaciList.StavPrepravyTorravio = dodaciList.Session.Query<StavPrepravy>().FirstOrDefault(x => x.StatusBalikobot == statusType);
													// Statuses not listed leave StavPrepravy unchanged.
													// Only Delivered also stamps DatumDo.
													switch (npToUpdateStatus.StatusBalikobot)
													{
														case BalikoBotTrackStatuses.Delivered:
															dodaciList.DatumDo = DateTime.Now;
															dodaciList.StavPrepravy = "Doručeno";
															break;

														case BalikoBotTrackStatuses.Transit:
															dodaciList.StavPrepravy = "V přepravě";
															break;

														case BalikoBotTrackStatuses.Canceled:
															dodaciList.StavPrepravy = "Zrušeno";
															break;

														case BalikoBotTrackStatuses.Returned:
															dodaciList.StavPrepravy = "Vráceno";
															break;
													}

													if (stavyPrepravy.TryGetValue(npToUpdateStatus.StatusBalikobot, out var stav))
													{
														dodaciList.StavPrepravyTorravio = stav;
													}
												}
											}

											npToUpdateStatus.Status = statusText;
										}

										// The timestamp is set even when nothing changed, and the
										// one-hour skip relies on it.
										npToUpdateStatus.DatumZmenyStavu = DateTime.Now;
										// Each package is saved on its own. A failed save throws
										// into the batch catch, which skips the rest of that batch
										// but keeps the packages saved before it.
										if (!dataProstor.Save())
											throw dataProstor.Exception;
									}
								}
							}
							catch (Exception ex)
							{
								SupervisorCore.LogException(ex, LogSeverityEnum.Kriticke);
							}

							// The offset advances after a failure too, so a failed batch is not
							// retried in this run.
							offset += 4;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex, LogSeverityEnum.Kriticke);
				SupervisorCore.ShowException(ex);
			}

			SupervisorCore.HideWaitForm();
		}
	}

	public class BalikobotFactory : BalikoBotClientFactory
	{
		/// <summary>
		/// Each factory gets its own BalikobotHttpClientFactory and credentials taken from the
		/// given dispatch point.
		/// </summary>
		public BalikobotFactory(VydejniMisto misto) : base(new BalikobotConfiguration(misto), new BalikobotHttpClientFactory())
		{
		}

		public BalikoBotClient GetClient(Carriers carrier)
		{
			switch (carrier)
			{
				case Carriers.CP:
					return CpClient;

				case Carriers.DHL:
					return DhlClient;

				case Carriers.DPD:
					return DpdClient;

				case Carriers.GEIS:
					return GeisClient;

				case Carriers.GLS:
					return GlsClient;

				case Carriers.PPL:
					return PplClient;

				case Carriers.TOPTRANS:
					return ToptransClient;

				case Carriers.ZASILKOVNA:
					return ZasilkovnaClient;

				case Carriers.SCHENKER:
					return SchenkerClient;

				case Carriers.KURIER_123:
					// The 123 courier is served by Kurier123Client.
					return Kurier123Client;

				case Carriers.FOFR:
					return FOFRClient;

				case Carriers.SDS:
					return SDSClient;

				case Carriers.QDL:
					return QDLClient;

				case Carriers.SPS:
					return SPSClient;

				default: return null;
			}
		}
	}

	public class BalikobotConfiguration : IBalikoBotConfiguration
	{
		public BalikobotConfiguration(VydejniMisto misto)
		{
			// With a null dispatch point, Username and Password stay null.
			if (misto != null)
			{
				if (misto.TestovaciRezim)
				{
					this.Username = misto.BalikobotAPIUserNameTEST;
					this.Password = misto.BalikobotAPIPasswordTEST;
				}
				else
				{
					this.Username = misto.BalikobotAPIUserName;
					this.Password = misto.BalikobotAPIPassword;
				}
			}
		}

		public string Username { get; set; }

		public string Password { get; set; }
	}

	public class BalikobotHttpClientFactory : IHttpClientFactory
	{
		/// <summary>
		/// One HttpClient is created per factory instance. CreateClient ignores the name and
		/// returns that same instance to every caller.
		/// </summary>
		private HttpClient httpClient = new HttpClient();

		public HttpClient CreateClient(string name)
		{
			return httpClient;
		}
	}
}
