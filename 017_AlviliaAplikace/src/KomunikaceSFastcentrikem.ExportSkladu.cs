/*
 * Maps customer attributes from an XML order element onto a postal address and, when a document is
 * given, onto that document's subject and contact fields. It also builds an XML feed of product
 * image links for an e-shop, and resizes and re-encodes images with SkiaSharp. The two `[Api]`
 * export methods follow the same sequence. They read products linked to the e-shop with a type-6
 * code, add the remaining linked products keyed by Oid, post the whole list as JSON through the
 * "FC" HTTP client, and then copy ZadostOExport into PoslednimExportovano for the flagged links.
 * Each export opens and disposes its own XPO session.
 */
using System.Xml.Linq;
using Alvilia.Komunikace;
using Torravio.Framework;
using Torravio.Model;
using Torravio.Shared;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Net.Http;
using System.Runtime.CompilerServices;
using SkiaSharp;
using System.Net.Http.Json;
using System.Text.Encodings.Web;
using System.IO;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {
        public static async Task NastavAdresuSubjektuReleigisV2(XElement o, PostovniAdresa p, Doklad d = null, Eshop eshop = null)
        {
            // Either argument missing makes the call a no-op, so nothing on the address or
            // document is changed.
            if (o == null || p == null)
            {
                return;
            }

            // Attributes are matched by local name only, so a namespace prefix on the element does
            // not prevent a match. Each value is trimmed, and a missing attribute yields null.
            var data = o.Attributes();
            string? sLastName = data.FirstOrDefault(x => x.Name.LocalName == "sLastName")?.Value?.Trim();
            string? sFirstName = data.FirstOrDefault(x => x.Name.LocalName == "sFirstName")?.Value?.Trim();
            // The last name comes first, e.g. sLastName "A" and sFirstName "B" give "A B".
            var name = sLastName + " " + sFirstName;
            string? company = data.FirstOrDefault(x => x.Name.LocalName == "sFirm")?.Value?.Trim();
            string? ico =  data.FirstOrDefault(x => x.Name.LocalName == "sIco")?.Value?.Trim();
            string? dic = data.FirstOrDefault(x => x.Name.LocalName == "sDic")?.Value?.Trim();

            string? street = data.FirstOrDefault(x => x.Name.LocalName == "sStreet")?.Value?.Trim();
            string? city = data.FirstOrDefault(x => x.Name.LocalName == "sCity")?.Value?.Trim();
            string? zip = data.FirstOrDefault(x => x.Name.LocalName == "sZipCode")?.Value?.Trim();
            string? phone = data.FirstOrDefault(x => x.Name.LocalName == "sPhone")?.Value?.Trim();
            string? email = data.FirstOrDefault(x => x.Name.LocalName == "sEmail")?.Value?.Trim();
            // The code is lowercased here so it can be compared with the lowercased Kod when the
            // country is looked up.
            string? countrycode = data.FirstOrDefault(x => x.Name.LocalName == "sCountryCode")?.Value?.ToLower().Trim();

            if(d != null)// v dokladu se totiz nepouziva fakturacni adresa ale subjekt a informace nad nim
            {
                if(!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic)) //IČo nebo DIČ jsou vždy vyplněny, pakliže se jedná o firmu
                {
                    // Spaces are removed before the lookup, so "123 45" is compared as "12345"
                    // against the trimmed stored Ico.
                    ico = ico?.Replace(" ", "");
                    // Only the first Firma with a matching ICO is reused. When only the DIC is
                    // filled, ico is null or empty here.
                    var Subjekt = d.Session.Query<Firma>().Where(x => x.Ico.Trim() == ico).FirstOrDefault();
                    if (Subjekt == null)
                    {
                        Subjekt = new Firma(d.Session)
                        {
                            Ico = ico,
                        };
                        // A new firm is filled from the ARES register by its ICO before its
                        // contact relation is prepared.
                        await BLAdresarCore.ZkusNacistZAresuPodleIca(Subjekt,false);
                        var vazba = Subjekt.VychoziVazba;
                        if(vazba == null)
                        {
                            // When the firm has no default relation, one is created that points
                            // the firm at itself as both parent and child.
                            vazba = new VazbaOsoby(Subjekt.Session)
                            {
                                Nadsubjekt = Subjekt,
                                Podsubjekt = Subjekt
                            };
                            Subjekt.VychoziVazba = vazba;
                        }
                        if(vazba != null)
                        {
                            // CreateIfNull is called by property name so the Email object exists
                            // before it is written. An existing email is kept, while the phone is
                            // always overwritten.
                            vazba.CreateIfNull("Email");
                            if (string.IsNullOrWhiteSpace(vazba.Email.Email))
                            {
                                vazba.Email.Email = email;
                            }
                            vazba.CreateIfNull("Telefon1");
                            vazba.Telefon1.Cislo = phone;
                        }

                    }
                    if (Subjekt != null)
                    {
                        d.Subjekt = Subjekt;
                    }
                    // For a company, the address and legal name carry the company, and the
                    // establishment name carries the person's name.
                    p.Adresat1 = company;
                    d.PravniSubjektJmeno = company;
                    d.ProvozovnaJmeno = name;

                }
                else
                {
                    // Orders without ICO or DIC get the e-shop's configured subject. The subject
                    // becomes null if no e-shop is passed or nothing is configured.
                    d.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(d.Session) as Subjekt;
                    d.PravniSubjektJmeno = name;
                    p.Adresat1 = name;
                }
                // These are set in both branches. In the company branch ico is the space-stripped
                // value.
                d.ProvozovnaKontaktniTelefon = phone;
                d.ProvozovnaKontaktniEmail = email;
                d.Ico = ico;
                d.DIC = dic;
            }
            else if (name == "")
            {
                p.Adresat1 = company;
            }
            else
            {
                p.Adresat1 = name;
                p.Adresat2 = company;                
            }
            // The address fields are copied in every branch, so a missing attribute clears the
            // existing value with null.
            p.Ulice = street;
            p.Obec = city;
            p.PSC = zip;
            p.Telefon = phone;
            p.Email = email;

            // The country is only replaced when a code is present. A code with no matching Zeme
            // sets it to null.
            if (!string.IsNullOrEmpty(countrycode))
            {
                p.Zeme = p.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == countrycode);
            }

        }
        /// <summary>
        /// Vrací hodnotu parametru beze změny.
        /// </summary>
        /// <param name="hodnota">Hodnota ke zpracování.</param>
        /// <returns>Zpracovaná hodnota.</returns>

        private static string ZmenHodnotuParametru(string hodnota)
        {
            return hodnota;
        }
        /// <summary>
        /// Produces one FCData element per e-shop product link whose product has at least one image
        /// file with a positive size. A null or empty produkty array means all products of the
        /// e-shop are included.
        /// </summary>
        public static async Task<XElement> ExportVazebnNaObrazkyFastcentrinku(Eshop eshop, int[] produkty = null, bool prepsat = false)
        {
            var root = new XElement("root");
                var produktySVazbou = eshop.Session
                .Query<KodProduktuEshop>().Where(x => 
                x.Produkt.BaziPouzitychObrazku.Any(y => y.Soubor.FileSize > 0) &&
                        (   produkty == null || !produkty.Any() || (produkty.Contains(x.Produkt.Oid))) &&
                        x.Eshop.Oid == eshop.Oid
                        );

            foreach(var i in produktySVazbou)
            {
                // Only codes whose type is listed in the e-shop's KodyProduktuSDostupnosti are
                // used. A product with none of them produces no element.
                var kodyProduktuProDostupnost = i.Produkt.KodyProduktu.Where(x => eshop.KodyProduktuSDostupnosti.Contains(x.Typ.Oid)).ToArray();
                if(kodyProduktuProDostupnost.Any())
                {
                    var p = new XElement("FCData", new XAttribute("iActive", "1"), new XAttribute("iAction", "edit"));
                    p.Add(new XElement("ID_internal", i.Produkt.Oid));
                    foreach(var j in kodyProduktuProDostupnost)
                    {
                        // Each matching code adds its own cEAN element, so a product with two such
                        // codes gets two.
                        p.Add(new XElement("cEAN", ZmenHodnotuParametru(j.Hodnota)));
                    }
                    

                    // The main image URL is taken from the first used image whose file label
                    // equals the main image's label.
                    p.Add(new XElement("image_upload", i.Produkt.BaziPouzitychObrazku.FirstOrDefault(x => x.Soubor.Etiketa == i.Produkt.HlavniObrazek?.Soubor.Etiketa).Soubor.Url));
                    var obrazky = i.Produkt.BaziPouzitychObrazku.ToArray();

                    // Only indexes 0 to 3 are emitted. For example, six images yield
                    // image_upload_0 through image_upload_3.
                    for (int ii = 0; ii < obrazky.Length; ii++)
                    {
                        if (ii < 4)
                        {
                            p.Add(new XElement("image_upload_" + ii, obrazky[ii].Soubor.Url));
                        }
                    }
                    root.Add(p);
                }



            }

            return root;
        }
        /// <summary>
        /// Downloads the file version and re-encodes it for the web. It returns null when decoding
        /// fails or any exception occurs, and the exception is logged as a warning together with
        /// the file URL.
        /// </summary>
        public static async Task<Stream> UpravFotkuProWebSkia(VerzeSouboru verze)
        {
            try
            {
                Stream stream = await verze.Stahnout();
                stream.Position = 0;
                string type = verze.Soubor.Pripona.ToLower();
                if (stream != null)
                {

                    // Only png and bmp keep their own format. Every other extension, including jpg
                    // and gif, is encoded as JPEG.
                    SKEncodedImageFormat format = SKEncodedImageFormat.Jpeg;
                    switch (type)
                    {
                        case "png":
                            { format = SKEncodedImageFormat.Png; break; }
                        case "bmp":
                            { format = SKEncodedImageFormat.Bmp; break; }
                    }
                    var bitmap = SKBitmap.Decode(stream);
                    if (bitmap != null)
                    {
                       return UpravFotkuProWeb(bitmap,format); 
                    }
                }

            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(
                    new Exception("chyba pri uprave obrazku soubor " + verze?.Url, ex),
                    LogSeverityEnum.Warning);
            }
            return null;
        }

        /// <summary>
        /// Shrinks the bitmap so its longer side is at most maxSize, keeping the aspect ratio. It
        /// then encodes the bitmap at quality 70 into a new MemoryStream.
        /// </summary>
        public static Stream UpravFotkuProWeb(SKBitmap bitmap, SKEncodedImageFormat imageFormat = SKEncodedImageFormat.Jpeg, int maxSize = 2016)
        {
            var max = Math.Max(bitmap.Width, bitmap.Height);
            if (max > maxSize)
            {

                // For example, 4032x3024 with maxSize 2016 gives max 4032 and ratio 0.5, so the
                // result is 2016x1512. Casting to int truncates fractional pixels.
                double ratio = maxSize / (double)max;

                bitmap = bitmap.Resize(new SKSizeI((int)(ratio * bitmap.Width), (int)(ratio * bitmap.Height)), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            }
            var resultStream = new MemoryStream();

            bitmap.Encode(resultStream, imageFormat, 70);
            // The position is rewound so the caller reads the encoded bytes from the start.
            resultStream.Position = 0;

            return resultStream;
        }
        /// <summary>
        /// Exportuje stav skladu do FC
        /// </summary>

        [Api]
        public static async Task ExportDostupnostiZboziDoFastcentrinku(int eshopOid)
        {
            using var s = SupervisorCore.GetSession();
            // Selects product links flagged NahratHodnotu for this e-shop whose product has at
            // least one code of type 6.
            var q = s.Query<KodProduktuEshop>().Where(x => x.NahratHodnotu
                                                           && x.Produkt.KodyProduktu.Any(x => x.Typ.Oid == 6) &&
                                                           x.Eshop.Oid == eshopOid);
            // The price falls back from the link's last net price to the product's default net
            // price. The quantity is the product's MnozstviSkladem.
            var data = await q.Select(x => new
            {
                ean = x.Produkt.KodyProduktu.FirstOrDefault(x => x.Typ.Oid == 6).Hodnota,
                nazev = x.Produkt.Nazev,
                dostupnost = x.Produkt.MnozstviSkladem,
                cena = x.PoslednaCena.CenaBezDph ?? x.Produkt.VychoziCena.CenaBezDph,
                fc = "AitenV10"
            }).ToListAsync();
            // Products of this e-shop that have no type-6 code contained in the already collected
            // values are added. Their Oid stands in for the ean, and fc marks them with a
            // different value.
            var q2 = s.Query<Produkt>().Where(x => x.KodyEshop.Any(x => x.Eshop.Oid == eshopOid));

            var idky = data.Select(x => x.ean).ToHashSet();
            var q3 = q2.Where(x => !x.KodyProduktu.Any(x => x.Typ.Oid == 6 && idky.Contains(x.Hodnota))
            );

            var produktyBezEanu = await q3.Select(x => new
            {
                ean = x.Oid.ToString(),
                nazev = x.Nazev,
                dostupnost = x.MnozstviSkladem,
                cena = x.PoslednaCena.CenaBezDph ?? x.VychoziCena.CenaBezDph,
                fc = "AitenV11"
            }).ToListAsync();
            data.AddRange(produktyBezEanu);
            // When both lists are empty, no request is sent and no export markers are updated.
            if (data.Any())
            {
                var klient = BLApiConnectorsCore.DejHttpKlienta("FC");
                var request = new HttpRequestMessage(HttpMethod.Post, "api/Uzivatele/UpravEany");

                request.Content = JsonContent.Create(data);
                var response = await klient.SendAsync(request);

                var qExport = s.Query<KodProduktuEshop>().Where(x => x.NahratHodnotu
                                                                     && x.Produkt.PoslednimExportovano != null && 
                                                                    (x.Produkt.PoslednimExportovano == null || x.Produkt.PoslednimExportovano != x.Produkt.ZadostOExport) &&
                                                                     x.Eshop.Oid == eshopOid);

                // The update runs in the database, setting PoslednimExportovano to ZadostOExport
                // for the products of the matched links.
                await qExport.Select(x => x.Produkt.PoslednimExportovano = x.Produkt.ZadostOExport).ExecUpdateAsync();
            }
        }
        /// <summary>
        /// Exportuje stav skladu do FC
        /// </summary>

        [Api]
        public static async Task ExportZustatkuSkladuDoFastcentrinkuAsync(int eshopOid)
        {
            using var s = SupervisorCore.GetSession();
            // Differs from the availability export in three ways. It requires a default stock
            // card, excludes products without a category or in category 94354, and reports
            // MnozstviKDispozici from that card.
            var q = s.Query<KodProduktuEshop>().Where(x => x.NahratHodnotu && x.Produkt.KodyProduktu.Any(x => x.Typ.Oid == 6) && x.Eshop.Oid == eshopOid && x.Produkt.VychoziSkladovaKarta != null);
            q = q.Where(x => x.Produkt.Kategorie != null && x.Produkt.Kategorie.Oid != 94354);

            var data = await q.Select(x => new
            {
                ean = x.Produkt.KodyProduktu.FirstOrDefault(x => x.Typ.Oid == 6).Hodnota,
                nazev = x.Produkt.Nazev,
                dostupnost = x.Produkt.VychoziSkladovaKarta.MnozstviKDispozici,
                cena = x.PoslednaCena.CenaBezDph ?? x.Produkt.VychoziCena.CenaBezDph,
                fc = "AitenV10"
            }).ToListAsync();
           
            var q2 = s.Query<Produkt>().Where(x => x.KodyEshop.Any(x => x.Eshop.Oid == eshopOid));

            // The set of collected code values drives the second query, so each product already
            // sent by code is not sent again under its Oid.
            var idky = data.Select(x => x.ean).ToHashSet();

            var q3 = q2.Where(x => !x.KodyProduktu.Any(x => x.Typ.Oid == 6 && idky.Contains(x.Hodnota))
            );
            var produktyBezEanu = await q3.Select(x => new
            {
                ean = x.Oid.ToString(),
                nazev = x.Nazev,
                dostupnost = x.VychoziSkladovaKarta.MnozstviKDispozici,
                cena = x.PoslednaCena.CenaBezDph ?? x.VychoziCena.CenaBezDph,
                fc = "AitenV11"
            }).ToListAsync();
            data.AddRange(produktyBezEanu);
            if(data.Any())
            {
                var klient = BLApiConnectorsCore.DejHttpKlienta("FC");
                var request = new HttpRequestMessage(HttpMethod.Post, "api/Uzivatele/UpravEany");

                request.Content = JsonContent.Create(data);
                var response = await klient.SendAsync(request);

                var qExport = s.Query<KodProduktuEshop>().Where(x => x.NahratHodnotu
                                                          && x.Produkt.PoslednimExportovano != null &&

                                                         (x.Produkt.PoslednimExportovano == null || x.Produkt.PoslednimExportovano != x.Produkt.ZadostOExport) &&
                                                          x.Eshop.Oid == eshopOid);

                await qExport.Select(x => x.Produkt.PoslednimExportovano = x.Produkt.ZadostOExport).ExecUpdateAsync();
            }



        }


        private static IQueryable<KodProduktuProSubjekt> dejKodyDodavateleyQuery(Session s, Eshop eshop)
        {
            // Returns supplier codes whose product has at least one link to this e-shop marked for
            // export.
            return s.Query<KodProduktuProSubjekt>().Where(x => x.Produkt.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid));
        }

        private static void UpravRoot(ref XElement root, bool complete)
        {
            // A complete feed is flagged with bCompleteXml. Otherwise the root carries both
            // bUpdate and bInsert.
            if (complete)
            {
                root.Add(new XAttribute("bCompleteXml", true));
            }
            else
            {
                root.Add(new XAttribute("bUpdate", true));
                root.Add(new XAttribute("bInsert", true));
            }
        }




    }
}
