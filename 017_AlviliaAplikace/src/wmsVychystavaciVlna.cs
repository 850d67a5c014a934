/*
 * Defines a persisted group of wmsPrikazSkladu commands for one Sklad, with a date, a status, a
 * short code and a generation key.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Newtonsoft.Json;
using Torravio.Model;
using Torravio;
using Torravio.WMS;

namespace Alvilia.Aplikace
{
    [DataInfo("Vychystávací vlna")]
    public class wmsVychystavaciVlna : DatovyObjekt
    {
        public wmsVychystavaciVlna(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// The other end of the VychystavaciVlna-Prikazy association; setting a command's Vlna puts
        /// that command in this collection.
        /// </summary>
        [Association("VychystavaciVlna-Prikazy")]
        public XPCollection<wmsPrikazSkladu> Prikazy
        {
            get => GetCollection<wmsPrikazSkladu>(nameof(Prikazy));
        }

        public Sklad Sklad
        {
            get => GetMemberValue<Sklad>();
            set => SetMemberValue(value, nameof(Sklad));
        }

        public DateTime Datum
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Stav uses the same WmsCommandStatus enum as the commands it groups, but nothing here
        /// derives it from them.
        /// </summary>
        public WmsCommandStatus Stav
        {
            get => GetMemberValue<WmsCommandStatus>();
            set => SetMemberValue(value, nameof(Stav));
        }

        /// <summary>
        /// Kod is capped at 80 characters, and GeneracniKlic at 240, the same limit as on
        /// wmsPozadavekNaPohybProduktu.
        /// </summary>
        [Size(80)]
        public string Kod
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(Kod));
        }

        [Size(240)]
        public string GeneracniKlic
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(GeneracniKlic));
        }

    }
}
