/*
 * Queues document uploads, downloads and deletions by guid in a static dictionary shared by every
 * instance, and works through them with at most five guids in progress. The public Async methods
 * add an entry and start a processing pass. The pass picks eligible entries and dispatches them to
 * Odesli, Stahni or Vymaz. These handlers claim the guid in Prace, do the work through
 * Implementace, usually remove the entry, and start another pass. Stop and Resume pause and
 * restart passes for one instance only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokumentyProvider
    {


        /// <summary>
        /// Pending requests keyed by guid and static, so all instances share one queue. An entry
        /// stays here until its handler removes it, and a second request for a guid already present
        /// is not queued.
        /// </summary>
        public static ConcurrentDictionary<Guid, SouborKeZpracovani> NahravaneSoubory { get; set; } = new ConcurrentDictionary<Guid, SouborKeZpracovani>();
        /// <summary>
        /// Set per instance, unlike the queue. When true, ProverSouboryKeZpracovani starts no new
        /// work, but operations already running finish.
        /// </summary>
        public bool ZastavCinnost = false;

        /// <summary>
        /// Upper bound on concurrent operations. It is passed to Prace and compared with
        /// Prace.Count before a pass starts any work.
        /// </summary>
        private static int MaximalniPocetNahravanychSouboru = 5;

        /// <summary>
        /// Holds the guids currently being processed. Handlers enter it before working and exit it
        /// afterwards, and its Contains check keeps a pass from starting the same guid twice.
        /// </summary>
        private static readonly AXKeyedOperationRegistry<Guid> Prace = new AXKeyedOperationRegistry<Guid>(MaximalniPocetNahravanychSouboru);

        /// <summary>
        /// Backend that does the actual storage work. Every member below reads it without a null
        /// check, so it must be set before any call.
        /// </summary>
        public IAXDokumentyProviderCore Implementace { get; set; }

        /// <summary>
        /// Gates every processing pass; without access, queued entries just wait.
        /// </summary>
        public bool MaUzivatelPristupKDokumentum
        {

            get
            {

                return this.Implementace.MaUzivatelPristupKDokumentum;
            }
        }
        /// <summary>
        /// protected - aby se neotevrely zvlast soubory a nebylo mozne jim vyhnout frontou
        /// </summary>
        protected Stream StahniSouborBase(string url)
        {

            return this.Implementace.StahniSouborBase(url);
        }

        /// <summary>
        /// protected - aby se neotevrely zvlast soubory a nebylo mozne jim vyhnout frontou
        /// </summary>
        protected string NahrejSouborBase(Guid guid, string nazev, Stream stream)
        {

            return this.Implementace.NahrejSouborBase(guid, nazev, stream);
        }

        /// <summary>
        /// protected - aby nebylo mozne vynutit fronu na vymazavani koluje
        /// </summary>
        protected void VymazSouborBase(string url)
        {
            this.Implementace.VymazSouborBase(url);
        }

        /// <summary>
        /// Queues a download of url to the local path doSouboru; dotaz decides whether the file is
        /// opened afterwards.
        /// </summary>
        public async Task StahniSouborAsync(Guid guid, string url, string doSouboru, DotazatSeNaOtevreniPoStahnutiEnum dotaz)
        {
            // An entry for this guid that is not in progress returns here. If it is in progress,
            // TryAdd below fails on the existing key. Either way no second request is queued.
            if (NahravaneSoubory.Any(x => x.Key == guid && !Prace.Contains(x.Key)))
            {
                return;
            }



            // TryAdd fails if the key appeared meanwhile, so only the caller that actually queued
            // the entry starts a pass.
            if (NahravaneSoubory.TryAdd(guid, new SouborKeZpracovani() { TypPozadavku = SouborKeZpracovani.TypPozadavkuEnum.Stahni, Guid = guid, Cesta = doSouboru, Dotaz=dotaz, Url=url }))
            {
                await this.ProverSouboryKeZpracovani();
            }
        }



        public async Task NahrejSouborAsync(Guid guid, object data)
        {
            if (NahravaneSoubory.Any(x => x.Key == guid))
            {
                // uz je ve fronte
                return;
            }

            // A Stream is uploaded from memory, and a string is treated as a local file path read
            // at upload time. Other data types queue nothing but still trigger a pass.
            if (data is Stream)
            {
                NahravaneSoubory.TryAdd(guid, new SouborKeZpracovani() { TypPozadavku = SouborKeZpracovani.TypPozadavkuEnum.Nahraj, Guid = guid, Data = (Stream)data });
            }

            if (data is string)
            {
                NahravaneSoubory.TryAdd(guid, new SouborKeZpracovani() { TypPozadavku = SouborKeZpracovani.TypPozadavkuEnum.Nahraj, Guid = guid, Cesta = (string)data });
            }
            await this.ProverSouboryKeZpracovani();
        }

        public async Task VymazSouborAsync(Guid guid)
        {

            // Any queued request for this guid, including an upload in progress, makes the delete
            // a no-op rather than queueing it behind.
            if (NahravaneSoubory.Any(x => x.Key == guid))
            {
                return;
            }

            // jeste nemusi uloznou ve fronte jeho verze, rovnou vymazavame
            NahravaneSoubory.TryAdd(guid, new SouborKeZpracovani() { TypPozadavku = SouborKeZpracovani.TypPozadavkuEnum.Vymaz, Guid = guid });
            await this.ProverSouboryKeZpracovani();

        }

        /// <summary>
        /// Builds one status line per queued entry. An upload from a stream with Aktivni 1 gives
        /// "Nahrávám - data probíhá"; with Aktivni 0 the null argument formats as empty, leaving
        /// "Nahrávám - data ".
        /// </summary>
        public IEnumerable<string> DejSouboryVReseni()
        {
            var seznam = new List<string>();
            foreach (var item in NahravaneSoubory)
            {
                seznam.Add(string.Format("{2} - {0} {1}",
                    item.Value.Data != null ? "data" : item.Value.Cesta,
                    item.Value.Aktivni > 0 ? "probíhá" : null,
                    item.Value.TypPozadavku == SouborKeZpracovani.TypPozadavkuEnum.Nahraj ? "Nahrávám" : item.Value.TypPozadavku == SouborKeZpracovani.TypPozadavkuEnum.Stahni ? "Stahuji" : "Mažu"));
            }
            return seznam;
        }

        /// <summary>
        /// metoda zkousi odeslat / stahnout / vymazat soubory ve fronte.
        /// </summary>
        private async Task ProverSouboryKeZpracovani()
        {


            // Nothing runs without document access, while stopped, or when Prace already holds
            // five guids; queued entries then wait for a later pass.
            if (MaUzivatelPristupKDokumentum && !ZastavCinnost && Prace.Count < MaximalniPocetNahravanychSouboru)
            {
                SupervisorKlasikCore.NahravatSoubory = true; // aby byl zachyt chyby pri vypnuti aplikace



                // Works on a snapshot so the dictionary can change during awaits. Ordering by
                // Aktivni ascending tries entries with fewer attempts first.
                foreach (var item in NahravaneSoubory.ToList().OrderBy(x => x.Value.Aktivni))
                {
                    // Skips guids already in progress and entries removed or replaced since the
                    // snapshot, which can happen because each handler below runs its own nested
                    // pass before returning.
                    if (Prace.Contains(item.Key) || !NahravaneSoubory.TryGetValue(item.Key, out var aktualni) || aktualni != item.Value)
                    {
                        continue;
                    }


                    // Backoff after two attempts: the entry waits until a minute has passed since
                    // Cas. Cas is set only when an upload starts; with Aktivni 2 and Cas 30 s ago
                    // the entry is skipped, and at 90 s ago it runs again.
                    if (item.Value.Aktivni >= 2 && (DateTime.Now - item.Value.Cas).TotalMinutes <= 1)
                    {
                        continue;
                    }


                    var item2 = item.Value;

                    if (item2 != null)
                    {
                        // Each handler is awaited in turn, so one pass handles its entries one
                        // after another. Concurrency comes from separate passes started by other
                        // calls.
                        switch (item2.TypPozadavku)
                        {
                            case SouborKeZpracovani.TypPozadavkuEnum.Nahraj:
                                await this.Odesli(item2);
                                break;
                            case SouborKeZpracovani.TypPozadavkuEnum.Stahni:
                                await this.Stahni(item2);
                                break;
                            case SouborKeZpracovani.TypPozadavkuEnum.Vymaz:
                                await this.Vymaz(item2);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Download handler. The entry is removed in finally whatever happens, so a failed download
        /// is logged and not retried.
        /// </summary>
        private async Task Stahni(SouborKeZpracovani keStahnuti)
        {
            if (!Prace.TryEnter(keStahnuti.Guid))
            {
                return;
            }

            try
            {

                // With no target path nothing is downloaded, but the entry is still removed.
                if (keStahnuti.Cesta != null)
                {
                    keStahnuti.Aktivni++;


                    var stream = await this.Implementace.StahniSouborAsync(keStahnuti.Url);

                    if (stream != null)
                    {

                        stream.SaveToFile(keStahnuti.Cesta);

                        // AutomatickyOtevrit opens the saved file at once and Ano asks the user
                        // first. Any other value only saves the file.
                        if (File.Exists(keStahnuti.Cesta) && (keStahnuti.Dotaz == DotazatSeNaOtevreniPoStahnutiEnum.AutomatickyOtevrit || (keStahnuti.Dotaz == DotazatSeNaOtevreniPoStahnutiEnum.Ano && SupervisorCore.ShowDialogMessage(string.Format("Soubor {0} byl stažen. Přejete si jej otevřít?", keStahnuti.Cesta), "", SupervisorCore.AXDialogButtons.YesNo, null) == SupervisorCore.AXDialogResultEnum.Yes)))
                        {
                            DokumentyHelper.OtevritFile(keStahnuti.Cesta);
                        }
                    }
                }


            }
            catch (Exception ex)
            {

                // Download errors are logged at Informational severity only.
                SupervisorCore.LogEvent("chyba", ex.ToString(), LogSeverityEnum.Informational);
            }
            finally
            {

                NahravaneSoubory.TryRemove(keStahnuti.Guid, out var _);
                Prace.Exit(keStahnuti.Guid);

            }

            // Starts the next pass so queued entries continue without a new request.
            await this.ProverSouboryKeZpracovani();

        }
        /// <summary>
        /// Delete handler. It loads the Soubor record by guid, removes the local copies and stored
        /// files of its versions, then deletes the record.
        /// </summary>
        private async Task Vymaz(SouborKeZpracovani keStahnuti)
        {
            if (!Prace.TryEnter(keStahnuti.Guid))
            {
                return;
            }

            try
            {

                keStahnuti.Aktivni++;



                // The database and file work runs on the thread pool, and its own catch logs any
                // failure as a warning. The outer catch therefore only sees failures outside it,
                // and the entry is removed in both cases.
                await Task.Run(() =>
                {

                    try
                    {



                        using (var prostor = new DatovyProstor())
                        {
                            var soubor = prostor.Session.Query<Soubor>().FirstOrDefault(x => x.GUID.GUID == keStahnuti.Guid);

                            // If another machine, identified by MAC address, still has a local
                            // upload pending for any version, nothing is deleted. The queue entry
                            // is still dropped afterwards, so the delete is not retried.
                            if (soubor.Verze.Any(x => x.LokalniNahravanySoubor != null && x.MacUzivateleNahravani != SupervisorCore.UserMacAdress))
                            {
                                return;
                            }


                            // Local files go first, then stored copies through Implementace, and
                            // only then is the record deleted.
                            foreach (var item in soubor.Verze.Where(x => x.LokalniNahravanySoubor != null))
                            {

                                if (File.Exists(item.LokalniNahravanySoubor))
                                {
                                    File.Delete(item.LokalniNahravanySoubor);
                                }
                            }
                            foreach (var item in soubor.Verze.Where(x => x.Url != null))
                            {

                                if (item != null)
                                {
                                    VymazSouborBase(item.Url);
                                }

                            }


                            soubor.Delete();
                            // The throw lands in the catch just below, which logs it as a warning.
                            if (!prostor.Save(true))
                            {
                                //mehod save udela roolback do zalozniho transakcniho objektu. luze proto udelat tohle a stejne tu metodu pouzivame pro rizeni prubehu
                                throw prostor.Exception;
                            }
                        }

                    }
                    catch (Exception ex)
                    {

                        SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                    }


                });


                NahravaneSoubory.TryRemove(keStahnuti.Guid, out var _);
                Prace.Exit(keStahnuti.Guid);
            }
            catch (Exception ex)
            {

                SupervisorCore.LogException(ex);
                NahravaneSoubory.TryRemove(keStahnuti.Guid, out var _);
                Prace.Exit(keStahnuti.Guid);

            }

            await this.ProverSouboryKeZpracovani();

        }

        /// <summary>
        /// Upload handler. It claims the guid exclusively, marks the VerzeSouboru record with this
        /// machine's MAC while uploading and, on success, stores the returned URL on the record.
        /// </summary>
        private async Task Odesli(SouborKeZpracovani kNahrati)
        {

            if (!Prace.TryEnterExclusive(kNahrati.Guid))
            {
                return;
            }


            try
            {

                try
                {


                    var stream = kNahrati.Data;
                    // A file that exists at Cesta replaces Data and is read fully into memory. The
                    // file itself is only touched again after a successful upload.
                    if (kNahrati.Cesta != null && File.Exists(kNahrati.Cesta))
                    {
                        stream = new MemoryStream(File.ReadAllBytes(kNahrati.Cesta));
                    }

                    using (var prostor = SupervisorCore.GetSession("documents"))
                    {


                        var verze = prostor.Query<VerzeSouboru>().FirstOrDefault(x => x.GUID.GUID == kNahrati.Guid);
                        if (stream != null)
                        {
                            // Uploads only when the version exists and is either unclaimed or
                            // claimed by this same machine.
                            if (verze != null && (verze.MacUzivateleNahravani == null || verze.MacUzivateleNahravani == SupervisorCore.UserMacAdress))
                            {

                                // Counts the attempt and stamps its time, which feeds the
                                // one-minute backoff in ProverSouboryKeZpracovani.
                                kNahrati.Aktivni++;
                                kNahrati.Cas = DateTime.Now;

                                // docasne objekt poslouzi jako info o nahravani, muze to nahlo spadnout
                                verze.MacUzivateleNahravani = SupervisorCore.UserMacAdress;
                                // Hashing reads the stream to its end.
                                // IODokumentyProvider.NahrejSouborBase seeks back to 0 before
                                // copying.
                                verze.DejHash(stream);
                                verze.Save();



                                // Runs the upload on the thread pool. An exception there is logged
                                // and turned into null, which takes the retry branch below.
                                var uri = await Task.Run(() =>
                                {

                                    try
                                    {
                                        return this.NahrejSouborBase(kNahrati.Guid, verze.Nazev, stream);

                                    }
                                    catch (Exception ex)
                                    {
                                        SupervisorCore.LogEvent("chyba", ex.ToString(), LogSeverityEnum.Informational);
                                    }
                                    return null;
                                });



                                if (uri != null)
                                {
                                    //pokus se smazal docasny soubor, mame to s url -> smazat taky
                                    var localurl = verze.LokalniNahravanySoubor;

                                    verze.Url = uri;

                                    if (File.Exists(localurl))
                                    {
                                        // Because && binds tighter than ||, the file is deleted
                                        // when it lies in the temp folder. It is also deleted when
                                        // it lies in the upload folder and some queued entry has a
                                        // different path.
                                        if (NahravaneSoubory.Any(x => x.Value.Cesta != localurl) && new FileInfo(localurl).Directory.FullName == SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadFolder() || new FileInfo(localurl).Directory.FullName == SupervisorCore.PlatformSuperVisor.GetTempFolder())
                                        {
                                            File.Delete(localurl);
                                        }



                                    }
                                }
                                else
                                {
                                    // nahrani se nepovedlo, soubor zustava ve fronte pro dalsi pokus
                                    verze.MacUzivateleNahravani = null;
                                    verze.Save();
                                    // Returning here keeps the entry queued and skips the pass at
                                    // the end, so the retry waits for a later pass.
                                    return;
                                }

                            }

                            // Clears the claim and the local path, drops the entry, then saves the
                            // record.
                            verze.MacUzivateleNahravani = null;
                            verze.LokalniNahravanySoubor = null;

                            NahravaneSoubory.TryRemove(kNahrati.Guid, out var _);
                            verze.Save();
                        }
                        else if (NahravaneSoubory.TryRemove(kNahrati.Guid, out var _) && kNahrati.Cesta != null && !File.Exists(kNahrati.Cesta))
                        {
                            // Reached with no data. TryRemove runs first in the condition, so the
                            // entry is dropped in every case. The error is recorded only when a
                            // path was given and that file no longer exists.
                            verze.MacUzivateleNahravani = null;
                            verze.LokalniNahravanySoubor = null;
                            verze.Chyba = "nenalezen soubor " + kNahrati.Cesta;
                            verze.Save();
                        }

                    }

                }
                catch (Exception ex)
                {

                    // Any other failure drops the entry, so it is not retried.
                    NahravaneSoubory.TryRemove(kNahrati.Guid, out var _);
                    SupervisorCore.LogException(ex);
                }

            }
            finally
            {
                // Exits Prace on every path, including the early return, so the guid can be
                // claimed again.
                Prace.Exit(kNahrati.Guid);
            }


            await this.ProverSouboryKeZpracovani();

        }

        public Stream StahniSoubor(string url)
        {
            return this.StahniSouborBase(url);
        }

        /// <summary>
        /// Uploads immediately through Odesli without adding the request to NahravaneSoubory. It
        /// still needs the exclusive claim and returns without uploading if that fails. On success,
        /// a queued entry with the same guid is removed too.
        /// </summary>
        public async Task NahrejSoubor(Guid guid, string nazev, Stream stream)
        {
            await this.Odesli(new SouborKeZpracovani { TypPozadavku = SouborKeZpracovani.TypPozadavkuEnum.Nahraj, Guid = guid, Data = stream });
        }

        /// <summary>
        /// Only blocks new passes for this instance; operations in progress are not interrupted.
        /// </summary>
        public void Stop()
        {
            this.ZastavCinnost = true;
        }

        /// <summary>
        /// Clears the flag and starts a pass, so entries queued while stopped get processed.
        /// </summary>
        public async Task Resume()
        {
            this.ZastavCinnost = false;

            await this.ProverSouboryKeZpracovani();
        }
    }
}
