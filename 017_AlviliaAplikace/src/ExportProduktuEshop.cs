/*
 * Stores one send time per product for the eshop export. Each property goes through GetMemberValue
 * and SetMemberValue with its backing field, so the XPO session sees every change and can persist
 * it.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Kdy byl produkt naposled odeslán na eshop; záznam bez produktu drží čas posledního odeslání celého katalogu.
    /// </summary>
    [DataInfo("Export produktu na eshop")]
    public class ExportProduktuEshop : DatovyObjekt
    {
        public ExportProduktuEshop(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        /// <summary>
        /// The field is a plain DateTime rather than DateTime?, so a record whose time was never
        /// set holds DateTime.MinValue instead of null.
        /// </summary>
        private DateTime _Odeslano;
        [AXBindable("Odesláno")]
        public DateTime Odeslano
        {
            get => GetMemberValue(nameof(Odeslano), ref _Odeslano);
            set => SetMemberValue(nameof(Odeslano), value, ref _Odeslano);
        }
    }
}
