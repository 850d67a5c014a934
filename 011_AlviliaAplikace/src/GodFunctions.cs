using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Service functions run over the whole database.
    /// </summary>
    public static class GodFunctions
    {
        /// <summary>
        /// Refreshes the CreditCheck rating of every company that has an ID number and saves them together.
        /// </summary>
        [GodFunction]
        public static async Task NactiStavyCreditCheck()
        {
            using var prostor = new DatovyProstor();
            foreach (var firma in prostor.Query<Firma>().Where(x => x.Ico != null && x.Ico != "").ToList())
            {
                await firma.AktualizujCreditCheckAsync();
            }
            if (!prostor.Save(true))
                throw prostor.Exception;
        }
    }
}
