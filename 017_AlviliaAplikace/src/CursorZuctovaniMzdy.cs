using Dapper;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Security.Principal;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// One payroll posting line. Members without a suffix describe the MD (debit) side, and members
    /// ending in P describe the D (credit) side. Each side carries its own account, balance code
    /// and analytic dimensions. None of them is required by this class, so any of them may be null.
    /// </summary>
    public class CursorZuctovaniMzdy
    {
        public CursorZuctovaniMzdy()
        {
        }

        /// <summary>
        /// Strana obratu (MD nebo DAL)
        /// V tabulce je Nchar(2), Export je na této položce Null()
        /// </summary>
        public StranaObratuUctuEnum Strana { get; set; }
        /// <summary>
        /// Účet pro zaúčtování MD
        /// </summary>
        public Ucet Ucet { get; set; }
        /// <summary>
        /// Kód salda pro zaúčtování MD
        /// </summary>
        public string KodSalda { get; set; }
        /// <summary>
        /// Položka analytiky pro zaúčtování MD
        /// </summary>
        public CursorSaldokontoMzdy PolozkaSalda { get; set; }
        /// <summary>
        /// Středisko pro zaúčtování MD
        /// </summary>
        public Stredisko Stredisko { get; set; }
        /// <summary>
        /// Činnost pro zaúčtování MD
        /// </summary>
        public Cinnost Cinnost { get; set; }
        /// <summary>
        /// Zakázka pro zaúčtování MD
        /// </summary>
        public Zakazka Zakazka { get; set; }
        /// <summary>
        /// Stroj pro zaúčtování MD
        /// </summary>
        public Stroj Stroj { get; set; }
        /// <summary>
        /// Účet pro zaúčtování D
        /// </summary>
        public Ucet UcetP { get; set; }
        /// <summary>
        /// Kód salda pro zaúčtování D
        /// </summary>
        public string KodSaldaP { get; set; }
        /// <summary>
        /// Položka analytiky pro zaúčtování D
        /// </summary>
        public CursorSaldokontoMzdy PolozkaSaldaP { get; set; }
        /// <summary>
        /// Středisko pro zaúčtování D
        /// </summary>
        public Stredisko StrediskoP { get; set; }
        /// <summary>
        /// Činnost pro zaúčtování D
        /// </summary>
        public Cinnost CinnostP { get; set; }
        /// <summary>
        /// Zakázka pro zaúčtování D
        /// </summary>
        public Zakazka ZakazkaP { get; set; }
        /// <summary>
        /// Stroj pro zaúčtování D
        /// </summary>
        public Stroj StrojP { get; set; }
        /// <summary>
        /// A single amount serves both sides of the line. The debit and credit sides therefore
        /// always post the same value.
        /// </summary>
        public decimal Castka { get; set; }
        /// <summary>
        /// Free-text description of the posting line. No length or content rules are applied here.
        /// </summary>
        public string Popis { get; set; }
    }
}
