/*
 * Imports orders for one Nextis e-shop: finds the shop by its code, downloads every file from its
 * FTP folder, converts each file's CSV content into unified orders, imports them, then moves that
 * file to the "archiv" folder. Any exception, including an unknown shop code, is only logged, so
 * the caller never sees a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace;

public static class ImportyEshopu
{
    public static async Task ImportNextis(String eshopKod)
    {
        try
        {
            using Session session = SupervisorCore.GetSession();

            Eshop? eshop = session.Query<Eshop>()
                .Where(x => x.Typ == EshopyEnum.Nextis && x.Importovat && x.Kod == eshopKod)
                .FirstOrDefault();

            // The shop must be of Nextis type, marked for import and match the code; otherwise
            // this throw goes straight to the catch below.
            if (eshop == null)
            {
                throw new KeyNotFoundException($"Nenalezen eshop Nextis s kódem '{eshopKod}'");
            }
            
            string path = eshop.FTPServer;
            string folder = eshop.FTPFolder;
            string login = eshop.FTPServerUserName;
            string pass = eshop.FTPServerPassword;
            
            
            // Item1 serves as the file name for the later move, Item2 as the content read as
            // UTF-8.
            Tuple<string, string>[] soubory = FTP.StahniVseZFTP(path, folder, login, pass, null, Encoding.UTF8, null);

            foreach (var soubor in soubory)
            {
                List<UnifiedOrderModel> objednavky =
                    NextisOrderConverter.ConvertFromCsvContent(soubor.Item2, true);
                
                ObjednavkaImporter.ImportOptions options = new ObjednavkaImporter.ImportOptions()
                {
                    CreateProducts = true,
                    ProductPairing = ProductPairing.ManufacturerCode
                };
                
                await ObjednavkaImporter.ImportOrdersAsync(objednavky,eshop,options);
                
                // A file is archived only after its import returns without throwing, so a failing
                // file stays in place while earlier files are already moved.
                FTP.PresunSouboryNaFTP(eshop.FTPServer,eshop.FTPFolder,eshop.FTPServerUserName,eshop.FTPServerPassword,[soubor.Item1], null, "archiv");
            }
            

            
        }
        catch (Exception e)
        {
            SupervisorCore.LogException(e);
        }

    }

    
}
