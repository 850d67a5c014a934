/*
 * Records how one rental line is billed: the rental line and the product movement it belongs to,
 * the document kind, and the date range it covers. Both references carry association names that
 * pair them with the other side.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vyúčtování řádku zápůjčky
    /// </summary>
    [DataInfo("Vyúčtování řádku zápůjčky")]
    public class VyuctovaniRadkuZapujcky : DatovyObjekt
    {
        /// <summary>
        /// The attribute sits on the _RadekZapujcky field alone, not on the fields below it.
        /// </summary>
        [NegenerujGUID]
        RadekZapujcky _RadekZapujcky;
        PohybProduktu _RadekDL;
        DruhDokladuZapujckyEnum _DruhDokladu;
        /// <summary>
        /// Both dates are nullable and nothing here orders them, so DoData may come before OdData.
        /// </summary>
        DateTime? _OdData;
        DateTime? _DoData;

        public VyuctovaniRadkuZapujcky(Session session) : base(session)
        {

        }

        /// <summary>
        /// Řádek zápůjčky
        /// </summary>
        [AXBindable("Řádek zápůjčky")]
        [Association("RadekZapujcky-RadekVyuctovani")]
        public RadekZapujcky RadekZapujcky
        {
            get => GetMemberValue(ref _RadekZapujcky);
            set => SetMemberValue(value, ref _RadekZapujcky);
        }

        /// <summary>
        /// Řádek DL
        /// </summary>
        [AXBindable("Řádek DL")]
        [Association("PohybProduktu-RadekVyuctovani")]
        public PohybProduktu RadekDL
        {
            get => GetMemberValue(ref _RadekDL);
            set => SetMemberValue(value, ref _RadekDL);
        }

        /// <summary>
        /// Druh dokladu
        /// </summary>
        [AXBindable("Druh dokladu")]
        public DruhDokladuZapujckyEnum DruhDokladu
        {
            get => GetMemberValue(ref _DruhDokladu);
            set => SetMemberValue(value, ref _DruhDokladu);
        }

        /// <summary>
        /// Od data
        /// </summary>
        [AXBindable("Od data", Mask = "dd.MM.yyyy")]
        public DateTime? OdData
        {
            // The mask covers day, month and year only.
            get => GetMemberValue(ref _OdData);
            set => SetMemberValue(value, ref _OdData);
        }

        /// <summary>
        /// Do data
        /// </summary>
        [AXBindable("Do data", Mask = "dd.MM.yyyy")]
        public DateTime? DoData
        {
            get => GetMemberValue(ref _DoData);
            set => SetMemberValue(value, ref _DoData);
        }
    }
}
