/*
 * Plain data holders for a B2B view: the shop and its operating subject, the customer with
 * pricing, addresses and receivables, and an optional sales representative. B2BContext is the
 * root. It starts with an empty customer object, while the representative and both addresses stay
 * null until they are assigned. The only computed member is the overdue flag on the customer.
 */
namespace Torravio.Model
{
    // ==========================================================
    // DATOVÉ MODELY (v základní části B2B Entities)
    // ==========================================================

    public class B2BContext
    {
        public int EshopOid { get; set; }
        public string EshopKod { get; set; }
        public string EshopNazev { get; set; }
        public int ProvozovatelSubjektOid { get; set; }

        /// <summary>
        /// Marks whether the party in this context owns the shop.
        /// </summary>
        public bool JeVlastnikEshopu { get; set; }

        /// <summary>
        /// Initialised to an empty object, so reading Zakaznik gives null only if a caller assigns
        /// null.
        /// </summary>
        public B2BSubjektContext Zakaznik { get; set; } = new();

        /// <summary>
        /// Has no initialiser, so it stays null when no representative is set.
        /// </summary>
        public B2BObchodniZastupce ObchodniZastupce { get; set; }
    }

    public class B2BSubjektContext
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Zkratka { get; set; }
        public string Nazev { get; set; }
        public int? FirmaOid { get; set; }
        public string Ico { get; set; }
        public string Dic { get; set; }
        public bool PlatceDPH { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
        /// <summary>
        /// Neither address has an initialiser; check both for null before reading their fields.
        /// </summary>
        public B2BAdresa Sidlo { get; set; }
        public B2BAdresa DodaciAdresa { get; set; }
        public int Splatnost { get; set; }
        public decimal Sleva { get; set; }
        /// <summary>
        /// The price list is referenced by oid, code and name; the oid is nullable when no price
        /// list applies.
        /// </summary>
        public int? CenikOid { get; set; }
        public string CenikKod { get; set; }
        public string CenikNazev { get; set; }
        public bool CenySDani { get; set; }
        public string MenaKod { get; set; }
        public string MenaISOKod { get; set; }
        public string BankovniUcet { get; set; }
        public decimal CastkaNesplPohledavek { get; set; }
        public decimal CastkaPohledavekPoSplatnosti { get; set; }
        public double DnyPoSplatnosti { get; set; }

        /// <summary>
        /// Derived only from the overdue amount; DnyPoSplatnosti is not checked. For example, an
        /// amount of 0 with 10 days gives false, and 0.01 gives true.
        /// </summary>
        public bool MaPohledavkyPoSplatnosti => CastkaPohledavekPoSplatnosti > 0;
    }

    public class B2BAdresa
    {
        public string Adresat { get; set; }
        public string Ulice { get; set; }
        public string Obec { get; set; }
        public string PSC { get; set; }
        public string ZemeKod { get; set; }
        public string ZemeNazev { get; set; }
        /// <summary>
        /// A separate whole-address string; nothing here builds it from the other fields.
        /// </summary>
        public string CelaAdresa { get; set; }
    }

    public class B2BObchodniZastupce
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        public string Jmeno { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
    }
}
