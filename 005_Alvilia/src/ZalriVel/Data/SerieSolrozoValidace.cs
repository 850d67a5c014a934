/*
 * Adjusts how Serie records are validated. When a series becomes editable and is new or has no
 * parameter values, it gets an empty value for the parameter with code "profile". When search
 * keywords are built, two kinds of keyword are added: the product's width, height and diameter
 * joined into one string, and the series' profile value. The base keyword logic then runs.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.ZalriVel.Data
{
    [AXProxy(typeof(Serie))]
    public class SerieSolrozoValidace : ValidaceSerie
    {
        public SerieSolrozoValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Serie data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Seeding happens only on the transition into editing, not on every change, so the
            // value is added at most once per edit session.
            if (e.BecomeEditable)
            {
                if (data.IsNew || !data.HodnotyParametru.Any())//trochu hack, ale výpis pozice se stejným parametrem aby se uživatel nemátl
                {
                    var hodnotaParametruProfil = new HodnotaParametruProduktu(data.Session);
                    hodnotaParametruProfil.Parametr = data.Session.Query<ParametrProduktu>().FirstOrDefault(x => x.Kod == "profile");
                    data.HodnotyParametru.Add(hodnotaParametruProfil);
                }
            }
        }


        public override void UpravKlicoveSlova(Serie data, List<object> slova)
        {
            if (data.Produkt!=null)
            {
                var widthText = data.Produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "width")?.Hodnota?.Trim();
                var heightText = data.Produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "height")?.Hodnota?.Trim();
                var diameterText = data.Produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "diameter")?.Hodnota?.Replace(",", "").Replace(",", "").Trim();
                // Each missing or null part interpolates as an empty string. For example, width
                // "205", height "55" and diameter "16" give "2055516", while a product with none
                // of them adds an empty keyword.
                slova.Add($"{widthText}{heightText}{diameterText}");
            }

            var cinnost = data.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "profile")?.Hodnota?.Replace(",", "").Replace(",", "").Trim();
            // The profile keyword is added only when the series has a "profile" value that is not
            // null.
            if (cinnost!=null)
            {
                slova.Add(cinnost);
            }

            base.UpravKlicoveSlova(data, slova);
            base.UpravKlicoveSlova(data, slova);
        }
    }
}
