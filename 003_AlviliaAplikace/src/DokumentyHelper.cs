using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using SkiaSharp;
#if OS_ANDROID
    #pragma warning disable XAOBS001        
#elif OS_IOS
    #pragma warning disable XAOBS001        
#endif

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída sdružující funkčnost pro práci s dokumenty a objekty Torravio.
    /// </summary>
    public class DokumentyHelper : IAXDokumentyImplementace
    {
        static bool _PovolitOteviraniZUloziste;
        static DatovyProstor _prostor;
        static TypUlozisteEnum typUloziste;
        static HttpClient nahledclient = new HttpClient();

        static DokumentyHelper()
        {
            DokumentyHelperCore.Implementace = new DokumentyHelper();
        }

        private static string DejNazevSouboru(string cesta)
        {
            if (cesta == null)
                return null;

            if (JeOdkaz(cesta))
            {
                var url = new Uri(cesta);
                return url?.Segments.LastOrDefault();
            }
            else
            {
                var fi = new FileInfo(cesta);
                return fi?.Name;
            }
        }
        async Task<Soubor> IAXDokumentyImplementace.NahrejSouborDoSlozky(string cesta, Slozka ds)
        {
            return await DokumentyHelper.NahrejSouborDoSlozky(cesta, ds);
        }

        async Task IAXDokumentyImplementace.NahrejSouborDoSlozky(Stream data, string nazev, Slozka slozka)
            => await DokumentyHelper.NahrejSouborDoSlozky(data, nazev, slozka);

        private static async Task NastavVerziPodleCesty(VerzeSouboru verze, string cesta)
        {
            if (JeOdkaz(cesta))
            {
                verze.Soubor.Nahled = await DejNahled(cesta);
                verze.Url = cesta;
                verze.Soubor.Umisteni = Soubor.UmisteniSouboruEnum.URL;
                verze.Datum = DateTime.Now;
                verze.Velikost = 0;
                return;
            }
            else if (File.Exists(cesta))
            {
                verze.Soubor.Umisteni = Soubor.UmisteniSouboruEnum.DiskuUzivatele;
                verze.Soubor.Nahled = await DejNahled(cesta);
                verze.MacUzivateleNahravani = SupervisorCore.UserMacAdress;
                verze.LokalniNahravanySoubor = cesta;
                var fi = new FileInfo(cesta);
                verze.Velikost = fi.Length;
                verze.DatumPoslUpravySouboru = fi.LastWriteTime;
                verze.DatumVytvoreniSouboru = fi.CreationTime;
                verze.Datum = DateTime.Now;
                verze.Soubor.Umisteni = Soubor.UmisteniSouboruEnum.DiskuUzivatele;
                return;
            }
        }

        async Task<Stream> IAXDokumentyImplementace.StahniDokument(VerzeSouboru verzeSouboru)
        {
            return await StahniDokument(verzeSouboru);
        }

        async Task IAXDokumentyImplementace.PrehrejSoubor(Soubor soubor, string url)
        {
            await PrehrejSoubor(soubor, url);
        }

        private static DatovyProstor prostor
        {
            get
            {
                if (_prostor == null)
                    _prostor = new DatovyProstor();

                return _prostor;
            }
        }

        private static string? DejCestuVeSlozce(string slozka, string nazev)
        {
            var zaklad = Path.GetFullPath(string.IsNullOrEmpty(slozka) ? "." : slozka);
            var cesta = Path.GetFullPath(Path.Combine(zaklad, nazev));
            var prefix = Path.EndsInDirectorySeparator(zaklad) ? zaklad : zaklad + Path.DirectorySeparatorChar;
            return cesta.StartsWith(prefix, StringComparison.Ordinal) ? cesta : null;
        }

        public static void OtevritFile(string cesta)
        {
            if (File.Exists(cesta))
            {
                var fi = new FileInfo(cesta);

                Process.Start(new ProcessStartInfo
                {
                    WorkingDirectory = fi.DirectoryName,
                    FileName = fi.FullName,
                    UseShellExecute = true
                });
            }
        }

        /// <summary>
        /// Вернуть картинку размером ограниченным 256px
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <returns></returns>
        public static byte[]? DejNahled(byte[] imageBytes)
        {
            if (imageBytes == null || imageBytes.Length == 0)
                return null;

            try
            {
                using var stream = new SKMemoryStream(imageBytes);
                using var codec = SKCodec.Create(stream);
                using var very = SKBitmap.Decode(codec);

                if (very == null) return imageBytes;

                int maxwidth = 256;

                var width = very.Width;
                var height = very.Height;

                double ratio = 1;
                if (width > height && width > maxwidth)
                {
                    ratio = (double)maxwidth / width;
                }
                else if (height > width && height > maxwidth)
                {
                    ratio = (double)maxwidth / height;
                }
                else if (width > maxwidth)
                {
                    ratio = (double)maxwidth / width;
                }

                width = (int)(width * ratio);
                height = (int)(height * ratio);

                using var thumbnail = very.Resize(new SKImageInfo(width, height), SKSamplingOptions.Default);
                if (thumbnail == null) return imageBytes;
                using var thumbImage = SKImage.FromBitmap(thumbnail);
                using var data = thumbImage.Encode(codec.EncodedFormat, 100);

                return data.ToArray();
            }
            catch
            {
                return null;
            }
        }

        public static async Task<byte[]?> DejNahled(string cesta)
        {
            if (cesta == null)
                return null;

            try
            {
                var fileName = DejNazevSouboru(cesta);
                if (PriponyObrazku.Contains(cesta?.Split('.')?.LastOrDefault()?.ToLower()) == false)
                    return null;

                if (JeOdkaz(cesta))
                {
                    var bdata = await nahledclient.GetByteArrayAsync(cesta);
                    return DokumentyHelper.DejNahled(bdata);
                }
                else if (File.Exists(cesta))
                    return DejNahled(File.ReadAllBytes(cesta));

            }
            catch (Exception a)
            {
                SupervisorCore.LogException(a);
            }

            return null;
        }

        public static byte[] DejNahled(Stream data, string filename)
        {
            try
            {
                if (PriponyObrazku.Contains(filename?.Split('.')?.LastOrDefault()?.ToLower()))
                {
                    return DejNahled(data.ToByteArray());
                }
            }
            catch (Exception a)
            {
                SupervisorCore.LogException(a);
            }

            return null;
        }

        public static bool JeOdkaz(string cesta)
        {
            return cesta?.StartsWith("http") ?? false;
        }

        /// <summary>
        /// Nahraje soubor do azure nebo kodue. Pokud je objekt stejně typu udržuje verze.
        /// </summary>
        /// <param name="soubor"></param>
        /// <param name="data">path string nebo Stream</param>
        /// <returns></returns>
        public static async Task NahrejData(Soubor soubor, object data, bool nahled = true)
        {
            if (soubor != null)
            {
                if (UdrzovatVerzeProSoubor(soubor))
                    await NahrejNovouVerziSouboru(soubor, data);
                else
                    await PrehrejSoubor(soubor, data, nahled);
            }
        }

        /// <summary>
        /// Vytvori novou verzi souboru, 
        /// </summary>
        /// <param name="soubor"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task NahrejNovouVerziSouboru(Soubor soubor, object data)
        {
            if (soubor != null && data is string path)
            {
                var nvs = new VerzeSouboru(soubor.Session);
                nvs.Soubor = soubor;
                await NastavVerziPodleCesty(nvs, path);
            }
        }

        public async static Task<Soubor> NahrejSouborDoSlozky(string cesta, Slozka ds)
        {
            var filename = DejNazevSouboru(cesta);
            Slozka slozka = null;
            if (ds != null)
            {
                slozka = ds;
                Soubor soubor = slozka.Soubory?.FirstOrDefault(x => x.Soubor.CelyNazev == filename)?.Soubor;

                if (soubor == null)
                {
                    var verze = await VytvorDokument(filename, slozka, cesta);
                    soubor = verze?.Soubor;
                }

                if (soubor != null)
                {
                    await NahrejData(soubor, cesta);
                }

                return soubor;
            }

            return null;
        }

        public async static Task NahrejSouborDoSlozky(Stream data, string nazev, Slozka ds)
        {
            var cesta = SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadPath(nazev);
            data.SaveToFile(cesta);

            if (File.Exists(cesta))
                await NahrejSouborDoSlozky(cesta, ds, nazev);
        }

        public async static Task NahrejSouborDoSlozky(string cesta, Slozka ds, string jakoSoubor)
        {
            Slozka slozka = null;
            if (ds != null)
            {
                slozka = ds;
                Soubor soubor = slozka.Soubory?.FirstOrDefault(x => x.Soubor.CelyNazev == jakoSoubor)?.Soubor;

                if (soubor == null)
                {
                    var verze = await VytvorDokument(jakoSoubor, slozka, cesta);
                    soubor = verze?.Soubor;
                }

                if (soubor != null)
                {
                    soubor.Nahled = await DejNahled(cesta);
                    await NahrejData(soubor, cesta);
                }
            }
        }

        public async static Task OtevriSoubor(VerzeSouboru verze, bool odeslat, string downloadsPath)
        {
            if (verze != null)
                try
                {
                    string cestaSouboru = null;

                    if (TypUloziste == TypUlozisteEnum.Lokalni)
                        cestaSouboru = verze.Url;
                    else
                    {
                        if (verze.Soubor.Umisteni == Soubor.UmisteniSouboruEnum.URL)
                        {
                            Process.Start(new ProcessStartInfo(verze.Url) { UseShellExecute = true });
                            return;
                        }

                        var s = await DokumentyHelper.StahniDokument(verze);
                        if (s != null)
                        {
                            cestaSouboru = DejCestuVeSlozce(downloadsPath, verze.Nazev);
                            if (cestaSouboru != null)
                                s.SaveToFile(cestaSouboru);
                        }
                        else
                            cestaSouboru = null;
                    }

                    if (odeslat)
                    {

                        SupervisorCore.SendEmailAttch(null, cestaSouboru, null, null);
                    }
                    else
                    {
                        OtevritFile(cestaSouboru);
                    }
                }
                catch (Exception a)
                {
                    SupervisorCore.LogEvent("chyba", a.ToString());
                }
        }

        [GodFunction]

        public static void PosliDokumentyNaAzure()
        {
            using var session = Torravio.Framework.SupervisorCore.GetSession();
            var query = session.Query<VerzeSouboru>();
            foreach (var verze in query)
            {
                if (string.IsNullOrWhiteSpace(verze.Url))
                    continue;

                if (File.Exists(verze.Url))
                {
                    verze.LokalniNahravanySoubor = verze.Url;
                    verze.MacUzivateleNahravani = SupervisorCore.UserMacAdress;
                    verze.Url = null;
                    verze.Save();
                }

            }
        }

        public async Task PrehrajObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index, string cesta)
        {
            var vazbaObrazku = DejVazbuObrazkuDatovehoObjektu(datovyObjekt, index);
            if (File.Exists(cesta))
            {
                var soubor = vazbaObrazku?.Soubor;
                if (soubor != null)
                {
                    await PrehrejSoubor(soubor, cesta);
                    InvalidujFotogalerii(datovyObjekt.GUID);
                }
            }
        }

        public async Task PrehrejSoubor(Soubor soubor, string url)
        {
            await PrehrejSoubor(soubor, url, true);
        }

        public static async Task PrehrejSoubor(Soubor soubor, object data, bool nahled = true)
        {
            if (soubor != null)
            {
                //Správa souboru
                VerzeSouboru v = soubor.AktualniVerze;
                if (v == null)
                {
                    v = soubor.Verze?.FirstOrDefault();
                    if (v == null)
                    {
                        v = new VerzeSouboru(soubor.Session);
                        v.Soubor = soubor;
                    }
                    soubor.AktualniVerze = v;
                }

                if (data is string)
                {
                    if (v != null && v.MacUzivateleNahravani == null)
                    {
                        //Tam, kde sme se synchronizovali, nahravame soubor na kloud
                        string cesta = (string)data;
                        await NastavVerziPodleCesty(v, cesta);
                    }
                    return;

                }
                else if (soubor != null)
                    await Provider.NahrejSouborAsync(soubor.GuidAktualniVerze, data);

            }
        }

        public static async Task PrehrejSoubor(VerzeSouboru soubor, Stream data)
        {
            if (soubor != null)
            {
                await Provider.NahrejSoubor(soubor.GUID.GUID, soubor.Nazev, data);
            }
        }

        /// <summary>
        /// Přesune soubor.
        /// </summary>
        /// <param name="prostor"></param>
        /// <param name="soubor"></param>
        /// <param name="zeslozky"></param>
        /// <param name="doSlozky"></param>
        public static void PresunSouborDoSlozky(DatovyProstor prostor, Soubor soubor, Slozka zeslozky, Slozka doSlozky)
        {
            if (prostor != null && soubor != null && doSlozky != null)
            {
                var novaSlozka = doSlozky ?? prostor.Session.GetObjectByKey<Slozka>(doSlozky.Oid);
                if (novaSlozka != null && novaSlozka.Soubory.Any(x => x.Soubor?.Oid == soubor.Oid) == false)
                {
                    var kopForm = soubor ?? prostor.Session.GetObjectByKey<Soubor>(soubor.Oid);
                    if (kopForm != null)
                        novaSlozka.Soubory.Add(new SouborVeSlozce(prostor) { Soubor = kopForm });
                }

                var staraSlozka = zeslozky ?? prostor.Session.GetObjectByKey<Slozka>(doSlozky.Oid);
                var staraVazba = staraSlozka?.Soubory.FirstOrDefault(x => x.Soubor?.Oid == soubor.Oid);
                if (staraVazba != null && staraSlozka != novaSlozka)
                    staraSlozka.Soubory.Remove(staraVazba);
            }
        }

        [GodFunction]
        public static void OpravUrlDokumentuNaAzure()
        {
            using var prec = new DatovyProstor();
            var datanodaza = prec.Query<VerzeSouboru>().Where(x => x.Url != null).Select(x => new { x.Oid, GUID = x.GUID.GUID, x.Soubor.Pripona, x.Url }).ToList();
            foreach (var radek in datanodaza)
            {
                var url = $"https://files.example/dokumenty/{radek.GUID}.{radek.Pripona}";
                if(url != radek.Url)
                {
                    var soubor = prec.GetObjectByKey<VerzeSouboru>(radek.Oid);
                    soubor.Url = url;
                }
            }
            prec.CommitChanges();
        }

        public void PrilozObrazekKDatovemuObjektu(DatovyObjekt datovyObjekt, object dataorpath)
        {
            var cesta = dataorpath as string;
            if (dataorpath is byte[] bytes)
            {
                cesta = SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadPath($"obr_{Guid.NewGuid():N}.jpg");
                File.WriteAllBytes(cesta, bytes);
            }

            if (File.Exists(cesta))
            {
                var fotogalerie = datovyObjekt.GUID.Slozka?.Podslozky.FirstOrDefault(x => x.JeFotogalerie);
                if (fotogalerie == null)
                {
                    datovyObjekt.GUID.VytvorSlozkuObjektuPokudPotreba();
                    if (datovyObjekt.GUID.Slozka != null)
                    {
                        fotogalerie = new Slozka(datovyObjekt.Session)
                        {
                            Nazev = "Fotogalerie",
                            JeFotogalerie = true,
                            Nadslozka = datovyObjekt.GUID.Slozka
                        };

                        datovyObjekt.GUID.Slozka.ForceObjectSaving();
                    }
                }


                if (fotogalerie != null)
                {
                    NahrejSouborDoSlozky(cesta, fotogalerie);
                    SouborVeSlozce.AktualizujFotogaleriiObjektu(fotogalerie);
                    InvalidujFotogalerii(datovyObjekt.GUID);
                }
            }

        }

        public static bool Save()
        {
            bool saveviewtoo = true;
            if (prostor.Save(saveviewtoo) == false)
            {
                SupervisorCore.ShowException(prostor.Exception);
                return false;
            }

            return true;
        }

        public static Stream? StahniDokument(Soubor soubor)
        {
            if (soubor != null)
            {
                return Provider.StahniSoubor(soubor.AktualniVerze.Url);
            }

            return null;
        }

        public static async Task<Stream?> StahniDokument(VerzeSouboru verze)
        {
            if (verze?.Soubor?.Umisteni == Soubor.UmisteniSouboruEnum.URL && verze.Url != null)
            {
                var bytes = await nahledclient.GetByteArrayAsync(verze.Url).ConfigureAwait(continueOnCapturedContext: false);
                return new MemoryStream(bytes);
            }
            else if (verze != null)
                return Provider.StahniSoubor(verze.Url);

            return null;
        }

        public static void StahniDokument(Soubor soubor, string doSouboru, DotazatSeNaOtevreniPoStahnutiEnum dotaz)
        {
            StahniDokument(soubor.AktualniVerze, doSouboru, dotaz);
        }

        public static void StahniDokument(VerzeSouboru verze, string doSouboru, DotazatSeNaOtevreniPoStahnutiEnum dotaz)
        {
            if (verze != null)
            {
                if (verze.GetGuid() is Guid guid)
                {
                    Provider.StahniSouborAsync(guid, verze.Url, doSouboru, dotaz);
                    return;
                }
            }
        }

        /// <summary>
        /// Pokud je hodnota ověřována uživatelem, načte se natvrdo hodnota v <see cref="PouzivatVerze"/> v ostatních případech se načte hodnota
        /// z <see cref="Torravio.Framework.Soubor.UdrzovatVerzeSouboru"/> která default má <see cref="PouzivatVerze"/>
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool UdrzovatVerzeProSoubor(Soubor s)
        {
            if (s.UdrzovatVerzeSouboru.HasValue == false)
                return PouzivatVerze;

            return s.UdrzovatVerzeSouboru.Value;
        }

        public static void VymazDokument(Soubor soubor)
        {
            if (soubor != null && soubor.IsNew == false)
            {
                using var dp = new DatovyProstor();
                soubor = dp.Session.GetObjectByKey<Soubor>(soubor.Oid);
                soubor.KVymazu = true;
                var savedp = dp.Save(true);
                if (savedp == false)
                {
                    SupervisorCore.ShowException(dp.Exception);
                    return;
                }

                Provider.VymazSouborAsync(soubor.GUID.GUID);
            }
        }

        /// <summary>
        /// Odstraní obrázek z datového objektu. Z fotogalerie se odstraní konkrétní soubor na pozici <paramref name="index"/>,
        /// pokud takový není, při <c>index = 0</c> se odstraní původní vazba <see cref="DatovyObjekt.Obrazek"/>.
        /// </summary>
        public void VymazObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index)
        {
            var vazbaObrazku = DejVazbuObrazkuDatovehoObjektu(datovyObjekt, index);

            if (vazbaObrazku != null)
            {
                vazbaObrazku.Delete();
                AktualizujObrazekDatovehoObjektu(datovyObjekt);
                return;
            }

            if (index == 0 && datovyObjekt?.GUID?.Obrazek != null)
            {
                datovyObjekt.GUID.Obrazek = null;
                AktualizujObrazekDatovehoObjektu(datovyObjekt);
            }
        }

        /// <summary>
        /// Vrátí vazbu <see cref="SouborVeSlozce"/> na pozici <paramref name="index"/> ve fotogalerii
        /// datového objektu. Přednost mají soubory s náhledem; pokud žádný náhled nemá, vrací se vazba
        /// na <see cref="DatovyObjekt.Obrazek"/>, jinak soubor na pozici <paramref name="index"/>.
        /// </summary>
        private static SouborVeSlozce? DejVazbuObrazkuDatovehoObjektu(DatovyObjekt datovyObjekt, int index)
        {
            if (index < 0)
                return null;

            var guid = datovyObjekt?.GUID;
            var fotogalerie = guid?.Slozka?.Podslozky.FirstOrDefault(x => x.JeFotogalerie);

            var vsechny = fotogalerie?.Soubory
                ?.Where(x => x.Soubor != null)
                ?.OrderBy(x => x.Soubor.Oblibenost)
                ?.ToList();

            if (vsechny == null)
                return null;

            var fotogalerieSoubory = vsechny
                .Where(x => x.Soubor.Nahled != null)
                .ToList();

            if (fotogalerieSoubory.Count > 0)
                return fotogalerieSoubory.ElementAtOrDefault(index);

            return vsechny.FirstOrDefault(x => x.Soubor == guid.Obrazek)
                ?? vsechny.ElementAtOrDefault(index);
        }

        private static void InvalidujFotogalerii(AXGUID guid)
        {
            if (guid == null)
                return;

            guid.Fotogalerie = null;
            guid.Nahledy = null;
        }

        /// <summary>
        /// Zneplatní fotogalerii a obnoví vazbu <see cref="DatovyObjekt.Obrazek"/> datového objektu.
        /// </summary>
        private static void AktualizujObrazekDatovehoObjektu(DatovyObjekt datovyObjekt)
        {
            InvalidujFotogalerii(datovyObjekt?.GUID);
            #pragma warning disable XAF0019
            datovyObjekt?.ResetCachedValues(nameof(DatovyObjekt.Obrazek));

            #pragma warning restore XAF0019
            datovyObjekt?.TriggerPropertyChanged(nameof(DatovyObjekt.Obrazek));
        }

        /// <summary>
        /// Vytvori dokument
        /// </summary>
        /// <param name="nazevSPriponou"></param>
        /// <param name="doSlozky"></param>
        /// <param name="cestakSouboru">Cesta k zdrojovému souboru</param>
        /// <returns></returns>
        public async static Task<VerzeSouboru?> VytvorDokument(string nazevSPriponou, Slozka doSlozky, string cestakSouboru)
        {
            var slozka = doSlozky;
            if (slozka.Fake)
                slozka.ForceObjectSaving();

            if (string.IsNullOrWhiteSpace(nazevSPriponou)==false)
            {
                string[] nazevAPripona = new string[2];
                var indexPosledniTecky = nazevSPriponou.LastIndexOf(".");

                if (indexPosledniTecky > 0)
                {
                    nazevAPripona[0] = nazevSPriponou.Substring(0, indexPosledniTecky);

                    if (nazevSPriponou.Length > indexPosledniTecky + 1)
                    {
                        nazevAPripona[1] = nazevSPriponou.Substring(indexPosledniTecky + 1);
                    }
                }
                else
                {
                    nazevAPripona[0] = nazevSPriponou;
                }

                if(slozka?.Soubory.Any(x=> x.Soubor?.CelyNazev == nazevSPriponou) == false)
                {
                    var soubor = new Soubor(slozka.Session)
                    {
                        Nazev = nazevAPripona[0],
                        Pripona = nazevAPripona[1],
                        Nahled = await DokumentyHelper.DejNahled(cestakSouboru)
                    };

                    soubor.Slozky.Add(new SouborVeSlozce(slozka.Session) { Slozka = slozka });

                    var verze = new VerzeSouboru(slozka.Session) { Soubor = soubor };
                    soubor.AktualniVerze = verze;
                    verze.Velikost = 0;

                    var cas = DateTime.Now;
                    if (soubor.IsNew)
                    {
                        verze.Datum = cas;
                        verze.DatumVytvoreniSouboru = cas;
                    }

                    verze.DatumPoslUpravySouboru = cas;
                    return verze;
                }
                
            }

            return null;
        }

        /// <summary>
        /// Zkopiruje soubor
        /// </summary>
        public static void ZkopirujSouborDoSlozky(DatovyProstor prostor, Soubor soubor, Slozka doSlozky)
        {
            if (prostor != null && soubor != null && doSlozky != null)
            {
                var novaSlozka = doSlozky ?? prostor.Session.GetObjectByKey<Slozka>(doSlozky.Oid);
                if (novaSlozka != null && novaSlozka.Soubory.Any(x => x.Soubor?.Oid == soubor.Oid) == false)
                {
                    var kopForm = soubor ?? prostor.Session.GetObjectByKey<Soubor>(soubor.Oid);
                    if (kopForm != null)
                        novaSlozka.Soubory.Add(new SouborVeSlozce(prostor) { Soubor = kopForm });
                }
            }
        }

        public async Task<VerzeSouboru> NahrejSouborDoSlozkyAsync(Stream data, string jakoSoubor, Slozka slozka)
        {
            Soubor soubor = slozka.Soubory?.FirstOrDefault(x => x.Soubor.CelyNazev == jakoSoubor)?.Soubor;

            var verze = soubor?.AktualniVerze;

            if (verze == null)
            {
                verze = await VytvorDokument(jakoSoubor, slozka, null);
                if (verze != null)
                    verze.Datum = DateTime.Now;
            }

            if (verze != null)
            {
                verze.Soubor.Nahled = DejNahled(data, jakoSoubor);
                //Cela logika nahrani dat se musela presunout sem, jelikoz nahleg je pukazde null.
                var p = new AzureDokumenty();
                var cestaVAzure = await p.NahrejSouborBaseAsync(verze.GUID.GUID, jakoSoubor, data);
                if (cestaVAzure != null)
                {
                    var cas = DateTime.Now;
                    verze.Url = cestaVAzure;
                    verze.Velikost = data.Length;

                    if (verze.IsNew)
                    {
                        verze.Datum = cas;
                        verze.DatumVytvoreniSouboru = cas;
                    }

                    verze.DatumPoslUpravySouboru = cas;

                    return verze;
                }
            }

            return null;
        }

        /// <summary>
        /// Nahraspi soubor bez toho aby udruzoval verze to jako mezi unikatni dokument
        /// </summary>
        /// <param name="data"></param>
        /// <param name="jakoSoubor"></param>
        /// <param name="slozka"></param>
        /// <returns></returns>
        public Task<VerzeSouboru> NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string jakoSoubor, Slozka slozka)
        {
            return NahrejSouborDoSlozkyBezPrepisovaniCoreAsync(data, jakoSoubor, slozka, null);
        }

        public Task<VerzeSouboru> NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string jakoSoubor, Slozka slozka, Guid fileGuid)
        {
            if (fileGuid == Guid.Empty)
                throw new ArgumentException("File identity is required.", nameof(fileGuid));

            return NahrejSouborDoSlozkyBezPrepisovaniCoreAsync(data, jakoSoubor, slozka, fileGuid);
        }

        private async Task<VerzeSouboru> NahrejSouborDoSlozkyBezPrepisovaniCoreAsync(Stream data, string jakoSoubor, Slozka slozka, Guid? fileGuid)
        {
            if (slozka.Fake)
                slozka.ForceObjectSaving();
            if (string.IsNullOrWhiteSpace(jakoSoubor))
                return null;

            string[] nazevAPripona = new string[2];
            var indexPosledniTecky = jakoSoubor.LastIndexOf(".");

            if (indexPosledniTecky > 0)
            {
                nazevAPripona[0] = jakoSoubor.Substring(0, indexPosledniTecky);

                if (jakoSoubor.Length > indexPosledniTecky + 1)
                {
                    nazevAPripona[1] = jakoSoubor.Substring(indexPosledniTecky + 1);
                }
            }
            else
            {
                nazevAPripona[0] = jakoSoubor;
            }

            var soubor = new Soubor(slozka.Session)
            {
                Nazev = nazevAPripona[0],
                Pripona = nazevAPripona[1],
            };
            
            Soubor nsoubor = soubor;
            if (fileGuid.HasValue)
                nsoubor.GetAXGUID().GUID = fileGuid.Value;

            soubor.Slozky.Add(new SouborVeSlozce(slozka.Session) { Slozka = slozka });

            var verze = new VerzeSouboru(slozka.Session) { Soubor = soubor };
            if (fileGuid.HasValue)
                verze.GetAXGUID().GUID = new Guid(SHA256.HashData(Encoding.UTF8.GetBytes($"ZAKAZKY-PHOTO-VERSION:{fileGuid.Value:N}")).Take(16).ToArray());
            soubor.AktualniVerze = verze;
            verze.Soubor.Nahled = DejNahled(data, jakoSoubor);

            var p = new AzureDokumenty();
            var cestaVAzure = await p.NahrejSouborBaseAsync(verze.GUID.GUID, jakoSoubor, data);
            if (cestaVAzure != null)
            {
                var cas = DateTime.Now;
                verze.Url = cestaVAzure;
                verze.Velikost = data.Length;

                if (verze.IsNew)
                {
                    verze.Datum = cas;
                    verze.DatumVytvoreniSouboru = cas;
                }

                verze.DatumPoslUpravySouboru = cas;
                return verze;
            }
            
            return null;
        }

        public bool MaUzivatelPristupKDokumentum => Provider.MaUzivatelPristupKDokumentum;

        public static bool PouzivatVerze { get; set; }

        public static bool PovolitOteviraniZUloziste
        {
            get
            {
                return typUloziste == TypUlozisteEnum.Lokalni ? _PovolitOteviraniZUloziste : false;
            }
            set
            {
                _PovolitOteviraniZUloziste = value;
            }
        }

        public static string PovolitUzamknuti { get; set; }

        /// <summary>
        /// Pole podporovaných přípon souborů obrázků.
        /// </summary>
        public static string[] PriponyObrazku
        {
            get { return ["bmp", "png", "tiff", "jpeg", "jpg", "webp"]; }
        }

        public static TypUlozisteEnum TypUloziste
        {
            get { return typUloziste; }
            set
            {
                typUloziste = value;
                if (TypUloziste == TypUlozisteEnum.Azure)
                {
                    Provider = new DokumentyProvider() { Implementace = new AzureDokumenty() };
                    return;
                }
                Provider = new DokumentyProvider() { Implementace = new IODokumentyProvider() };
            }
        }

        public static DokumentyProvider Provider = new DokumentyProvider() { Implementace = new AzureDokumenty() };
    }
}
