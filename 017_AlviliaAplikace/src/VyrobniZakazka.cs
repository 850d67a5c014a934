/*
 * Gives an order a production state that is not stored on its own but is read from and written to
 * the order's Stav.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;
using static Alvilia.Aplikace.StavZakazky;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Výrobní zakázka
    /// </summary>
    [DataInfo("Výrobní zakázka")]
    public class VyrobniZakazka : Zakazka
    {
        public VyrobniZakazka(Session session) : base(session)
        {

        }

        /// <summary>
        /// Stav výrobní zakázky
        /// </summary>
        [AXBindable("Stav výrobní zakázky", ShortDisplayName = "Stav")]
        public SystemovyStavVyrobniZakazkyEnum? SystemovyStavVZ
        {
            get => Stav?.SystemovyStavVyroby;
            // A null value clears Stav. While the session is loading objects the lookup is
            // skipped, so the loaded Stav stays. Otherwise the first StavZakazky with this
            // production value is picked, and if none matches, Stav becomes null.
            set
            {
                if (!value.HasValue)
                {
                    Stav = null;
                    return;
                }

                if (!Session.IsObjectsLoading)
                {
                    Stav = Session.Query<StavZakazky>().FirstOrDefault(x => x.SystemovyStavVyroby == value);
                }
            }
        }
    }
}
