/*
 * Persists one summary VAT report (year, month range, period, regular or follow-up form, version,
 * header data) with XPO, rebuilds its rows from approved VAT lines and exports them as an XML
 * filing. sestavitVykaz deletes the stored rows, then rebuilds them from VAT lines whose month
 * falls in MesicOd..MesicDo of Rok and whose group's RadekPovinost is 20, 21 or 31.
 * ExporovatVykazDoXML then reads those rows and HlavickoveUdaje to build the XML. For a regular
 * report it writes one VetaR per group of rows. For a follow-up it compares the groups with the
 * stored rows of the report version NasledneKVerzi and writes only storno and replacement records
 * for groups that differ.
 */
using Alvilia.Komunikace;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Persistent report whose rows live in the Radky collection; the rows point back through their
    /// Hlaseni member, which the follow-up export uses to find an earlier version.
    /// </summary>
    [DataInfo("Souhrnné hlášení DPH")]
    public class SouhrnneHlaseniDPH : DatovyObjekt
    {
        #region Boilerplate Code


        /// <summary>
        /// XPO requires the session constructor; every query and the row deletion in this class run
        /// through this Session.
        /// </summary>
        public SouhrnneHlaseniDPH(DevExpress.Xpo.Session session) : base(session) { }

        #endregion

        /// <summary>
        /// Each persisted property below keeps its value in a backing field and reads and writes it
        /// through GetMemberValue and SetMemberValue with a string key equal to the property name.
        /// The PersistentAlias on NasledneKVerzi refers to FormaHlaseni and Verze by name, so a
        /// rename must update both.
        /// </summary>
        private int _Rok;
        /// <summary>
        /// Rok
        /// </summary>

        [AXBindable("Rok")]
        public int Rok
        {
            get
            {
                return GetMemberValue<int>("Rok", ref _Rok);
            }
            set
            {
                SetMemberValue<int>("Rok", value, ref _Rok);
            }
        }


        /// <summary>
        /// First month of the range that sestavitVykaz filters on, inclusive; the export does not
        /// read it.
        /// </summary>
        private int _MesicOd;
        /// <summary>
        /// MesicOd
        /// </summary>

        [AXBindable("Měsíc od")]
        public int MesicOd
        {
            get
            {
                return GetMemberValue<int>("MesicOd", ref _MesicOd);
            }
            set
            {
                SetMemberValue<int>("MesicOd", value, ref _MesicOd);
            }
        }


        /// <summary>
        /// Last month of the range, inclusive, matched against MesicDPH.Mesic together with Rok.
        /// </summary>
        private int _MesicDo;
        /// <summary>
        /// MesicDo
        /// </summary>

        [AXBindable("Měsíc do")]
        public int MesicDo
        {
            get
            {
                return GetMemberValue<int>("MesicDo", ref _MesicDo);
            }
            set
            {
                SetMemberValue<int>("MesicDo", value, ref _MesicDo);
            }
        }

        /// <summary>
        /// Chooses between the mesic and ctvrt attributes in the export; it is also part of the key
        /// used to find the previous version of a follow-up report.
        /// </summary>
        private TypObdobíDHEnum _TypObdobi;
        /// <summary>
        /// TypObdobi
        /// </summary>

        [AXBindable("Typ období (plátce)")]
        public TypObdobíDHEnum TypObdobi
        {
            get
            {
                return GetMemberValue<TypObdobíDHEnum>("TypObdobi", ref _TypObdobi);
            }
            set
            {
                SetMemberValue<TypObdobíDHEnum>("TypObdobi", value, ref _TypObdobi);
            }
        }



        /// <summary>
        /// Month or quarter number, depending on TypObdobi; written to the XML and used to match
        /// the previous report version.
        /// </summary>
        private int _Obdobi;
        /// <summary>
        /// Obdobi
        /// </summary>

        [AXBindable("Období")]
        public int Obdobi
        {
            get
            {
                return GetMemberValue<int>("Obdobi", ref _Obdobi);
            }
            set
            {
                SetMemberValue<int>("Obdobi", value, ref _Obdobi);
            }
        }

        /// <summary>
        /// Regular or follow-up form; it selects the export branch, sets shvies_forma to R or N,
        /// and decides whether NasledneKVerzi is nonzero.
        /// </summary>
        private FormaSHPHEnum _FormaHlaseni;
        /// <summary>
        /// FormaHlaseni
        /// </summary>

        [AXBindable("Forma hlášení")]
        public FormaSHPHEnum FormaHlaseni
        {
            get
            {
                return GetMemberValue<FormaSHPHEnum>("FormaHlaseni", ref _FormaHlaseni);
            }
            set
            {
                SetMemberValue<FormaSHPHEnum>("FormaHlaseni", value, ref _FormaHlaseni);
            }
        }

        /// <summary>
        /// Version number of the report; a follow-up report compares itself with the stored report
        /// whose Verze is one lower.
        /// </summary>
        private int _Verze;
        /// <summary>
        /// Verze
        /// </summary>

        [AXBindable("Verze")]
        public int Verze
        {
            get
            {
                return GetMemberValue<int>("Verze", ref _Verze);
            }
            set
            {
                SetMemberValue<int>("Verze", value, ref _Verze);
            }
        }

        /// <summary>
        /// Written to the d_poddp attribute with the short date pattern "d" of the current culture.
        /// </summary>
        private DateTime _DatumSestaveni;
        /// <summary>
        /// DatumSestaveni
        /// </summary>

        [AXBindable("Datum sestavení")]
        public DateTime DatumSestaveni
        {
            get
            {
                return GetMemberValue<DateTime>("DatumSestaveni", ref _DatumSestaveni);
            }
            set
            {
                SetMemberValue<DateTime>("DatumSestaveni", value, ref _DatumSestaveni);
            }
        }

        /// <summary>
        /// Version a follow-up report corrects. The alias lets XPO evaluate it in queries, while
        /// the getter computes the same value in memory. Example: a follow-up with Verze 3 gives 2;
        /// a regular report gives 0 whatever its version.
        /// </summary>
        [AXBindable("K verzi")]
        [DevExpress.Xpo.PersistentAlias("iif(FormaHlaseni==0,0,Verze-1)")]
        [AXCalculated(nameof(FormaHlaseni), nameof(Verze))]
        public int NasledneKVerzi
        {
            get
            {
                int NasledneKVerzi = 0;
                if (this.FormaHlaseni == FormaSHPHEnum.Následné) { NasledneKVerzi = this.Verze - 1; }
                return NasledneKVerzi;
            }
        }

        /// <summary>
        /// Taxpayer and office header data for the VetaP element; the export dereferences it
        /// without a null check, so it must be set before exporting.
        /// </summary>
        private HlavickoveUdajeProFU _HlavickoveUdaje;
        /// <summary>
        /// HlavickoveUdaje
        /// </summary>

        [AXBindable("Hlavičkové údaje")]
        public HlavickoveUdajeProFU HlavickoveUdaje
        {
            get
            {
                return GetMemberValue<HlavickoveUdajeProFU>("HlavickoveUdaje", ref _HlavickoveUdaje);
            }
            set
            {
                SetMemberValue<HlavickoveUdajeProFU>("HlavickoveUdaje", value, ref _HlavickoveUdaje);
            }
        }


        /// <summary>
        /// Report rows linked through the SHDPH-Radky association; sestavitVykaz replaces them and
        /// the export groups them.
        /// </summary>
        [DevExpress.Xpo.Association("SHDPH-Radky")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<SHDPHRadek> Radky
        {
            get
            {
                return GetCollection<SHDPHRadek>(nameof(Radky));
            }
        }



        /// <summary>
        /// Short label made of period type, year and period, in the form "Type Year/Period".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{this.TypObdobi} {this.Rok}/{this.Obdobi}";
        }

        /// <summary>
        /// Rebuilds the rows in two passes over the same filter: lines still awaiting approval only
        /// trigger a warning, and the rows are built from approved lines only.
        /// </summary>
        public void sestavitVykaz()
        {
            var p = Session.Query<RadekDPH>()
                    .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= this.MesicOd && p.MesicDPH.Mesic <= this.MesicDo
                    && p.MesicDPH.Rok == this.Rok && p.SkupinaDPH != null && p.CekaNaSchvaleni == true
                    && (p.SkupinaDPH.RadekPovinost == 20 ||
                    p.SkupinaDPH.RadekPovinost == 21 ||
                    p.SkupinaDPH.RadekPovinost == 31));
            // The warning does not stop the rebuild; the lines awaiting approval are simply left
            // out of the rows.
            if (p.GroupBy(p => new { p.Doklad, p.SkupinaDPH.RadekPovinost }).OrderBy(g => g.Key.Doklad).Count() > 0)
            {
                SupervisorCore.ShowDialogMessage($"Exitují neschválené doklady, které mají DPH v aktuální měsící zpracování",
                    "Kontrola dokladů");
            }
            // Approved lines are grouped per document and RadekPovinost. Each group yields the
            // largest DIC, the latest date and the summed base, so a document with lines in two of
            // the codes 20, 21 and 31 gives two rows.
            var nes = Session.Query<RadekDPH>()
                   .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= this.MesicOd && p.MesicDPH.Mesic <= this.MesicDo
                   && p.MesicDPH.Rok == this.Rok && p.SkupinaDPH != null && p.CekaNaSchvaleni == false
                   && (p.SkupinaDPH.RadekPovinost == 20 ||
                   p.SkupinaDPH.RadekPovinost == 21 ||
                   p.SkupinaDPH.RadekPovinost == 31))
                   .GroupBy(p => new { p.Doklad, p.SkupinaDPH.RadekPovinost })
                   .Select(g => new
                   {
                       g.Key.Doklad,
                       g.Key.RadekPovinost,
                       DIC = g.Max(x => x.DIC),
                       Datum = g.Max(x => x.Datum),
                       Zaklad = g.Sum(x => x.ZakladKC)
                   });

            // Existing rows are deleted before new ones are added, so running the rebuild again
            // replaces the rows instead of duplicating them.
            Session.Delete(Radky);
            int i;
            SHDPHRadek radek = null;
            i = 0;
            // Rows are numbered from 1 in DIC order, so CisloRadku follows that ordering rather
            // than document order.
            var SeradeneRadky = nes.OrderBy(x => x.DIC);
            foreach (var skrk in SeradeneRadky)
            {
                // A missing DIC becomes an empty string. The VAT ID is everything after the first
                // two characters, trimmed, so "AB123" gives "123"; a DIC of two characters or
                // fewer gives an empty VAT ID.
                string dic = skrk.DIC ?? "";
                string vatID = "";
                if (dic.Length > 2) { vatID = dic.Substring(2).Trim(); }
                // RadekPovinost 31 maps to Třístranný_obchod, 21 to Poskytnutí_služby, and
                // anything else (here only 20) to Dodání_zboží. The base is rounded to two
                // decimals before it is stored.
                radek = (new SHDPHRadek(Session)
                {
                    Doklad = skrk.Doklad,
                    KodStatu = dic.Trim(2),
                    KodPlneni = skrk.RadekPovinost == 31 ? KodPlneniSHDPHEnum.Třístranný_obchod :
                                (skrk.RadekPovinost == 21 ? KodPlneniSHDPHEnum.Poskytnutí_služby : 
                                KodPlneniSHDPHEnum.Dodání_zboží),
                    VatID = vatID,
                    Zaklad = AXMath.Round(skrk.Zaklad, 2),
                });
                i++;
                radek.CisloRadku = i;
                Radky.Add(radek);
            }
        }

        public void PrepocistVykaz()
        {
            
        }

        /// <summary>
        /// Exportuje uložený výkaz do formátu XML.
        /// </summary>
        /// <returns>Element XML s písemností výkazu.</returns>
        public XElement ExporovatVykazDoXML()
        {
            {
                // Builds Pisemnost > DPHSHV with a VetaD header, a VetaP taxpayer element and
                // VetaR records, shows a summary message, and returns the root element without
                // saving it anywhere.
                var hu = HlavickoveUdaje;
                var cns = DevExpress.Xpo.XPQueryExtensions.Query<SHDPHRadek>(this.Session);
                XElement sablona;
                XElement svetaD;
                XElement svetaRr;
                XElement svetaR;
                string cisloDicPlatce;
                string verzePisemnosti = "01.02.12";
                sablona = new XElement("Pisemnost", new XAttribute("nazevSW", "NetKlasik"));
                XElement tx = new XElement("DPHSHV", new XAttribute("verzePis", verzePisemnosti));
                sablona.Add(tx);
                svetaD = new XElement("VetaD");
                tx.Add(svetaD);
                // Header attributes come from the report's own fields.
                svetaD.Add(new XAttribute("k_uladis", "DPH"), new XAttribute("dokument", "SHV"), new XAttribute("d_poddp", this.DatumSestaveni.ToString("d")), new XAttribute("rok", this.Rok));
                string shvies;
                shvies = "R";
                if (this.FormaHlaseni == FormaSHPHEnum.Následné) { shvies = "N"; }
                svetaD.Add(new XAttribute("shvies_forma", shvies));
                // A monthly report writes Obdobi as mesic; any other period type writes it as
                // ctvrt.
                if (this.TypObdobi == TypObdobíDHEnum.Měsíční) { svetaD.Add(new XAttribute("mesic", this.Obdobi)); }
                else { svetaD.Add(new XAttribute("ctvrt", this.Obdobi)); }

                svetaRr = new XElement("VetaP");
                tx.Add(svetaRr);
                // The payer DIC loses its first two characters only when it is longer than two
                // characters; a shorter value is written unchanged, unlike the row VAT IDs in
                // sestavitVykaz.
                cisloDicPlatce = hu.DIC != null ? hu.DIC : "";
                if (cisloDicPlatce.Length > 2) { cisloDicPlatce = cisloDicPlatce.Substring(2).Trim(); }
                // Null strings are replaced by empty strings because the XAttribute constructor
                // throws ArgumentNullException on a null value.
                svetaRr.Add(
                  new XAttribute("c_ufo", hu.CisloFU), new XAttribute("c_pracufo", hu.PracovisteFU),
                  new XAttribute("ulice", hu.Ulice != null ? hu.Ulice : ""), new XAttribute("c_pop", hu.CisloPopisne != null ? hu.CisloPopisne : ""),
                  new XAttribute("c_orient", hu.CisloOrientacni != null ? hu.CisloOrientacni : ""),
                  new XAttribute("psc", hu.PSC != null ? hu.PSC : ""), new XAttribute("naz_obce", hu.Obec != null ? hu.Obec : ""),
                  new XAttribute("dic", cisloDicPlatce));
                // A legal entity writes typ_ds P with the business name; every other subject type
                // writes F with surname and first name.
                if (hu.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba) { svetaRr.Add(new XAttribute("typ_ds", "P"), new XAttribute("zkrobchjm", hu.ObchodniJmenoPlatce != null ? hu.ObchodniJmenoPlatce : "")); }
                else { svetaRr.Add(new XAttribute("typ_ds", "F"), new XAttribute("prijmeni", hu.PrijmeniPlatce != null ? hu.PrijmeniPlatce : ""), 
                    new XAttribute("jmeno", hu.JmenoPlatce != null ? hu.JmenoPlatce : "")); }
                svetaRr.Add(new XAttribute("opr_postaveni", hu.VztahOpravneneOsoby != null ? hu.VztahOpravneneOsoby : ""),
                  new XAttribute("opr_jmeno", hu.JmenoOpravneneOsoby != null ? hu.JmenoOpravneneOsoby : ""),
                  new XAttribute("opr_prijmeni", hu.PrijmeniOpravneneOsoby != null ? hu.PrijmeniOpravneneOsoby : ""),
                  new XAttribute("sest_jmeno", hu.SestavilJmeno != null ? hu.SestavilJmeno : ""),
                  new XAttribute("sest_prijmeni", hu.SestavilPrijmeni != null ? hu.SestavilPrijmeni : ""),
                  new XAttribute("sest_telef", hu.SestavilTelefon != null ? hu.SestavilTelefon : ""));
                // Called after all other VetaP attributes are added, with the element and the
                // header data.
                EpoPodepisujiciOsoba.PridejDoVetyP(svetaRr, hu);

                // poradiStatuRadek counts storno records and poradiStatuRadekNS counts new or
                // replacement records; both feed the closing message.
                int poradiStatuRadek = 0;
                int poradiStatuRadekNS = 0;

                if (this.FormaHlaseni == FormaSHPHEnum.Řádné)
                {
                    // Regular form groups the stored rows by country code, VAT ID and supply code,
                    // counts and sums each group, and writes one VetaR per group sorted by country
                    // code, then VAT ID.
                    foreach (var ks in Radky.GroupBy(radek => new
                    {
                        kodStatu = radek.KodStatu,
                        vatID = radek.VatID,
                        kodPlneni = radek.KodPlneni

                    }).Select(g => new { kodStatu = g.Key.kodStatu, vatID = g.Key.vatID, kodPlneni = g.Key.kodPlneni, pocet = g.Count(), zaklad = g.Sum(x => x.Zaklad) }).OrderBy(x => x.kodStatu).ThenBy(x => x.vatID))
                    {
                        svetaR = new XElement("VetaR");
                        tx.Add(svetaR);
                        svetaR.Add(
                            new XAttribute("k_stat", ks.kodStatu), new XAttribute("c_vat", ks.vatID),
                            new XAttribute("k_pln_eu", (int)ks.kodPlneni),
                            new XAttribute("pln_pocet", ks.pocet),
                            new XAttribute("pln_hodnota", Math.Ceiling(ks.zaklad)));
                        poradiStatuRadekNS++;
                    }

                }
                else
                {
                    // The previous version is taken as every stored row whose report has the same
                    // year, period type, period number and version NasledneKVerzi. The month range
                    // is not part of the filter.
                    var radkiPuv = cns.Where(radek => radek.Hlaseni.Rok == this.Rok && radek.Hlaseni.TypObdobi == this.TypObdobi && radek.Hlaseni.Obdobi == this.Obdobi && radek.Hlaseni.Verze == this.NasledneKVerzi).ToList()
                        .GroupBy(radek => new
                        {
                            kodStatu = radek.KodStatu,
                            vatID = radek.VatID,
                            kodPlneni = radek.KodPlneni

                        }).Select(g => new { kodStatu = g.Key.kodStatu, vatID = g.Key.vatID, kodPlneni = g.Key.kodPlneni, pocet = g.Count(), zaklad = g.Sum(x => x.Zaklad) });
                    // Rows of this report grouped the same way as the previous version, so the two
                    // sides can be matched on country code, VAT ID and supply code.
                    var radkiNas = Radky
                        .GroupBy(radek => new
                        {
                            kodStatu = radek.KodStatu, vatID = radek.VatID, kodPlneni = radek.KodPlneni
                        })
                        .Select(g => new {
                            kodStatu = g.Key.kodStatu,
                            vatID = g.Key.vatID,
                            kodPlneni = g.Key.kodPlneni,
                            pocet = g.Count(), 
                            zaklad = g.Sum(x => x.Zaklad) });

                    // The default objects for a missing side have a null country code, zero count
                    // and zero base. A group that exists on one side only therefore fails the null
                    // check on the other side and always differs from it.
                    foreach (var ks in AXExtensionsCore.FullOuterJoin(radkiPuv.ToList(), radkiNas.ToList(),
                                           puv => new { puv.kodStatu, puv.vatID, puv.kodPlneni },
                                           nas => new { nas.kodStatu, nas.vatID, nas.kodPlneni },
                                           (puv, nas, klic) => new
                                           {
                                               kodStatuPuv = puv.kodStatu,
                                               vatIDPuv = puv.vatID,
                                               kodPlneniPuv = puv.kodPlneni,
                                               pocetPuv = puv.pocet,
                                               zakladPuv = puv.zaklad,
                                               kodStatuNas = nas.kodStatu,
                                               vatIDNas = nas.vatID,
                                               kodPlneniNas = nas.kodPlneni,
                                               pocetNas = nas.pocet,
                                               zakladNas = nas.zaklad
                                           },
                                           puv => new { kodStatu = (string)null, vatID = (string)null, kodPlneni = KodPlneniSHDPHEnum.Dodání_zboží, pocet = 0, zaklad = 0M },
                                           nas => new { kodStatu = (string)null, vatID = (string)null, kodPlneni = KodPlneniSHDPHEnum.Dodání_zboží, pocet = 0, zaklad = 0M })
                                       .OrderBy(x => x.kodStatuPuv).ThenBy(x => x.vatIDPuv).ThenBy(x => x.vatIDPuv)
                                       .ThenBy(x => x.kodStatuNas).ThenBy(x => x.vatIDNas))
                    {
                        // A storno record is written only when the earlier group exists and
                        // differs in count or base from the new one. Example: earlier 2 supplies
                        // worth 1000 and now 2 worth 1200 gives a storno record with 2 and 1000,
                        // followed by a record with 2 and 1200.
                        if (ks.kodStatuPuv != null)
                        {
                            if (ks.kodStatuPuv != ks.kodStatuNas || ks.vatIDPuv != ks.vatIDNas || ks.kodPlneniPuv != ks.kodPlneniNas || ks.pocetPuv != ks.pocetNas || ks.zakladPuv != ks.zakladNas)
                            {
                                //Předchozí 
                                svetaR = new XElement("VetaR");
                                tx.Add(svetaR);
                                svetaR.Add(
                                    new XAttribute("k_stat", ks.kodStatuPuv),
                                    new XAttribute("k_storno", "A"),
                                    new XAttribute("c_vat", ks.vatIDPuv),
                                    new XAttribute("k_pln_eu", (int)ks.kodPlneniPuv),
                                    new XAttribute("pln_pocet", ks.pocetPuv),
                                    new XAttribute("pln_hodnota", Math.Ceiling(ks.zakladPuv)));
                                poradiStatuRadek++;
                            }
                        }
                        // The replacement or added record is written under the same difference
                        // test, so a group that is identical in both versions produces no VetaR at
                        // all.
                        if (ks.kodStatuNas != null)
                        {
                            if (ks.kodStatuPuv != ks.kodStatuNas || ks.vatIDPuv != ks.vatIDNas || ks.kodPlneniPuv != ks.kodPlneniNas || ks.pocetPuv != ks.pocetNas || ks.zakladPuv != ks.zakladNas)
                            {
                                svetaR = new XElement("VetaR");
                                tx.Add(svetaR);
                                svetaR.Add(
                                new XAttribute("k_stat", ks.kodStatuNas),
                                new XAttribute("c_vat", ks.vatIDNas),
                                new XAttribute("k_pln_eu", (int)ks.kodPlneniNas),
                                new XAttribute("pln_pocet", ks.pocetNas),
                                new XAttribute("pln_hodnota", Math.Ceiling(ks.zakladNas)));
                                poradiStatuRadekNS++;
                            }

                        }
                    }
                }
                // When nothing was written, a no-changes message is shown; for a regular report
                // this happens only when it has no rows. In both cases the XML element is still
                // returned.
                if (poradiStatuRadekNS == 0 && poradiStatuRadek == 0) { SupervisorCore.ShowDialogMessage("Nenalezeny žádné změny pro následné hlášení"); }
                else 
                {
                    string hlasenie = $"Vygenerováno {poradiStatuRadekNS} řádků hlášení";
                    // The storno count is appended to the message only when at least one storno
                    // record was written.
                    if (poradiStatuRadek > 0) { hlasenie += $"{Environment.NewLine}          a {poradiStatuRadek} storno řádků"; };
                    SupervisorCore.ShowDialogMessage(hlasenie);
                
                }
                
                // The returned element contains only the VetaD and VetaP data when no VetaR was
                // produced.
                return sablona;
            }
        }
    }
}
