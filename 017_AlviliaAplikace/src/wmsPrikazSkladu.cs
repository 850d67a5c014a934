/*
 * Defines a warehouse command that owns a collection of wmsPozadavekNaPohybProduktu rows and can
 * belong to one wmsVychystavaciVlna. Both links are XPO associations whose other ends are in those
 * classes, so the association names must match exactly. Besides two Doklad references, it records
 * a date, a processed flag, a purpose, a status, an order workflow mode, a follow-up command and
 * free-text fields.
 */
using Torravio;
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Vyhledání před pohybu produktu")]
    public class wmsPrikazSkladu : DatovyObjekt
    {

        public wmsPrikazSkladu(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get => GetMemberValue<Sklad>();
            set => SetMemberValue(value, nameof(Sklad));
        }

        /// <summary>
        /// GetCollection returns the requests whose Prikaz points here; adding a request to it sets
        /// that reference on the request.
        /// </summary>
        [PevnaVazba]
        [Association("Prikaz-Pozadavky")]
        public XPCollection<wmsPozadavekNaPohybProduktu> Pozadavky
        {
            get => GetCollection<wmsPozadavekNaPohybProduktu>(nameof(Pozadavky));
        }

        /// <summary>
        /// DokladPozadavek and DokladZpracovani are separate references and may point to different
        /// Doklad objects or be null.
        /// </summary>
        [AXBindable("DokladPozadavek")]
        public Doklad DokladPozadavek
        {
            get => GetMemberValue<Doklad>(nameof(DokladPozadavek));
            set => SetMemberValue(value, nameof(DokladPozadavek));
        }

        [AXBindable("DokladZpracovani")]
        public Doklad DokladZpracovani
        {
            get => GetMemberValue<Doklad>(nameof(DokladZpracovani));
            set => SetMemberValue(value, nameof(DokladZpracovani));
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }

        [AXBindable("Zpracovano")]
        [Nullable(false)]
        public bool Zpracovano
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Nullable, so a command with no completion operation keeps null here.
        /// </summary>
        public Guid? CompletionOperationId
        {
            get => GetMemberValue<Guid?>();
            set => SetMemberValue(value);
        }

        public WmsCommandPurpose Ucel
        {
            get => GetMemberValue<WmsCommandPurpose>();
            set => SetMemberValue(value);
        }

        public WmsCommandStatus Stav
        {
            get => GetMemberValue<WmsCommandStatus>();
            set => SetMemberValue(value);
        }

        public WmsOrderWorkflowMode RezimObjednavky
        {
            get => GetMemberValue<WmsOrderWorkflowMode>(); set => SetMemberValue(value);
        }
        public wmsPrikazSkladu NavazanyPrikaz
        {
            get => GetMemberValue<wmsPrikazSkladu>();
            set => SetMemberValue(value);
        }
        /// <summary>
        /// The Vlna reference and wmsVychystavaciVlna.Prikazy form one association, so a command
        /// belongs to at most one wmsVychystavaciVlna.
        /// </summary>
        [Association("VychystavaciVlna-Prikazy")]
        public wmsVychystavaciVlna Vlna
        {
            get => GetMemberValue<wmsVychystavaciVlna>(); set => SetMemberValue(value);
        }

        /// <summary>
        /// Size(200) limits this key to 200 characters, shorter than the 240 used on the request
        /// and wmsVychystavaciVlna classes.
        /// </summary>
        [Size(200)]
        public string GeneracniKlic
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(GeneracniKlic));
        }

        /// <summary>
        /// Protokol and Poznamka have no Size attribute, so XPO gives them its default string
        /// column length of 100.
        /// </summary>
        [AXBindable("Protokol")]
        public string Protokol
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(Protokol));
        }

        [AXBindable("Poznamka")]
        public string Poznamka
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(Poznamka));
        }
    }
}
