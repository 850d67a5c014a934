/*
 * One-off data repair routines, each marked [GodFunction], and each one opens its own XPO session
 * or DatovyProstor, queries entities, rewrites fields and saves. The methods share no state and
 * can run in any order. Some report by writing a text file to a fixed local path, one shows a
 * dialog, and the others log or print to the console. The phone number repair and the dictionary
 * import use Parallel.ForEach with a fresh DatovyProstor per item, so each row or line is loaded,
 * changed and saved as its own unit of work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

public partial class BLOpravyDat
{
    [GodFunction]
    public static void DoplnMnozstviSluzby()
    {
        using (var session = SupervisorCore.GetSession())
        {
           // The null checks on Produkt and MS keep the navigation to SystemovyDruhProduktu from
           // failing, so only loan rows for products of kind Služba are loaded.
           var data = session.Query<RadekZapujcky>().Where(x=>x.Produkt!=null && x.Produkt.MS!=null && x.Produkt.MS.SystemovyDruhProduktu== DruhProduktuEnum.Služba).ToList();
           foreach (var radek in data)
           {
               // The quantity is recalculated as lent minus returned, so Zapujceno 5 and Vraceno 2
               // give Mnozstvi 3.
               radek.Mnozstvi = radek.Zapujceno - radek.Vraceno;
               radek.Save();
               // A linked return protocol row is given the same quantity, so the loan row and its
               // return row stay equal.
               if (radek.RadekProtokoluVraceni!=null)
               {
                   radek.RadekProtokoluVraceni.Mnozstvi = radek.Mnozstvi;
                   radek.RadekProtokoluVraceni.Save();
               }
               
           }
        }
    }
    
    
    [GodFunction]
    public static void OpravaSpotrebniDane()
    {
        using (var session = SupervisorCore.GetSession())
        {
            string message = "";
            try
            {
                // Selects stock movements whose document is dated in 2023, whose warehouse is not
                // a tax warehouse, and whose excise amount is nonzero.
                var query = session.Query<PohybProduktu>().Where(x =>
                    x.Doklad.Datum.Year == 2023 &&
                    !x.Sklad.JeDanovySklad &&
                    x.SpotrebniDan != 0).ToList();
                
                var celkem = query.Count();
                var pocetZadny = 0;
                var jeden = 0;
                var vice = 0;
                string radky = "";
                foreach (var item in query)
                {
                    
                    // Matches issued invoice rows whose group source is this movement's document
                    // and whose product and excise amount equal the movement's.
                    var fakturyVystaveneSpravne = session.Query<RadekFakturyVystavene>().Where(x =>
                        x.Skupina.Podklad != null && x.Skupina.Podklad.Oid == item.Doklad.Oid &&
                        x.Produkt == item.Produkt && x.SpotrebniDan == item.SpotrebniDan).ToList();
                    
                    // With no match the movement is only listed. With exactly one match, that
                    // invoice row's excise is also zeroed. With several matches only the counter
                    // grows and no invoice row is changed. In every case the movement's own excise
                    // is zeroed below.
                    if (fakturyVystaveneSpravne.Count() == 0)
                    {
                        pocetZadny++;
                        radky += item.Doklad.ThisString + " sklad "+item.Sklad.Kod +" Dp "+ item.DP.Kod +" produkt "+ item.Produkt.ThisString + System.Environment.NewLine;
                    }
                    else if (fakturyVystaveneSpravne.Count()==1)
                    {
                        jeden++;
                        var radek = fakturyVystaveneSpravne.FirstOrDefault();
                        radky += radek.Faktura.ThisString + " - " + item.Doklad.ThisString + " sklad " + item.Sklad.Kod +
                                 " Dp " + item.DP.Kod + " produkt " + item.Produkt.ThisString + System.Environment.NewLine;

                        if (radek!=null)
                        {
                            radek.SpotrebniDan = 0;
                            radek.Save();
                        }
                    }
                    else
                    {
                        vice++;
                    }
                    
                    item.SpotrebniDan = 0;
                    item.Save();
                }
                // The counters always add up to celkem, because each movement falls into exactly
                // one branch.
                message = $"Celkem {celkem} zadny {pocetZadny} jeden {jeden} vice {vice}";

                // The report is written only if the loop finishes. On an exception the dialog
                // still appears, but it shows only the exception text, because message is still
                // empty until the summary line is built.
                System.IO.File.WriteAllText(@"c:\zrus\opravaSD2023.txt", radky);
            }
            catch (Exception ex)
            {
                message += ex.Message;
            }

            SupervisorCore.ShowDialogMessage(message, "", SupervisorCore.AXDialogButtons.OK);
        }
    }
    
    [GodFunction]
    public static void OpravKurzZaloh()
    {
        
        string message = "";
        using (var prostor = new DatovyProstor<PolozkaSaldokonta>())
        {
            int pocet = 0;
            int pocetOK = 0;
            // Takes entries of Druh 11 in EUR with a nonzero ZuctovanoDal that differs from
            // CastkaUhrazenoNarMena and whose Polozka starts with R21-, R22- or R23-. Requiring
            // Length > 4 keeps Substring(0,4) in range. The results are ordered by Polozka so the
            // report reads in item order.
            foreach (var item in prostor.Query<PolozkaSaldokonta>().Where(x=>(int)x.Druh == 11 && x.ZuctovanoDal!=0
                                         && x.Mena !=null && x.Mena.Kod=="EUR" && x.ZuctovanoDal != x.CastkaUhrazenoNarMena && x.Polozka.Length>4 && (x.Polozka.Substring(0,4)=="R21-"
                                         ||  x.Polozka.Substring(0,4)=="R22-" || x.Polozka.Substring(0,4)=="R23-")).OrderBy(x=>x.Polozka))
            {
                pocet++;
                // A zero paid amount would divide by zero, so such entries are only reported and
                // keep their rate.
                if (item.CastkaUhrazeno==0)
                {
                    message += $"{item.Polozka} aktualni {((double)item.KurzMeny).Round(3)} uhrazeno=0 {System.Environment.NewLine}";
                }
                else
                {
                    // The new rate is the credited amount divided by the paid amount, rounded to
                    // three places; for example, 2530 / 100 gives 25.3.
                    var novyKurz = ((double)(item.ZuctovanoDal / item.CastkaUhrazeno)).Round(3);
                    message += $"{item.Polozka} aktualni {((double)item.KurzMeny).Round(3)} nový {novyKurz}  MD {item.ZuctovanoMD} DAL {item.ZuctovanoDal}{System.Environment.NewLine}";
                    // The rate is stored as a float, so the three-place value may not be held
                    // exactly.
                    item.KurzMeny = (float)novyKurz;
                    pocetOK++;
                }
            }

            message += $"pocet {pocet}";

            // On failure the exception, if there is one, is logged and the validation errors are
            // added to the report. Prerusit is called after Save in both branches.
            if (!prostor.Save())
            {
                if (prostor.Exception!=null)
                {
                    SupervisorCore.LogException(prostor.Exception);
                }

                message += $"{System.Environment.NewLine}{System.Environment.NewLine}Chyba při uložení:{System.Environment.NewLine}" + prostor.GetValidationErrors();
                prostor.Prerusit();
            }
            else
            {
                message += $"{System.Environment.NewLine}{System.Environment.NewLine}OK. Opraveno:{pocetOK}{System.Environment.NewLine}" +
                           prostor.GetValidationErrors();
                prostor.Prerusit();
            }
            
            
        }
        // The report is written after the DatovyProstor is disposed, whether or not the save
        // succeeded.
        System.IO.File.WriteAllText(@"C:\zrus\BrirovanOpravaKursZaloh.txt", message);
       
    }
    
    [GodFunction]
    public static void VelrerelOpravaTelefonnichCisel()
    {
        try
        {
            // A missing environment variable throws InvalidOperationException, which the outer
            // catch prints to the console.
            var connectionStringVelrerel = Environment.GetEnvironmentVariable("TORRAVIO_VELREREL_CONNECTION_STRING") ?? throw new InvalidOperationException("TORRAVIO_VELREREL_CONNECTION_STRING neni nakonfigurovan.");
            // AutoCreateOption.None keeps XPO from creating or changing tables in the external
            // database.
            var connectionProviderVelrerel = new DevExpress.Xpo.DB.MSSqlConnectionProvider(new Microsoft.Data.SqlClient.SqlConnection(connectionStringVelrerel), DevExpress.Xpo.DB.AutoCreateOption.None);
            using (var dataLayerVelrerel = new DevExpress.Xpo.SimpleDataLayer(connectionProviderVelrerel))
            {
                // LockingOption.None turns off XPO's optimistic lock checking for this session.
                var sessionVelrerel = new Session(dataLayerVelrerel) { LockingOption = LockingOption.None };
                using (var Velrerel = sessionVelrerel)
                {
                    Velrerel.Connect();

                    int counter = 0;
                    // Returns the person Oid and the number of the first phone on that person's
                    // private contact link.
                    var results = Velrerel.ExecuteQuery(@"
  SELECT osoba.Oid,telefon.Cislo 
  FROM telefon
  JOIN VazbaOsoby ON VazbaOsoby.Telefon1 = telefon.Oid
  JOIN Osoba ON osoba.SoukromaVazba = VazbaOsoby.Oid
");

var cacheOsob = new Dictionary<int, string>();

ParallelOptions parallelOptions = new ParallelOptions
{
    MaxDegreeOfParallelism = 20 // Set this to your preferred level of parallelism
};

// Rows of the first result set run concurrently, at most 20 at a time, and each row uses its own
// DatovyProstor so its save is independent.
Parallel.ForEach(results.ResultSet.FirstOrDefault().Rows, parallelOptions, row =>
{
    try
    {
        using (var prostor = new DatovyProstor())
        {
            //pokud je telefon zamestnance prazdny, udelame update
            int oidOsoby = Convert.ToInt32(row.Values[0]);
            var zamestnanec = prostor.Query<Zamestnanec>()
                .FirstOrDefault(x => x.Osoba.Oid == oidOsoby);
            
            if (zamestnanec!=null)
            {
                // Only an empty number is filled in, so an existing employee phone number is never
                // overwritten.
                if (string.IsNullOrEmpty(zamestnanec.Osoba.SoukromaVazba.Telefon1.Cislo))
                {
                    zamestnanec.Osoba.SoukromaVazba.Telefon1.Cislo = Convert.ToString(row.Values[1]);
                }
            }

            if (!prostor.Save())
            {
                var msg = prostor.Exception;
            }
            
            

            if (counter % 1000 == 0)
            {
                Console.WriteLine($"Pohyby: {counter}");
            }
        }
    }
    catch (Exception ex)
    {
       // An exception in one row is logged and does not stop the other rows.
       SupervisorCore.LogException(ex);
    }
});



                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    
    [GodFunction]
    public static void PresunNastaveniEANprefixDelka()
    {
        using (var prostor = new DatovyProstor<PosledniEAN>())
        {
            // Settings are stored serialized as XML in a Serializace record keyed by the class
            // name. Load turns that XML into nastaveni.Data, so XMLSerialization has to be
            // assigned before Load is called.
            var vComdataSerializace = prostor.Query<Serializace>().FirstOrDefault(x => x.Trida == nameof(NastaveniProgramu));
                
            var nastaveni = new NastaveniProgramu()
            {
                XMLSerialization = vComdataSerializace.XmlSerialization
            };
                
            nastaveni.Load();

            string prefix = nastaveni.Data.InterniEANPrefixSerie;
            int delka = nastaveni.Data.InterniEANSerieDelka;

            // With an empty prefix nothing is changed and nothing is saved.
            if (!string.IsNullOrEmpty(prefix))
            {
                // The PosledniEAN series with the same prefix gets the configured length and
                // becomes the current series. If no series matches, Save still runs with no
                // changes.
                var posledni = prostor.Query<PosledniEAN>().FirstOrDefault(x => x.Prefix == prefix);

                if (posledni !=null)
                {
                    posledni.DelkaInternalEAN = delka;
                    posledni.Aktualni = true;
                }

                // A failed save is logged and then rethrown to the caller.
                if (!prostor.Save())
                {
                    SupervisorCore.LogException(prostor.Exception);
                    throw prostor.Exception;
                }           
                
            }
            
            
        }
    }

    [GodFunction]
    public static void ImportSlovniku()
    {
        

        try
        {
            // Each line is split on semicolons, and indices 0 to 27 are read, so a line with fewer
            // than 28 fields throws.
            var lines = File.ReadAllLines(@"c:\torravio\Slovník TORRAVIO PL.csv");
            
            ParallelOptions parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = 200 // Set this to your preferred level of parallelism
            };

            // Up to 200 lines are processed at once. An exception in any line makes
            // Parallel.ForEach stop starting new lines and throw an AggregateException, which the
            // catch below prints.
            Parallel.ForEach(lines, parallelOptions, line =>
            {
                using (var prostor = new DatovyProstor())
                {
                    string[] fields = line.Split(';');


                    var oid = fields[0];
                    var ExtOID = fields[1];
                    var Druh = fields[2];
                    var Zkratka = fields[3];
                    var Cislo = fields[4];
                    var OblastCislo = fields[5];
                    var Soubor = fields[6];
                    var PodcastText = fields[7];
                    var DruhTextu = fields[8];
                    var Nazev62 = fields[9];
                    var PodcastPole = fields[10];
                    var Nazev68 = fields[11];
                    var VelikostPisma = fields[12];
                    var BarvaPisma = fields[13];
                    var Styl = fields[14];
                    var Cislo1 = fields[15];
                    var Cislo2 = fields[16];
                    var Cislo3 = fields[17];
                    var BarvaFonu = fields[18];
                    var Zarovnani1 = fields[19];
                    var Zarovnani2 = fields[20];
                    var SikmyText = fields[21];
                    var TucnePismo = fields[22];
                    var SesikmePismo = fields[23];
                    var PodtrzenyText = fields[24];
                    var PredchazejiciText = fields[25];
                    var Ramecek = fields[26];
                    var Uzivatel = fields[27];




                    // Podcast is found by its text, the text area by both the podcast text and
                    // DruhTextu, and the cursor style by Nazev68. If any of them is missing, the
                    // line is aborted.
                    var podcast =prostor.Query<Podcast>().FirstOrDefault(x => x.Text == PodcastText);
                    if (podcast == null)
                    {
                        throw new NullReferenceException("Chyba podcast");
                    }
                    
                    var oblast = prostor.Query<OblastTextu>().FirstOrDefault(x =>
                        x.Podcast.Text == PodcastText && x.Nazev == DruhTextu);
                    if (oblast == null)
                    {
                        throw new NullReferenceException("Chyba oblasttextu");
                    }
                    
                    var styl =prostor.Query<StylKurzoru>().FirstOrDefault(x => x.Nazev == Nazev68);
                    if (styl ==null)
                    {
                        throw new NullReferenceException("Chyba stylkurzoru");
                    }
                    
                    // Cislo is the key. An existing dictionary entry is updated in place;
                    // otherwise a new one is created.
                    var prvek = prostor.Query<Slovnik>().FirstOrDefault(x=>x.Cislo==Cislo);
                    if (prvek==null)
                    { 
                        prvek = prostor.VytvoritPrvek<Slovnik>();
                    }
                    

                    prvek.DefaultLangText = true;
                    prvek.OblastupozorneniSimulator = false;
                    prvek.DatoveMaterialy = false;
                    prvek.MariboZahlavi = false;

                    prvek.Podcast = podcast;
                    prvek.OblastTextuPodcastu = oblast;

                    prvek.Cislo = Cislo;
                    prvek.Nazev = Nazev68;
                    prvek.Zkratka = Zkratka;
                    // A font size that is not an integer throws FormatException and aborts the
                    // import.
                    prvek.VelikostPisma = int.Parse(VelikostPisma);
                    prvek.BarvaPisma = BarvaPisma;
                    prvek.StylKurzoru = styl;
                    // Each flag is true only for an exact "Y", so "y", "N" or an empty field all
                    // give false.
                    prvek.Sikme = SikmyText == "Y" ? true : false;
                    prvek.Tucne = TucnePismo == "Y" ? true : false;
                    prvek.PodtrzeneS = PodtrzenyText == "Y" ? true : false;
                    prvek.Presunuti = PredchazejiciText == "Y" ? true : false;
                    prvek.Ramecek = Ramecek == "Y" ? true : false;

                    prostor.Save();

                }

            });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
