/*
 * Adds custom swipe actions to document lists. The receipt list gets a label-printing action that
 * downloads a PDF report for the swiped record and sends it to the platform print service. A
 * generic list for any Doklad type inserts a packing action that opens the item's editor in
 * packing mode, and orders, issue notes and delivery notes reuse it unchanged. The Id added in
 * GetSwipeActions must match the string that CustomSwipeTap compares.
 */
using Alvilia.Aplikace;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using Alvilia.Komunikace;
using DevExpress.Xpo;

namespace Torravio.Mobile.ViewModels
{
    public class PrijemkyViewModel : ItemsViewModel<Prijemka>
    {
        /// <summary>
        /// Implementace vlastniho swipetapp = vlastni akce v item
        /// </summary>
        /// <param name="id"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override async Task<bool> CustomSwipeTap(string id, object item)
        {
            if (id == "stitky")
            {
                var key = Items.GetKey(item);

                // Only integer keys are handled; any other key skips printing and falls through to
                // the base handler.
                if (key is int i)
                {
                    try
                    {
                        SupervisorMobile.ShowLoading("stahuji sestavu pdf ...");

                        // zavola na serveru sestavu, spocte a vrati stream...
                        var stream = await HTTP.GetAsync(API.APIUrl + $"/api/tiskStitku/{DataType.Name.ToLower()}?oid={i}");

                        // The indicator is hidden as soon as the download returns. The catch hides
                        // it again, which covers a failure during either the download or the
                        // printing.
                        SupervisorMobile.HideLoading();

                        var p = DependencyService.Get<IPrintService>();

                        // When no IPrintService is registered on the platform, the document is
                        // silently not printed.
                        if (p != null)
                        {
                            // The job name includes the key, e.g. oid 42 gives tiskstitku42.
                            p.PrintPdfFile(stream, "tiskstitku"+i.ToString(), false);
                        }
                    }
                    catch (Exception)
                    {
                        SupervisorMobile.HideLoading();

                        await SupervisorMobile.AlertAsync("Něco se pokazilo ...");
                    }
                }
            }

            // Even after handling stitky, the base handler still runs and its result is returned.
            return await base.CustomSwipeTap(id, item);
        }

        /// <summary>        
        /// vlastni akce ve swipe: SwipeActionDescription => viz metoda CustomSwipeTap
        /// </summary>        
        /// <returns></returns>
        protected override List<SwipeActionDescription> GetSwipeActions()
        {
            var rt = base.GetSwipeActions();            

            rt.Add(new SwipeActionDescription() { Caption = "Tisk štíktu", Id = "stitky", Image = "label16.png" });

            return rt;
        }
    }
    
    public class NabalitViewModel<T> : ItemsViewModel<T> where T : Doklad
    {
        /// <summary>
        /// Implementace vlastniho swipetapp = vlastni akce v item
        /// </summary>
        /// <param name="id"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override async Task<bool> CustomSwipeTap(string id, object item)
        {
            if (id == "nabalit")
            {
                await Edit(item, "nabalit");

                // Returns true without calling the base handler, unlike the label action in the
                // receipt list.
                return true;
            }

            return await base.CustomSwipeTap(id, item);
        }

        /// <summary>        
        /// vlastni akce ve swipe: SwipeActionDescription => viz metoda CustomSwipeTap
        /// </summary>        
        /// <returns></returns>
        protected override List<SwipeActionDescription> GetSwipeActions()
        {
            var rt = base.GetSwipeActions();

            // Inserted at index 1, right after the first base action. The base list must therefore
            // hold at least one entry, or Insert throws.
            rt.Insert(1, new SwipeActionDescription() { Caption = "Nabalit", Id = "nabalit", Image = "package16.png", BackgroundColor = AppShell.RedColor });

            return rt;
        }
    }

    public class ObjednavkyViewModel : NabalitViewModel<ObjednavkaDosla>
    {
    }

    public class VydejkyViewModel : NabalitViewModel<Vydejka>
    {
    }

    public class DodaciListyViewModel : NabalitViewModel<DodaciList>
    {
    }
}
