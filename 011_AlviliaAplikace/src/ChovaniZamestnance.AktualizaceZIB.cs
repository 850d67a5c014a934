/*
 * Downloads a packed employee file over HTTP and splits it into separate ZIP archives wherever a
 * local file header signature appears. It merges the decoded employee lists, keeping one record
 * per identifier. If any records were found, it recalculates the work actually done by every
 * employee in the session for one settlement month. That month is the current one from the 15th
 * onward and the previous one before that.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Dokumenty;
using static Alvilia.Aplikace.Uzivatel;
using Alvilia.Komunikace;
using MimeKit;
using SkiaSharp;
using System.Dynamic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace Alvilia.Aplikace
{
    public partial class ChovaniZamestnance : ChovaniDatVAplikaci
    {
        public override async void AktualizaceZIBOnly(object param)
        {
            List<MujZamestnanec> zamestnanci = new List<MujZamestnanec>();
            using (System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient())
            {
                byte[] dataFile = await httpClient.GetByteArrayAsync("https://ib.example/Data/zamestnanci.zb");
                if (dataFile != null)
                {
                    byte[] dataZIP = null;

                    // MS collects the bytes of the archive currently being read; it is closed and
                    // replaced at each detected header.
                    MemoryStream MS = new MemoryStream();
                    for (int i = 0; i < dataFile.Length; i++)
                    {
                        // Requiring 20 bytes beyond i keeps the reads up to i+11 in range, so a
                        // header closer than that to the end is not detected.
                        if (i + 20 < dataFile.Length)
                        {
                            // The bytes 80, 75, 3, 4 are the ZIP local file header signature, and
                            // two further header bytes are also checked.
                            if (dataFile[i] == 80 && dataFile[i + 1] == 75 && dataFile[i + 2] == 3 && dataFile[i + 3] == 4 && dataFile[i + 10] == 8 && dataFile[i + 11] == 0)
                            {
                                MS.Close();
                                dataZIP = MS.ToArray();
                                MS = new MemoryStream();
                                // The index jumps 100 bytes ahead, so the next byte written to the
                                // new stream is the one at the new position.
                                i = i + 100;

                                // A header at the very start of the file yields an empty buffer,
                                // which is skipped.
                                if (dataZIP.Length != 0)
                                {
                                    foreach (MujZamestnanec z in KlientOdeslaniObjektu.VratDataZIP<List<MujZamestnanec>>(dataZIP))
                                    {
                                        // The first record seen for an identifier is kept and
                                        // later duplicates are dropped.
                                        if (!zamestnanci.Exists(x => x.Identifikator == z.Identifikator))
                                        {
                                            zamestnanci.Add(z);
                                        }
                                    }
                                }
                            }
                        }

                        if (i < dataFile.Length)
                        {
                            MS.WriteByte(dataFile[i]);
                        }
                    }

                    // The bytes after the last header form the final archive.
                    MS.Close();
                    dataZIP = MS.ToArray();
                    if (dataZIP.Length != 0)
                    {
                        foreach (MujZamestnanec z in KlientOdeslaniObjektu.VratDataZIP<List<MujZamestnanec>>(dataZIP))
                        {
                            if (!zamestnanci.Exists(x => x.Identifikator == z.Identifikator))
                            {
                                zamestnanci.Add(z);
                            }
                        }
                    }
                }
                if (zamestnanci.Count > 0)
                {
                    int rok = DateTime.Now.Year;
                    int mesic = DateTime.Now.Month;
                    // Before the 15th the previous month is processed; for example, day 10 of
                    // January gives month 12 of the previous year.
                    if (DateTime.Now.Day < 15)
                    {
                        if (mesic == 1)
                        {
                            mesic = 12;
                            rok--;
                        }
                        else
                        {
                            mesic--;
                        }
                    }

                    // The session of the first downloaded record is used to query every
                    // Zamestnanec, not only the downloaded ones.
                    foreach (Zamestnanec zam in zamestnanci[0].Session().Query<Zamestnanec>())
                    {
                        // Where ArchivUdaju is false, the flag is set to true for the call and
                        // reset afterwards; employees already flagged keep their value.
                        if (zam.ArchivUdaju == false)
                        {
                            zam.ArchivUdaju = true;
                            zam.SkutecneOdvedenaPraceBezRozvrzeni(mesic, rok, out _);
                            zam.ArchivUdaju = false;
                        }
                        else
                        {
                            zam.SkutecneOdvedenaPraceBezRozvrzeni(mesic, rok, out _);
                        }
                    }
                }
            }
        }
    }
}
