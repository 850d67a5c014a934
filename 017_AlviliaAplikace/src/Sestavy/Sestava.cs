/*
 * Supplies report data for printing labels. Sestava is the base that holds an XPO session.
 * SestavaStitku turns the items given to Nastav into one DataProStitky row per label: a series
 * item yields its oldest receipt movement that has no links to issues, a Prijemka yields all of
 * its movements, and a product yields a single row. When a price list was given, each row's Cena
 * is then looked up again in that list. Nastav must be called before DejData, because until then
 * there is no input and DejData returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Sestavy
{
    public abstract class Sestava
    {
        public DevExpress.Xpo.Session Session { get; private set; }
        protected Sestava(DevExpress.Xpo.Session session)
        {
            Session = session;
        }

        public virtual object DejPopisObjektu(object data)
        {
            return null;
        }
        public abstract IList DejData(CriteriaOperator criteria = null);

        public abstract string VariantaSerializaceReportu
        {
            get;
        }
    }

    public class SestavaStitku:Sestava
    {
        /// <summary>
        /// Items passed to Nastav; each may be a data object or an IAXDataDescription of a Serie,
        /// Prijemka or Produkt.
        /// </summary>
        private IEnumerable zdat;

        /// <summary>
        /// Oid of the price list used to reprice rows; 0 or less keeps the Cena taken from the
        /// movement.
        /// </summary>
        private int cenik = 0;


        public void Nastav(IEnumerable zdat, int cenik)
        {
            this.zdat = zdat;
            this.cenik = cenik;
        }

        public SestavaStitku(DevExpress.Xpo.Session session) : base(session)
        {
        }

        public override string VariantaSerializaceReportu { get;  } = "formTiskStitku";


        public override IList DejData(CriteriaOperator criteria = null)
        {
            if (zdat == null)
            {
                return null;
            }

            UpdatabelCollection<DataProStitky> dct = new UpdatabelCollection<DataProStitky>();
           

            IEnumerable<PohybProduktu> vstupky = null;

            foreach (object x in zdat)
            {
                // Reset for each item so movements found for the previous item are not turned into
                // labels again.
                vstupky = null;

                // The query takes receipt movements of this series without issue links, ordered by
                // Datum, and keeps only the first, so a series gives at most one label row.
                if (x is IAXDataDescription axds && axds.Key is int oidSerie && axds.DataType == typeof(Serie))
                {
                    SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka));

                    var ee =
                        DevExpress.Xpo.XPQueryExtensions.Query<PohybProduktu>(this.Session)
                            .Where(p=>p.Serie.Oid== oidSerie && p.Strana == DruhPrijemVydejEnum.Příjem 
                            && !p.VazbyPrijmuNaVydeje.Any())
                            .OrderBy(p=>p.Datum).Take(1).ToArray();
                        vstupky = ee;
                }

                // The item may be the Prijemka itself or a description that is resolved in this
                // session; if resolution yields something other than a Prijemka, pr is null and no
                // rows are added.
                if (x is IAXDataDescription && ((IAXDataDescription)x).DataType == typeof(Prijemka))
                {
                    Prijemka pr;
                    if (x is Prijemka)
                    {
                        pr=(Prijemka) x;
                    }
                    else
                    {
                        pr = ((IAXDataDescription)x).GetDataObject(this.Session) as Prijemka;
                    }

                    vstupky = pr?.PohybyProduktu;
                }

                if (vstupky != null)
                {
                    foreach (PohybProduktu p in vstupky)
                    {
                        // Barcode precedence: the series internal code, then the product internal
                        // code, then the product EAN.
                        string cc = String.IsNullOrWhiteSpace(p.Serie?.InterniCarovyKod)
                            ? (String.IsNullOrWhiteSpace(p.Produkt?.InterniCarovyKod) ? p.Produkt?.EAN : p.Produkt.InterniCarovyKod)
                            : p.Serie.InterniCarovyKod;

                        // Pocet is one label for a movement with a series, otherwise its quantity.
                        // Convert.ToInt16 rounds a float to the nearest value, with halves going
                        // to even (2.5 gives 2, 3.5 gives 4), and throws OverflowException above
                        // 32767.
                        dct.Add(new DataProStitky()
                        {
                            Kod= p.Produkt?.Kod,
                            Nazev=p.Produkt?.Nazev,
                            Nazev2= p.Produkt?.Nazev2,
                            CarovyKod=cc,
                            Pocet=Convert.ToInt16((object)p.Serie==null?p.Mnozstvi:1f),
                            Text1=p.Produkt?.Text1,
                            Text2=p.Produkt?.Text2,
                            Text3=p.Produkt?.Text3,
                            MS=p.Produkt?.MS?.Kod,
                            Sklad=p.Sklad?.Nazev,
                            NeucetniSklad=p.Sklad?.Skupina?.JeNeucetni??false,
                            SkladSubjekt=p.Sklad?.Subjekt?.ThisString,
                            Lokace =  p.Lokace?.Nazev,
                            Poznamka = p.Poznamka,
                            Expirace=p.Serie?.Trvanlivost,
                            KatalogoveCislo=p.Produkt?.KodDodavatele,
                            Stav=p.Serie?.Stav?.Nazev,
                            Dodavatel= p.Doklad.Subjekt == null ? p.Produkt?.Dodavatel?.ThisString : p.Doklad?.Subjekt.ThisString,
                            SerioveCislo =p.Serie?.Cislo,
                            PosledniNakupDatum=p.Doklad?.Datum,
                            PosledniNakupCena=p.CenaBezDphPoSleveKc,
                            Cena=p.CenaVynos

                        });
                    }
                }


                // Checked separately from the blocks above; each item matches only the block for
                // its own DataType. A product gives exactly one label, with no stock, lot or
                // movement price fields filled.
                if (x is IAXDataDescription && ((IAXDataDescription)x).DataType == typeof(Produkt))
                {
                    Produkt o = null;
                    if (x is Produkt)
                    {
                        o = (Produkt)x;
                    }
                    else
                    {
                        o = ((IAXDataDescription)x).GetDataObject(this.Session) as Produkt;
                    }

                    if (o != null)
                    {
                        string cc = String.IsNullOrWhiteSpace(o.InterniCarovyKod)
                            ? o.EAN
                            : o.InterniCarovyKod;

                        dct.Add(new DataProStitky()
                        {
                            Kod = o.Kod,
                            Nazev = o.Nazev,
                            CarovyKod = cc,
                            Nazev2 = o.Nazev2,
                            Pocet = 1,
                            Text1 = o.Text1,
                            Text2 = o.Text2,
                            Text3 = o.Text3,
                            MS = o.MS?.Kod,
                            KatalogoveCislo = o.KodDodavatele,
                            Dodavatel = o.Dodavatel?.ThisString,
                            PosledniNakupDatum = o.PosledniNakupDatum,
                            PosledniNakupCena = o.PosledniNakupCena
                        });
                    }

                }

            }

            // Rows are repriced by product Kod from the price list period valid now. Both bounds
            // are inclusive, and PlatnyDo is compared with DateTime.Today (midnight), so a period
            // ending today still matches. When no price exists, FirstOrDefault writes the default
            // of the price type over the earlier Cena.
            if (cenik > 0)
            {
                foreach (var item in dct)
                {
                    item.Cena= DevExpress.Xpo.XPQueryExtensions.Query<CenaProduktu>(this.Session)
                        .Where(cp=>cp.Produkt.Kod==item.Kod && cp.CenikNaObdobi.Cenik.Oid==cenik
                            && cp.CenikNaObdobi.PlatnyOd<=DateTime.Now && DateTime.Today <= cp.CenikNaObdobi.PlatnyDo).
                        Select(cp=>cp.CenaSDph).FirstOrDefault();
                }
            }

            return dct;
        }
    }
}
