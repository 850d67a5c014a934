/*
 * Defines the Reklamace document, a Doklad subclass with a sale date, linked sale and purchase
 * documents, product, quantity and price, supplier details and free-text fields. It also defines a
 * rights class that adds nothing to PravaKDokladu. The detailed keyword list extends the base one
 * with the fault description, the name and the supplier contact fields. NacitZRadkuDL prefills a
 * record from a PohybProduktu line whose Doklad is a DodaciList. It copies the customer, address
 * and contact fields from that list, and the product, quantity and price from the line.
 * ReklamaceValidace fills the supplier name, address and contacts when Dodavatel changes.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using Torravio.Framework;
using System.Linq;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace;

[AXProxy(typeof(Reklamace))]
public class ReklamacePrava : PravaKDokladu
{
    public ReklamacePrava(AXSpace dataSpace) : base(dataSpace) { }
}

[DataInfo("Reklamace")]
[Zkratka("RE")]
public class Reklamace : Doklad
{
    public Reklamace(Session session) : base(session) { }

    [AXBindable("Datum prodeje")]
    public DateTime? DatumProdeje
    {
        get => GetMemberValue<DateTime?>();
        set => SetMemberValue(value);
    }

    /// <summary>
    /// With detailni set, the base list is extended by PopisZavady, Text1 and supplier contact
    /// values. Union keeps only distinct values, so repeated entries or values already in the base
    /// list appear once, and all nulls count as one value. Without detailni the base list is
    /// returned unchanged.
    /// </summary>
    public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
    {
        if (detailni)
        {
            return base.DejObjektyKlicovychSlov(detailni).Union(new object[] { PopisZavady, Text1, DodavatelEmail, DodavatelJmeno2, DodavatelTelefon, DodavatelEmail }).ToList();
        }
        return base.DejObjektyKlicovychSlov(detailni);
    }

    [AXBindable("Prodejní doklad")]
    public Doklad ProdejniDoklad
    {
        get => GetMemberValue<Doklad>();
        set => SetMemberValue(value);
    }

    [AXBindable("Nakupní doklad")]
    public Prijemka NakupniDoklad
    {
        get => GetMemberValue<Prijemka>();
        set => SetMemberValue(value);
    }

    [AXBindable("Jiný doklad")]
    public string DokladJiny
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Počet dní")]
    public int PocetDni
    {
        get => GetMemberValue<int>();
        set => SetMemberValue(value);
    }

    [AXBindable("Datum vyřízení")]
    public DateTime? DatumVyrizeni
    {
        get => GetMemberValue<DateTime?>();
        set => SetMemberValue(value);
    }

    [AXBindable("Datum ukončení")]
    public DateTime? DatumUkonceni
    {
        get => GetMemberValue<DateTime?>();
        set => SetMemberValue(value);
    }

    [AXBindable("Způsob vyřízení")]
    public ZpusobVyrizeniReklamaceEnum ZpusobVyrizeni
    {
        get => GetMemberValue<ZpusobVyrizeniReklamaceEnum>();
        set => SetMemberValue(value);
    }

    [AXBindable("Produkt")]
    public Produkt Produkt
    {
        get => GetMemberValue<Produkt>();
        set => SetMemberValue(value);
    }

    /// <summary>
    /// ReklamaceValidace overwrites Text1 with the product's Nazev whenever it sees Produkt set to
    /// a non-null value.
    /// </summary>
    [AXBindable("Název")]
    [Size(1024)]
    public string Text1
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Množství")]
    public double Mnozstvi
    {
        get => GetMemberValue<double>();
        set => SetMemberValue(value);
    }

    [AXBindable("Cena")]
    public decimal Cena
    {
        get => GetMemberValue<decimal>();
        set => SetMemberValue(value);
    }


    [AXBindable("Dodavatel")]
    public Subjekt Dodavatel
    {
        get => GetMemberValue<Subjekt>();
        set => SetMemberValue(value);
    }

    [AXBindable("Název dodavatele")]
    public string DodavatelJmeno
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Název dodavatele (2)")]
    public string DodavatelJmeno2
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Sídlo dodavatele")]
    public PostovniAdresa DodavatelSidlo
    {
        get => GetMemberValue<PostovniAdresa>();
        set => SetMemberValue(value);
    }

    [AXBindable("Dodavatel telefon")]
    public string DodavatelTelefon
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Dodavatel Email")]
    public string DodavatelEmail
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("PopisZavady")]
    [Size(SizeAttribute.Unlimited)]
    public string PopisZavady
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Návrh řešení")]
    [Size(SizeAttribute.Unlimited)]
    public string NavrhReseni
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Zodpovědná osoba")]
    public Subjekt ZodpovednaOsoba
    {
        get => GetMemberValue<Subjekt>();
        set => SetMemberValue(value);
    }

    /// <summary>
    /// Looks up the PohybProduktu by Oid. If none exists, or its Doklad is not a DodaciList,
    /// nothing changes.
    /// </summary>
    public void NacitZRadkuDL(int OidRadkuDL)
    {
        var rk = Session.Query<PohybProduktu>().Where(x => x.Oid == OidRadkuDL).FirstOrDefault();
        if (rk != null)
        {
            DodaciList list = rk.Doklad as DodaciList;
            if (list != null)
            {
                Subjekt = list.Subjekt;
                // Datum becomes today, while DatumProdeje keeps the DodaciList's date.
                Datum = DateTime.Today;
                DatumProdeje = list.Datum;
                PravniSubjektJmeno = list.PravniSubjektJmeno;
                // Address parts are copied into the existing SubjektSidlo only when both addresses
                // exist. No address object is created here, and Adresa_textem is not copied.
                if (SubjektSidlo != null && list.SubjektSidlo != null)
                {
                    SubjektSidlo.Obec = list.SubjektSidlo.Obec;
                    SubjektSidlo.Ulice = list.SubjektSidlo.Ulice;
                    SubjektSidlo.PSC = list.SubjektSidlo.PSC;
                    SubjektSidlo.Zeme = list.SubjektSidlo.Zeme;
                }
                Produkt = rk.Produkt;
                Mnozstvi = rk.Mnozstvi;
                // Cena takes the line's CenaSDph.
                Cena = rk.CenaSDph;
                // Without a product, Dodavatel keeps its previous value.
                if (Produkt != null)
                {
                    Dodavatel = Produkt.Dodavatel;
                }
                ProvozovnaKontaktniOsoba = list.ProvozovnaKontaktniOsoba;
                ProvozovnaKontaktniEmail = list.ProvozovnaKontaktniEmail;
                ProvozovnaKontaktniJmeno = list.ProvozovnaKontaktniJmeno;
                ProvozovnaKontaktniTelefon = list.ProvozovnaKontaktniTelefon;
                // The sale document is the list's Faktura when one is set, otherwise the
                // DodaciList itself.
                ProdejniDoklad = list?.Faktura ?? (Doklad)list;
            }
        }
    }
}
