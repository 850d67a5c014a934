/*
 * Holds two codebook types used by the Intrastat rows. KombinovanaNomenklatura has a code, a
 * description, a validity range and a unit code. TransakceIntrastat has a code, a name and a
 * validity range. Both give display texts and the values that DejObjektyKlicovychSlov hands on for
 * keyword search.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Kombinovaná nomenklatura")]
    public class KombinovanaNomenklatura : DatovyObjekt
    {

        public KombinovanaNomenklatura(Session session) : base(session) { }

        /// <summary>
        /// Size allows up to 4000 characters for the keyword text.
        /// </summary>
        [AXBindable("Klíčová slova")]
        [Size(4000)]
        [NeKopirovat]
        [Keywords]
        [Nelogovat]
        public string KlicovaSlova { get => GetMemberValue(() => KlicovaSlova); set => SetMemberValue(value); }

        /// <summary>
        /// Kod is indexed but not unique, so the codebook can hold several rows with the same code.
        /// </summary>
        [AXBindable("Kód")]
        [MainDisplay()]
        [Indexed()]
        public string Kod { get => GetMemberValue(() => Kod); set => SetMemberValue(value); }

        [AXBindable("Popis")]
        [Size(240)]
        public string Popis { get => GetMemberValue(() => Popis); set => SetMemberValue(value); }

        [AXBindable("Platný Od")]
        public DateTime PlatnyOd { get => GetMemberValue(() => PlatnyOd); set => SetMemberValue(value); }

        [AXBindable("Platný Do")]
        public DateTime PlatnyDo { get => GetMemberValue(() => PlatnyDo); set => SetMemberValue(value); }

        [AXBindable("Kód MJ")]
        public string KodMJ { get => GetMemberValue(() => KodMJ); set => SetMemberValue(value); }

        public override string DejKratkyPopis()
        {
            string popis = "";
            if (popis != null && popis.Length > 100)
            {
                popis = popis.Substring(0, 100);
            }
            return $"{Kod} {popis}";
        }
        /// <summary>
        /// Joins Kod and Popis with a space, so a null Popis leaves a trailing space.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Kod} {Popis}";
        }
        /// <summary>
        /// detailni is ignored: Kod, Popis and KodMJ are always returned, nulls included.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object> { Kod, Popis, KodMJ };
        }
    }
    /// <summary>
    /// Codebook of Intrastat transactions; Nazev takes up to 350 characters.
    /// </summary>
    [DataInfo("Transakce intrastat")]
    [Ciselnik()]
    public class TransakceIntrastat : DatovyObjekt
    {

        public TransakceIntrastat(Session session) : base(session) { }


        [AXBindable("Kód")]
        public string Kod { get => GetMemberValue(() => Kod); set => SetMemberValue(value); }

        [AXBindable("Název")]
        [Size(350)]
        public string Nazev { get => GetMemberValue(() => Nazev); set => SetMemberValue(value); }

        [AXBindable("Platný Od")]
        public DateTime PlatnyOd { get => GetMemberValue(() => PlatnyOd); set => SetMemberValue(value); }

        [AXBindable("Platný Do")]
        public DateTime PlatnyDo { get => GetMemberValue(() => PlatnyDo); set => SetMemberValue(value); }


        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }
        /// <summary>
        /// Keyword values are Kod and Nazev, whatever detailni is.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object> { Kod, Nazev };
        }
    }

}
