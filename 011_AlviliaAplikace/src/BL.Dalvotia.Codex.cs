/*
 * Imports a Dalvotia e-shop export from XML files in one folder into products, categories,
 * variants and parameters, all in one data space. ImportKategoriiFCxx runs five passes in order:
 * parameters, products, product categories, variant parents and parameter values. Later passes
 * find rows through lookups that earlier passes filled: parameters through a dictionary keyed by
 * external record id, and products through an index keyed by e-shop item id. Each pass ends with a
 * save that throws the data space's exception if it fails, so a failed pass stops all later
 * passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using MimeKit;
using System.Xml.Linq;
using Octokit;
using System.IO.Compression;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace;

public static class BLDalvotia
{
    /// <summary>
    /// Base folder for every export file the import reads; each pass joins it with its own file
    /// name.
    /// </summary>
    static string importdirectory = @"D:\Dalvotia";
    static Dictionary<string,Soubor> files = new Dictionary<string, Soubor>();

    

    [GodFunction]
    public static void ImportParametruFC()
    {
        using DatovyProstor d = new DatovyProstor();
    }
    
    
    
    [GodFunction]
    public static void ImportKategoriiFCxx()
    {
        using AXSpace d = new DatovyProstor();
        
        // The first e-shop of the Dalvotia type; each product's e-shop code record is created for
        // this e-shop.
        Eshop eshop = d.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dalvotia);


        // Existing parameters are looked up by code, so running the import again updates them
        // rather than adding new ones.
        UniqueIndex<string, ParametrProduktu> parametryProduktu =
            new UniqueIndex<string, ParametrProduktu>(d, x => x.Kod);

        // Maps each parameter's external record id from the file to its object; the parameter
        // value pass finds parameters only through this map, so it holds only parameters read in
        // this run.
        Dictionary<string, ParametrProduktu> parametryDat = new Dictionary<string, ParametrProduktu>();
        UniqueIndex<string, PripustnaHodnotaParametruProduktu> hodnotyparametru =
            new UniqueIndex<string, PripustnaHodnotaParametruProduktu>(d, x => x.Hodnota);
        Dictionary<string, string> hodnotyparametrukategoiri = new Dictionary<string, string>();

        XElement parametryXml = XElement.Load(Path.Combine(importdirectory, "Export_Parameter.xml"));
        foreach (var parametrXml in parametryXml.Elements())
        {
            string parametrExternalRecordId =
                parametrXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;
            string parameterKod = parametrXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "sCode")?.Value;
            // The parameter name is read from the first child of the Bodies element.
            XElement body = parametrXml.Elements().FirstOrDefault(x => x.Name.LocalName == "Bodies")?.Elements().First();
            string parametrNazev =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sName")?.Value;
            ParametrProduktu p = parametryProduktu.Find(parameterKod);
            if (p is null)
            {
                p = new ParametrProduktu(d) { Kod = parameterKod };
                parametryProduktu.Add(parameterKod, p);
                
            }

            if (p is not null)
            {
                p.PouzePripustneHodnoty = true;
                p.Nazev = parametrNazev;
                // Dictionary.Add throws if two parameters in the file share an external record id
                // or if the id is missing.
                parametryDat.Add(parametrExternalRecordId, p);
            }

        }

        // Stores the parameters before products are read; if the save fails, the error is logged
        // and rethrown.
        if (d.Save(true) == false)
        {
            SupervisorCore.LogException(d.Exception, LogSeverityEnum.Error);
            throw d.Exception;
        }

        
        // Products indexed by supplier code; the second argument is a predicate that is true only
        // for products with a non-empty code.
        UniqueIndex<string, Produkt> produkty = new UniqueIndex<string,Produkt>(d,x => x.KodDodavatele, x => x.KodDodavatele != null && x.KodDodavatele != "");
        // Products indexed by e-shop item id, which is the commodity's external record id; the
        // category, variant and parameter value passes find products only through this index.
        UniqueIndex<string,Produkt> idPolozekEshop = new UniqueIndex<string,Produkt>(d,x => x.IDpolozkyEshop,x => x.IDpolozkyEshop != null && x.IDpolozkyEshop != "");
        // Categories are keyed by their Kod, so a category is matched only if its Kod equals the
        // external record id used in the category file.
        UniqueIndex<string,KategorieProduktu> kategorieprodukru = new UniqueIndex<string, KategorieProduktu>(d,x => x.Kod);
        
        
        string path = Path.Combine(importdirectory, "Export_Commodity.xml");
        // Every new product gets the first material group found.
        MaterialovaSkupina ms = d.Query<MaterialovaSkupina>().FirstOrDefault();
        XElement produktyxml = XElement.Load(path);
        // Decides whether descriptive fields are overwritten: while it is true, the name,
        // annotation and keywords from the file are not written to new or existing products.
        bool isUpdate = true;
        foreach (var produktXml in produktyxml.Elements())
        {
            
            string exteralcodex = produktXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;
            XElement body = produktXml.Elements().FirstOrDefault(x => x.Name.LocalName == "Bodies")?.Elements().First();
            string sMetaKeyWords =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sMetaKeyWords")?.Value;
            string sMetaDescription =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sMetaDescription")?.Value;
            string sAnnotation =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sAnnotation")?.Value;
            string sMetaTitle =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sMetaTitle")?.Value;
            string sDescription =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sDescription")?.Value;
            string sName =
                body.Attributes().FirstOrDefault(x => x.Name.LocalName == "sName")?.Value;

            
            XElement barvaXml = produktXml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Code" && x.Attributes().Any(y => y.Name.LocalName == "sEan"));
            string barva = barvaXml?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sValue")?.Value;


            // The product code is the sValue of the first Code element that has an sCode
            // attribute; it is the key for the supplier-code lookup.
            XElement kodXml = produktXml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Code" && x.Attributes().Any(y => y.Name.LocalName == "sCode"));
            string? kod = kodXml?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sValue")?.Value;
            
            XElement mnoroebalaneXml = produktXml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Unit");
            string mnoseni = mnoroebalaneXml?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sCode")?.Value;

            XElement zarukyXml = produktXml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Warranty");
            string? zaruky = zarukyXml?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sCode")?.Value;
            
            Produkt pr = produkty.Find(kod);
            if (pr is null)
            {
                pr = new Produkt(d.Session);
                // A code that contains an underscore is kept as it is, and any other code gets a
                // prefix: supplier code 12345 becomes ax_12345, while AB_7 stays AB_7.
                pr.Kod = kod.Contains("_") ? kod : $"ax_{kod}";
                pr.KodDodavatele = kod;
                pr.MS = ms;
                pr.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                produkty.Add(kod,pr);
            }

            if (pr is not null)
            {
                // Keeps the first product registered for an external id; a later product with the
                // same id is not added to the index.
                if(idPolozekEshop.ContainsKey(exteralcodex) == false)
                    idPolozekEshop.Add(exteralcodex,pr);
                // Reuses the product's code record for this e-shop or creates a new one, then
                // marks it for export.
                KodProduktuEshop eshopkuproduktu =
                    pr.KodyEshop.FirstOrDefault(x => x.Eshop?.Oid == eshop.Oid);
                if (eshopkuproduktu is null)
                {
                    eshopkuproduktu = new KodProduktuEshop(d.Session)
                    {
                        Produkt = pr,
                        Eshop = eshop
                    };
                }

                eshopkuproduktu.Exportovat = true;    
                pr.IDpolozkyEshop = exteralcodex;
                
                if (isUpdate == false)
                {
                    pr.Nazev = sName;
                    pr.Anotace = sAnnotation;
                    pr.KlicoveSlovaEx = sMetaKeyWords;
                    if (idPolozekEshop.ContainsKey(exteralcodex) == false)
                        idPolozekEshop.Add(exteralcodex, pr);
                }
            }
            // Saves in batches once more than 1000 objects are pending, so the final save does not
            // hold the whole file; a failed batch save throws without logging.
            if (d.NumberOfObjectsToCommit > 1000)
            {
                if(d.Save(true) == false)
                    throw d.Exception;
            }
        }

        if (d.Save(true) == false)
        {
            throw d.Exception;
        }
        
        XElement kategorieXml = XElement.Load(Path.Combine(importdirectory,"Export_Commodity_Category.xml"));
        foreach (var kategorieP in kategorieXml.Elements())
        {
            // Each row links one commodity to one category through their external record ids.
            string externalRecordIdProdD = kategorieP.Descendants()
                .FirstOrDefault(x => x.Name.LocalName == "Commodity")
                ?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;

            string externalRecordIdKateg = kategorieP.Descendants()
                .FirstOrDefault(x => x.Name.LocalName == "Category")
                ?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;
            
            Produkt p = idPolozekEshop.Find(externalRecordIdProdD);
            KategorieProduktu kat  = kategorieprodukru.Find(externalRecordIdKateg);
            if (p is not null && kat is not null)
            {
                // Skips adding when the product already has this category or a subcategory of it.
                // Rows whose category is unknown are ignored.
                if (p.Kategorie.Any(x =>
                        x.Kategorie?.Oid  == kat.Oid || (x.Kategorie?.MaNadkategorii(kat) == true)) == false)
                {
                    p.Kategorie.Add(new VazbaProduktKategorie(p.Session) { Kategorie = kat });
                }
            }
        }
        if (d.Save(true) == false)
        {
            throw d.Exception;
        }
        
        
        /// rodičovské varianty
        XElement variantyXml = XElement.Load(Path.Combine(importdirectory,"Export_CommodityVariant.xml"));
        // Each variant row gives its own external id and its master's; the variant product gets
        // the master as its parent, and rows with an unknown product on either side are skipped.
        foreach (var variantaXml in variantyXml.Elements())
        {
            string mastercodeExternalRecordProdD = variantaXml.Attributes()
                .FirstOrDefault(x => x.Name.LocalName == "sExternalCommodityMasterId")?.Value;

            string codeExternalRecordProd = variantaXml.Attributes()
                .FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;
            
            Produkt masterP = idPolozekEshop.Find(mastercodeExternalRecordProdD);
            Produkt codeP  = idPolozekEshop.Find(codeExternalRecordProd);
            if (masterP is not null && codeP is not null)
            {
                codeP.RodicVarianty = masterP;
            }
        }
        if (d.Save(true) == false)
        {
            throw d.Exception;
        }
        
        
        // parametry
        XElement parametryXmlh = XElement.Load(Path.Combine(importdirectory,"Export_ParameterCommodityValue.xml"));
        foreach (var p in parametryXmlh.Elements())
        {
            string sExternalRecordId = p.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId")?.Value;
            string productExternalrecordId = p.Elements().FirstOrDefault(x => x.Name.LocalName == "Commodity")
                ?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId").Value;
            string parametrExternalRecordId = p.Elements().FirstOrDefault(x => x.Name.LocalName == "Parameter")
                ?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sExternalRecordId").Value;
            string parvalue = p.Elements().FirstOrDefault(x => x.Name.LocalName == "ParameterValue")
                ?.Attributes().FirstOrDefault(x => x.Name.LocalName == "sValue").Value;
            
            // The indexer throws KeyNotFoundException if the parameter id was not in the parameter
            // file read above.
            ParametrProduktu parametr = parametryDat[parametrExternalRecordId];
            // Allowed values are matched by exact string; a value with no match becomes a new
            // allowed value of the parameter, even if the product row is skipped below.
            PripustnaHodnotaParametruProduktu hodnotaparametru = parametr.PripustneHodnoty.FirstOrDefault(x => x.Hodnota == parvalue);
            if (hodnotaparametru is null)
            {
                hodnotaparametru = new PripustnaHodnotaParametruProduktu(d.Session)
                {
                    Parametr = parametr,
                    Hodnota =  parvalue
                };
            }

            Produkt pr = idPolozekEshop.Find(productExternalrecordId);
            if (pr is not null)
            {
                // A product holds one value per parameter, so rows for the same product and
                // parameter with values red then blue leave blue selected.
                HodnotaParametruProduktu hp =
                    pr.HodnotyParametru.FirstOrDefault(x => x.Parametr.Oid == parametr.Oid);
                if (hp is null)
                {
                    hp = new HodnotaParametruProduktu(d.Session)
                    {
                        Parametr = parametr,
                        Produkt = pr
                    };
                }

                hp.HodnotaVybrana = hodnotaparametru;
            }
        }

        // Final save of the parameter values; if it fails, the error is logged and rethrown.
        if (d.Save(true) == false)
        {
            SupervisorCore.LogException(d.Exception, LogSeverityEnum.Error);
            throw d.Exception;
        }
        
    }
}
