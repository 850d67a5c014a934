/*
 * Models a received customer order as a persistent document. It holds stored fields, figures
 * summed from its product lines (PozadavkyNaProdukt) as server-side PersistentAlias criteria, and
 * operations that rewrite those lines. The line workflows are reservation, approval, cancellation,
 * loading from offers, VAT regrouping and totals in PrepoctiDoklad. NactiKdispozici asks the
 * warehouse planner for available quantities and spreads them over lines and sets. Nested
 * RadekSablonyCursor rows keep order lines in step with a template grid unless
 * pozastavitSynchronizaciSablony is set. A static lookup loaded once from Blacklist records lets
 * the Blacklist column flag orders whose address or contacts match.
 */
using Torravio.Framework;
using static Alvilia.Aplikace.BLRizenySklad;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    [DataInfo("Objednávka došlá")]
    [Zkratka("OD")]
    public class ObjednavkaDosla : Doklad
    {

        /// <summary>
        /// Cache of normalized blacklist rows grouped by normalized postal code. It is shared by
        /// every order in the process, filled on the first BlacklistConverter call and reused on
        /// later calls.
        /// </summary>
        private static ILookup<string, BlacklistCursor> blacklist;

        private string _PoznamkaPrepravci;
        private string _CiziCislo;
        private bool _Prioritni;
        private bool _Dulezity;
        private bool _Rozdelit;
        private Rozvoz _Rozvoz;
        private int? _RozvozPoradi;
        private DateTime? _RozvozPredpokladanyCasVykladky;
        private RozvozovaLinka _Linka;
        private bool _PovolenoVyskladnit;
        private StavObjednavkyDosle _Stav;
        private bool _Validni;
        private DateTime? _DatumOd;
        private DateTime? _DatumVyzvaniKOdberu;
        private DateTime? _Vybaveno;
        [AXBindable("Schválení Schvaleni")]
        [NeKopirovat]
        private Alvilia.Aplikace.PosouzeniObjednavkyDosleEnum _Posouzeni;
        private ObjednavkaVystavena _ObjednavkaVystavena;
        private int _PocetBaliku;
        private bool _FakturaceAzPoDoruceni;
        private bool _PouzitSablonuRadku;
        public ObjednavkaDosla(DevExpress.Xpo.Session session) : base(session) { }
        public ObjednavkaDosla(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Normalizes one blacklist field so stored rows and order data compare equal. Blank or
        /// whitespace input gives null. Otherwise the text is lowercased, all spaces are removed
        /// and the result goes through RemoveDiacritics.
        /// </summary>
        private static string? upravtextproblacklist(string text, bool jetel = false)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            // In phone mode only digits are kept, at most the last nine of them, so country
            // prefixes and separators drop out. Example: "+420 123 456 789" is scanned from the
            // end and yields "123456789".
            if (jetel)
            {
                var r = "";
                for (int i = text.Length - 1; i >= 0; i--)
                {

                    // Building from the right and prepending each digit keeps the original digit
                    // order while stopping once nine digits are collected.
                    if (char.IsNumber(text[i]))
                    {
                        r = text[i] + r;
                    }
                    if (r.Length == 9)
                    {
                        break;
                    }
                }
                return r;
            }
            return text?.ToLower().Replace(" ", "").RemoveDiacritics();
        }

        /// <summary>
        /// Takes the "PSC|street|phone|email" string built by the Blacklist alias and returns the
        /// blacklist document's text on a contact match. It returns the normalized postal code when
        /// only the postal code is listed, and null otherwise.
        /// </summary>
        public static string? BlacklistConverter(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            // Each part is normalized here, and normalized again below. The phone part therefore
            // first loses spaces and is lowercased, then is cut down to its last nine digits.
            var sp = text.Split('|').Select(x => upravtextproblacklist(x)).ToArray();
            // The alias always concatenates four parts, so any other count means the input did not
            // come from it, and no match is attempted.
            if (sp.Length != 4)
            {
                return null;
            }
            var psc = upravtextproblacklist(sp[0]);
            var ulice = upravtextproblacklist(sp[1]);
            var jetel = upravtextproblacklist(sp[2], jetel: true);
            var mail = upravtextproblacklist(sp[3]);
            if (blacklist == null)
            {
                // The cache is loaded in its own session, which is disposed once the rows are
                // materialized with ToArray.
                using (var sess = SupervisorCore.GetSession())
                {
                    var pom = sess.Query<Blacklist>().Select(x => new BlacklistCursor
                    {
                        psc = x.Psc,
                        doklad = x.Doklad.ThisString,
                        ulice = x.Ulice,
                        email = x.Email,
                        telefon = x.Telefon,
                    }).ToArray();
                    // Stored values are normalized exactly like the order's parts, so the equality
                    // tests below compare like with like.
                    foreach (var item in pom)
                    {
                        item.psc = upravtextproblacklist(item.psc);
                        item.ulice = upravtextproblacklist(item.ulice);
                        item.telefon = upravtextproblacklist(item.telefon, jetel: true);
                        item.email = upravtextproblacklist(item.email);

                    }
                    blacklist = pom.ToLookup(x => x.psc);
                }
            }
            // Only rows sharing the order's postal code are examined. Within that group, email is
            // tested first, then phone, then street. The first row matching any of them decides
            // the returned document.
            if (blacklist.Contains(psc))
            {
                foreach (var item in blacklist[psc])
                {
                    if (item.email == mail)
                    {
                        return item.doklad;
                    }
                    if (item.psc == psc && item.telefon == jetel)
                    {
                        return item.doklad;
                    }
                    if (item.psc == psc && item.ulice == ulice)
                    {
                        return item.doklad;
                    }
                }
                // The postal code is listed but no contact detail matched, so the normalized
                // postal code itself is returned as a weaker flag.
                return psc;
            }
            return null;
        }

        /// <summary>
        /// Mutable holder for one blacklist row while it is normalized and grouped. The doklad
        /// field carries the document's ThisString text that BlacklistConverter returns.
        /// </summary>
        class BlacklistCursor
        {
            private string Psc { get { return psc.ToLower().Trim(); } }
            internal string psc { get; set; }
            internal string ulice { get; set; }
            internal string telefon { get; set; }
            internal string email { get; set; }
            internal string doklad { get; set; }
        }

        /// <summary>
        /// The alias joins postal code, street, contact phone and contact email with '|'.
        /// BlacklistConverter relies on exactly this order.
        /// </summary>
        [PersistentAlias("ProvozovnaAdresa.PSC + '|' + ProvozovnaAdresa.Ulice + '|' + ProvozovnaKontaktniTelefon + '|' + ProvozovnaKontaktniEmail")]
        [AXBindable("Blacklist")]
        [AXValueConverter]

        public string Blacklist => BlacklistConverter(this.AXEvaluateAliasCached<string>(nameof(Blacklist)))?.ToString();


        [AXBindable("Počet balíků")]
        [NeKopirovat]
        public int PocetBaliku { get => GetMemberValue(nameof(PocetBaliku), ref _PocetBaliku); set => SetMemberValue(nameof(PocetBaliku), value, ref _PocetBaliku); }


        [AXBindable("Poznámka přepravci")]
        public string PoznamkaPrepravci { get => GetMemberValue(nameof(PoznamkaPrepravci), ref _PoznamkaPrepravci); set => SetMemberValue(nameof(PoznamkaPrepravci), value, ref _PoznamkaPrepravci); }

        [AXBindable("Cizí číslo")]
        public string CiziCislo { get => GetMemberValue(nameof(CiziCislo), ref _CiziCislo); set => SetMemberValue(nameof(CiziCislo), value, ref _CiziCislo); }

        [AXBindable("Prioritní")]
        public bool Prioritni { get => GetMemberValue(nameof(Prioritni), ref _Prioritni); set => SetMemberValue(nameof(Prioritni), value, ref _Prioritni); }

        [AXBindable("Důležitá")]
        public bool Dulezity { get => GetMemberValue(nameof(Dulezity), ref _Dulezity); set => SetMemberValue(nameof(Dulezity), value, ref _Dulezity); }

        [AXBindable("Rozdělit")]
        public bool Rozdelit { get => GetMemberValue(nameof(Rozdelit), ref _Rozdelit); set => SetMemberValue(nameof(Rozdelit), value, ref _Rozdelit); }

        [Association("Rozvoz-OD")]
        [AXBindable("Rozvoz")]
        public Rozvoz Rozvoz { get => GetMemberValue(nameof(Rozvoz), ref _Rozvoz); set => SetMemberValue(nameof(Rozvoz), value, ref _Rozvoz); }

        [AXBindable("Rozvoz pořadí")]
        public int? RozvozPoradi { get => GetMemberValue(nameof(RozvozPoradi), ref _RozvozPoradi); set => SetMemberValue(nameof(RozvozPoradi), value, ref _RozvozPoradi); }

        [AXBindable("Čas vykládky")]
        public DateTime? RozvozPredpokladanyCasVykladky { get => GetMemberValue(nameof(RozvozPredpokladanyCasVykladky), ref _RozvozPredpokladanyCasVykladky); set => SetMemberValue(nameof(RozvozPredpokladanyCasVykladky), value, ref _RozvozPredpokladanyCasVykladky); }

        [AXBindable("Linka")]
        public RozvozovaLinka Linka { get => GetMemberValue(nameof(Linka), ref _Linka); set => SetMemberValue(nameof(Linka), value, ref _Linka); }


        /// <summary>
        /// Maintenance routine over all orders that have a service line whose product has set
        /// items. For each such line, it deletes the lines that point to it as their set row. It
        /// then unlinks the line itself and recomputes its revenue amount as confirmed quantity
        /// times unit price.
        /// </summary>
        [GodFunction]
        public static void FreeportOpravObjednavkyAPSI()
        {
            using (var sess = new DatovyProstor<ObjednavkaDosla>())
            {
                foreach (var item in sess.Query<ObjednavkaDosla>().Where(x => x.PozadavkyNaProdukt.Any(y => y.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.Služba && y.Produkt.PolozkyVSade.Any())))
                {
                    var id = item.HS_Obj;
                    foreach (var pp in item.PozadavkyNaProdukt.Where(y => y.Produkt?.MS.SystemovyDruhProduktu == DruhProduktuEnum.Služba && y.Produkt.PolozkyVSade.Any()).ToArray())
                    {
                        // Only other lines whose RadekSady is this line are removed; the service
                        // line itself is kept.
                        sess.Session.Delete(item.PozadavkyNaProdukt.Where(x => x.RadekSady != null && x.Oid != pp.Oid && x.RadekSady.Oid == pp.Oid).ToArray());
                        pp.RadekSady = null;
                        // Example: PotvrzeneMnozstvi 3 and CenaVynos 150 give CastkaVynos 450.
                        pp.CastkaVynos = Convert.ToDecimal(pp.PotvrzeneMnozstvi) * pp.CenaVynos;
                    }
                    // Save runs once per processed order. A failure is logged and rethrown, which
                    // stops the loop at that order.
                    if (!sess.Save(true))
                    {
                        SupervisorCore.LogException(sess.Exception, LogSeverityEnum.Error);
                        throw sess.Exception;
                    }
                }
                return;

            }
        }

        [AXBindable("PovolenoVyskladnit")]
        [ColumnDefaultValue(true)]
        [Nullable(false)]
        public bool PovolenoVyskladnit { get => GetMemberValue(nameof(PovolenoVyskladnit), ref _PovolenoVyskladnit); set => SetMemberValue(nameof(PovolenoVyskladnit), value, ref _PovolenoVyskladnit); }
        /// <summary>
        /// Not stored. It is true while NactiKdispozici is running, so bound UI or other code can
        /// tell a load is in progress.
        /// </summary>
        [NonPersistent]
        public bool NacitamKDispozici { get => GetMemberValue<bool>(); set => SetMemberValue(value); }

        /// <summary>
        /// Runs only when the setting NacitatStavyRadkuOD is on and the order has a data space. For
        /// approved orders it asks the warehouse planner how much of each open stock line can be
        /// picked now and writes this into KdispoziciNapoctene. For unapproved orders it clears
        /// those values.
        /// </summary>
        public async Task NactiKdispozici(bool mobilniskladnik = false)
        {
            if (SupervisorKlasikCore.Nastaveni.NacitatStavyRadkuOD && DatovyProstor != null)
            {
                NacitamKDispozici = true;
                try
                {
                    SupervisorCore.ShowWaitWindow("Aktualizace stavů skladu");
                    var hlav = new RizenySkladState();
                    var validace = new PozadavekNaProduktValidace(this.DatovyProstor);

                    // Candidate lines are stock products that are not yet delivered and not
                    // closed.
                    var polproNacteni = PozadavkyNaProdukt.Where(x => (x.Produkt?.JeSkladovaPolozka ?? false) && x.Produkt is not null && x.DodanoRadek is null && !x.Uzavreno);
                    // Change events stay suspended until the finally block, so the many per-line
                    // writes below do not fire notifications one by one.
                    PozadavkyNaProdukt.SuspendChangedEvents();
                    if (Schvaleno)
                    {
                        if (polproNacteni.Any())
                        {
                            // Each candidate is keyed by the negated hash code of its line object,
                            // starting at 0.0. The same negation is used when reading back, so
                            // keys on both sides must be built the same way.
                            var kdisp = polproNacteni.ToDictionary(x => -x.GetHashCode(), x => 0.0);
                            if (await hlav.vychystej2(kdisp, polproNacteni.ToArray()))
                            {
                                foreach (var item in PozadavkyNaProdukt)
                                {
                                    // Only stock lines with a positive confirmed quantity get a
                                    // computed value. Every other line, including non-stock ones,
                                    // is reset to null.
                                    if ((item.Produkt?.JeSkladovaPolozka ?? false) && item.PotvrzeneMnozstvi > 0)
                                    {
                                        if (kdisp.TryGetValue(-item.GetHashCode(), out double novanevycerpatelna))
                                        {
                                            item.KdispoziciNapoctene = novanevycerpatelna;
                                            // With the mobile warehouse flag, each line is marked,
                                            // and validation reacts to the change, except for set
                                            // breakdown lines, which are handled in the set pass
                                            // below.
                                            if (mobilniskladnik)
                                            {
                                                item.MobilniSkladnik = true;
                                                if( !item.JeRozpisSady)
                                                {
                                                    validace?.PriZmeneMobilnihoSkladniku(item);
                                                }
                                             
                                            }
                                        }
                                    }
                                    else
                                    {
                                        item.KdispoziciNapoctene = null;
                                    }
                                }
                                // A set line's availability comes from its components. The
                                // scarcest component ratio (available divided by confirmed) limits
                                // both the set and every component.
                                foreach (var pp in PozadavkyNaProdukt.Where(x => x.JeSada))
                                {
                                    var polepotomku = PozadavkyNaProdukt.Where(x => x.RadekSady == pp && pp != x);
                                    // The pass applies only when every component has a computed
                                    // value and a non-zero confirmed quantity, which also keeps
                                    // the division below off zero.
                                    if (polepotomku.Any() && polepotomku.All(x => x.KdispoziciNapoctene != null && x.PotvrzeneMnozstvi != 0))
                                    {
                                        var minimum = polepotomku.Min(x => x.KdispoziciNapoctene.Value / (x.PotvrzeneMnozstvi));
                                        // Example: component A confirmed 2, available 3, ratio
                                        // 1.5; component B confirmed 4, available 2, ratio 0.5;
                                        // minimum 0.5. A set confirmed at 6 gets floor(0.5*6)=3. A
                                        // gets floor(0.5*2)=1 and B gets floor(0.5*4)=2. Only the
                                        // set's ratio is capped at 1.
                                        pp.KdispoziciNapoctene = Math.Floor(Math.Min(minimum, 1) * pp.PotvrzeneMnozstvi);
                                        foreach (var item2 in polepotomku)
                                        {
                                            item2.KdispoziciNapoctene = Math.Floor(minimum * item2.PotvrzeneMnozstvi);
                                            if (mobilniskladnik)
                                            {
                                                item2.MobilniSkladnik = true;
                                                validace?.PriZmeneMobilnihoSkladniku(item2);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        foreach (var item in PozadavkyNaProdukt)
                        {
                            item.KdispoziciNapoctene = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the error is logged and each line's dispatch quantity is
                    // cleared, instead of leaving values from a half-finished calculation.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                    foreach (var item in PozadavkyNaProdukt)
                    {
                        item.VyskladnitMnozstvi = null;
                    }
                }
                finally
                {
                    // Always runs: closes the wait window, resumes the suspended change events and
                    // clears the loading flag, even after an exception.
                    SupervisorCore.HideWaitForm();
                    PozadavkyNaProdukt.ResumeChangedEvents();
                    NacitamKDispozici = false;
                }
            }
        }

        /// <summary>
        /// Advance payments paid by card or in cash count with their full amount; others count only
        /// what has been paid. The in-memory getter mirrors the server-side alias.
        /// </summary>
        [AXBindable("Uhrazené zálohy")]
        [PersistentAlias("[<ZalohaVystavena>][Objednavka.Oid = ^.Oid].Sum(iif(ZpusobUhrady.JeUhradaHotoveKartou,Castka, CastkaUhrazeno))")]
        public decimal UhrazeneZalohy => Zalohy.Sum(x => x.ZpusobUhrady.JeUhradaHotoveKartou ? x.Castka : x.CastkaUhrazeno);

        /// <summary>
        /// The delivery-address-same flag is set on the target order before the base copy runs.
        /// </summary>
        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            if (doObjektu is ObjednavkaDosla)
            {
                var pom = doObjektu as ObjednavkaDosla;
                pom.DodaciAdresaShodna = DodaciAdresaShodna;
            }
            base.ZkopirujSe(doObjektu);
        }

        /// <summary>
        /// Stored through the _DatumOd field under the member name DatumDo2.
        /// </summary>
        [AXBindable("Kdy expedovat", Mask = "d")]
        [NeKopirovat]
        [Indexed]
        public DateTime? DatumDo2 { get => GetMemberValue<DateTime?>(nameof(DatumDo2), ref _DatumOd); set => SetMemberValue<DateTime?>(nameof(DatumDo2), value, ref _DatumOd); }

        [AXBindable("Validní")]
        [NeKopirovat]

        public bool Validni { get => GetMemberValue(nameof(Validni), ref _Validni); set => SetMemberValue(nameof(Validni), value, ref _Validni); }
        /// <summary>
        /// Share of the stock quantity already packed, subtracted from one. Example: 10 confirmed
        /// in total with 4 packed gives 1-4/10 = 0.6. An order with no confirmed stock quantity
        /// gives 0.
        /// </summary>
        [AXBindable("Komprese")]
        [PersistentAlias("iif(KolikJeCelkem=0,0,1-(KolikJeNapodlaze/KolikJeCelkem))")]
        public double Komprese => this.AXEvaluateAlias<double>(nameof(Komprese));

        /// <summary>
        /// Packed quantity counts per line only up to the confirmed quantity, so overpacking one
        /// line cannot raise the total. The sum is rounded to three decimals.
        /// </summary>
        [AXBindable(nameof(KolikJeNapodlaze))]
        [PersistentAlias("Round(PozadavkyNaProdukt[Produkt.JeSkladovaPolozka].Sum(Min(PotvrzeneMnozstvi,NabaleneMnozstvi)),3)")]
        public double KolikJeNapodlaze => this.AXEvaluateAlias<double>(nameof(KolikJeNapodlaze));

        [AXBindable(nameof(KolikJeCelkem))]
        [PersistentAlias("Round(PozadavkyNaProdukt[Produkt.JeSkladovaPolozka].sum(PotvrzeneMnozstvi),3)")]
        public double KolikJeCelkem => this.AXEvaluateAlias<double>(nameof(KolikJeCelkem));

        [AXBindable("Datum vyzvání k odběru")]
        public DateTime? DatumVyzvaniKOdberu { get => GetMemberValue<DateTime?>(nameof(DatumVyzvaniKOdberu), ref _DatumVyzvaniKOdberu); set => SetMemberValue<DateTime?>(nameof(DatumVyzvaniKOdberu), value, ref _DatumVyzvaniKOdberu); }

        protected override void OnSaving()
        {
            base.OnSaving();
        }

        /// <summary>
        /// Maintenance routine over all advance invoices. It sets rounding to two decimals for EUR
        /// and zero otherwise. If the linked order has a payment method, the invoice and its ledger
        /// item get that method when it is a card payment, or else the first non-COD transfer
        /// method.
        /// </summary>
        [GodFunction]
        public static void OpravObjednavkyGalreRelzalohy()
        {
            using (var sess = new DatovyProstor<ObjednavkaDosla>())
            {
                // The first transfer method that is not cash on delivery. If none exists this is
                // null, and orders without card payment then get a null method.
                var pp = sess.Query<ZpusobUhrady>().FirstOrDefault(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem && x.JeDobirka != true);
                foreach (var item in sess.Query<ZalohaVystavena>())
                {
                    item.DesetinnychMistZaokrohleni = item.Mena?.Kod == "EUR" ? 2 : 0;
                    var zu = item.Objednavka?.ZpusobUhrady;
                    if (zu != null)
                    {
                        zu = zu.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou ? zu : pp;
                        item.ZpusobUhrady = zu;
                        item.PolozkaSalda.ZpusobUhrady = zu;
                    }
                }
                // A failed save is shown to the user rather than thrown.
                if (!sess.Save(true))
                {
                    SupervisorCore.ShowException(sess.Exception);
                }
            }
        }


        [AXBindable("Stav")]
        [NeKopirovat]
        public StavObjednavkyDosle Stav { get => GetMemberValue(nameof(Stav), ref _Stav); set => SetMemberValue(nameof(Stav), value, ref _Stav); }

        /// <summary>
        /// Reads -1 when no state is set. Writing Neurčeno clears the state. Writing any other
        /// value picks the first state record with that system state and leaves Stav unchanged when
        /// none exists.
        /// </summary>
        [AXBindable("Systémový stav")]
        [PersistentAlias("Iif(Stav is null,-1,Stav.SystemovyStav)")]
        public SystemoveStavyObjednavkyEnum SystemovyStav
        {
            get => this.AXEvaluateAlias<SystemoveStavyObjednavkyEnum>(nameof(SystemovyStav));
            set
            {
                if (value == SystemoveStavyObjednavkyEnum.Neurčeno)
                {
                    Stav = null;
                    return;
                }
                var stav = Session.Query<StavObjednavkyDosle>().FirstOrDefault(x => x.SystemovyStav == value);
                if (stav != null)
                {
                    Stav = stav;
                    // Cached alias values are reset so properties derived from the state are
                    // recalculated after the change.
                    ResetCachedValues();
                }
            }
        }

        /// <summary>
        /// Sets the state whose code matches and returns it. When no code matches it returns null
        /// and leaves the current state unchanged.
        /// </summary>
        public StavObjednavkyDosle NastavStavPodleKodu(string kodStavu)
        {
            var stav = Session.Query<StavObjednavkyDosle>().FirstOrDefault(x => x.Kod == kodStavu);
            if(stav != null)
            {
                Stav = stav;
                ResetCachedValues();
            }
            return stav;
        }

        /// <summary>
        /// Date of the most recent workflow step in the "Vybaveno" state. The alias takes the
        /// maximum date on the server, and the getter takes the last match after sorting by date.
        /// </summary>
        [AXBindable("Vybaveno2", Mask = "dd.MM.yyyy HH:mm")]
        [PersistentAlias("[<PrubehInstanceWorkFlow>][Instance.Objekt.GUID = ^.GUID.GUID and Stav = 'Vybaveno'].Max(Datum)")]
        public DateTime? Vybaveno2 => GUID.PrubehProcesu.OrderBy(x=>x.Datum).LastOrDefault(x=>x.Stav == "Vybaveno")?.Datum;

        /// <summary>
        /// Detailed keyword lists also carry the numbers of all advance invoices, so the order can
        /// be found by them.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var pom = base.DejObjektyKlicovychSlov(detailni);
            if (detailni)
            {
                pom.AddRange(Zalohy.Select(x => (object)x.Cislo).ToArray());
            }
            return pom;
        }

        [AXBindable("Vybaveno", Mask = "dd.MM.yyyy HH:mm")]
        public DateTime? Vybaveno { get => GetMemberValue(nameof(Vybaveno), ref _Vybaveno); set => SetMemberValue(nameof(Vybaveno), value, ref _Vybaveno); }

        [AXBindable("Posouzení")]
        [NeKopirovat]
        public Alvilia.Aplikace.PosouzeniObjednavkyDosleEnum Posouzeni { get => GetMemberValue(nameof(Posouzeni), ref _Posouzeni); set => SetMemberValue(nameof(Posouzeni), value, ref _Posouzeni); }

        [Association("OD-ZV")]
        [NeKopirovat]
        [AXBindable("Zálohy")]
        public XPCollection<ZalohaVystavena> Zalohy => GetCollection<ZalohaVystavena>(nameof(Zalohy));

        /// <summary>
        /// Picks the advance invoice with the highest Oid among those linked to this order.
        /// VyrobniPrikaz and Prevodka below use the same pattern.
        /// </summary>
        [AXBindable("Zálohová faktura")]
        [PersistentAlias("[<ZalohaVystavena>][Oid = [<ZalohaVystavena>][Objednavka.Oid=^.^.Oid].Max(Oid)].Single()")]
        public ZalohaVystavena ZalohovaFaktura => this.AXEvaluateAliasCached<ZalohaVystavena>(nameof(ZalohovaFaktura));

        [AXBindable("Výrobní příkaz")]
        [PersistentAlias("[<VyrobniPrikaz>][Oid = [<VyrobniPrikaz>][ObjednavkaDosla.Oid=^.^.Oid].Max(Oid)].Single()")]
        public VyrobniPrikaz VyrobniPrikaz => this.AXEvaluateAliasCached<VyrobniPrikaz>(nameof(VyrobniPrikaz));

        [AXBindable("Převodka")]
        [PersistentAlias("[<Prevodka>][Oid = [<Prevodka>][ObjednavkaDosla.Oid=^.^.Oid].Max(Oid)].Single()")]
        public Prevodka Prevodka => this.AXEvaluateAliasCached<Prevodka>(nameof(Prevodka));

        /// <summary>
        /// Maximum taken over the ThisString text, so the choice follows string ordering, not
        /// creation order.
        /// </summary>
        [AXBindable("Zálohová fakt.")]
        [PersistentAlias("[<ZalohaVystavena>][Objednavka.Oid=^.Oid].Max(ThisString)")]
        public ZalohaVystavena ZalohovaFakturaThisString => this.AXEvaluateAliasCached<ZalohaVystavena>(nameof(ZalohovaFakturaThisString));

        /// <summary>
        /// Delivery note with the highest Oid among the documents of product movements whose
        /// request line belongs to this order.
        /// </summary>
        [AXBindable("Posl. DL")]
        [PersistentAlias("[<DodaciList>][Oid = [<PohybProduktu>][Pozadavek.Doklad.Oid=^.^.Oid].Max(Doklad.Oid)].Single()")]
        public Alvilia.Aplikace.DodaciList PoslDodaciList => this.AXEvaluateAliasCached<DodaciList>(nameof(PoslDodaciList));

        [AXBindable("Objednávka vystavená", ShortDisplayName = "Objednávka")]
        [NeKopirovat]
        public ObjednavkaVystavena ObjednavkaVystavena { get => GetMemberValue(nameof(ObjednavkaVystavena), ref _ObjednavkaVystavena); set => SetMemberValue(nameof(ObjednavkaVystavena), value, ref _ObjednavkaVystavena); }

        /// <summary>
        /// Sets each line's reserved quantity and appends a tab-indented message to chyby for each
        /// line with no product. pocetTab 2, for example, prefixes each message with two tabs.
        /// Returns false when there is no stock line at all. Otherwise it returns true for partial
        /// reservation, and false for full reservation when any line lacked a product.
        /// </summary>
        public bool RezervujProdukty(ref string chyby, int pocetTab = 0, bool castecnaRezervace = true)
        {
            bool b = true;
            int pocet = 0;
            var tabulatory = "";
            for (int i = 0; i < pocetTab; i++)
            {
                tabulatory += "\t";
            }
            foreach (var item in PozadavkyNaProdukt)
            {
                if (item.Produkt == null)
                {
                    chyby += tabulatory + string.Format("Nezadán produkt na řádku č. {0}", item.CisloRadku) + Environment.NewLine;
                    b = false;
                    continue;
                }
                if (item.Produkt.JeSkladovaPolozka)
                {
                    var objednavkaSablona = Sablona as SablonaObjednavkaDosla;
                    // A template that reserves ordered quantity uses the confirmed quantity after
                    // approval and the ordered quantity before it.
                    if(objednavkaSablona!=null && objednavkaSablona.RezervovatObjednaneMnozstvi)
                    {
                        item.RezervaceMnozstvi = (Schvaleno ? item.PotvrzeneMnozstvi : item.Mnozstvi);
                    }
                    else
                    {
                        // Without that template option, an unconfirmed line is first confirmed at
                        // its ordered quantity, and the confirmed quantity is then reserved.
                        if (item.PotvrzeneMnozstvi == 0)
                        {
                            item.PotvrzeneMnozstvi = item.Mnozstvi;
                        }
                        item.RezervaceMnozstvi = item.PotvrzeneMnozstvi;
                    }
                    
                    pocet++;
                    continue;
                }
                else
                {
                    // Non-stock lines never hold a reservation.
                    item.RezervaceMnozstvi = 0;
                }
            }
            if (pocet == 0)
            {
                return false;
            }
            if (castecnaRezervace)
            {
                return true;
            }
            return b;
        }

        /// <summary>
        /// Marks the order approved and confirms every unconfirmed line at its ordered quantity,
        /// with two set-related exceptions. It returns true in every case.
        /// </summary>
        public bool Schvalit(ref string chyby)
        {
            Schvaleni = SchvaleniDokladuEnum.Schváleno;
            foreach (var item in PozadavkyNaProdukt)
            {
                if (item.PotvrzeneMnozstvi == 0)
                {
                    // Lines under a set whose product has set items stay unconfirmed when they are
                    // breakdown lines. Lines under a set whose product has none stay unconfirmed
                    // when they are sets themselves.
                    if (item.RadekSady != null)
                    {
                        if (item.RadekSady.Produkt?.PolozkyVSade.Any() ?? false)
                        {
                            if (item.JeRozpisSady)
                            {
                                continue;
                            }
                        }
                        else if (item.JeSada)
                        {
                            continue;
                        }
                    }
                    item.PotvrzeneMnozstvi = item.Mnozstvi;
                }
            }
            return true;
        }

        /// <summary>
        /// Sending the order back clears its state through the SystemovyStav setter and always
        /// reports success.
        /// </summary>
        public bool Prepracovat(ref string chyby)
        {
            bool b = true;
            SystemovyStav = SystemoveStavyObjednavkyEnum.Neurčeno;
            return b;
        }

        /// <summary>
        /// Open stock quantity: lines that are undelivered and not closed. Most aggregates below
        /// filter with the same condition.
        /// </summary>
        [AXBindable("Objednáno")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno].Sum(Mnozstvi)")]
        public double Mnozstvi => this.AXEvaluateAlias<double>(nameof(Mnozstvi));

        [AXBindable("Váha")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka].Sum(Mnozstvi*Produkt.VahaKg)")]
        public double Vaha => this.AXEvaluateAlias<double>(nameof(Vaha));

        [AXBindable("Rezervováno")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno].Sum(RezervaceMnozstvi)")]
        public double RezervaceMnozstvi => this.AXEvaluateAlias<double>(nameof(RezervaceMnozstvi));

        /// <summary>
        /// Each line counts its free stock plus its own reservation, capped at its ordered
        /// quantity. Example: ordered 5, free 2, reserved 1 gives 3.
        /// </summary>
        [AXBindable("K dispozici")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno].Sum(Min(KDispozici2+RezervaceMnozstvi,Mnozstvi))")]
        public double KDispozici => this.AXEvaluateAlias<double>(nameof(KDispozici));

        [AXBindable("K dispozici v %")]
        [PersistentAlias("Iif(Mnozstvi = 0, null,PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno].Sum(Min(KDispozici2+RezervaceMnozstvi,Mnozstvi))/Mnozstvi)")]
        public double JakMocJeKDispozici => this.AXEvaluateAlias<double>(nameof(JakMocJeKDispozici));

        /// <summary>
        /// Counts open lines whose ordered quantity exceeds the company-wide available stock alone,
        /// without adding the line's reservation.
        /// </summary>
        [AXBindable("Chybí položek")]
        [PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno and Mnozstvi>0 and Mnozstvi>KDispoziciFirma2].Count())")]
        public int KolikPolozekCeka => this.AXEvaluateAlias<int>(nameof(KolikPolozekCeka));


        [AXBindable("Zbývá položek", ShortDisplayName = "Zbývá")]
        [PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno and Mnozstvi>0].Count())")]
        public int PolozekZbyva => this.AXEvaluateAlias<int>(nameof(PolozekZbyva));

        [AXBindable("Lze dodat položek", ShortDisplayName = "Lze dodat")]
        [PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno and Mnozstvi>0 and Mnozstvi<=KDispozici2+RezervaceMnozstvi].Count())")]
        public int PolozekLzeDodat => this.AXEvaluateAlias<int>(nameof(PolozekLzeDodat));

        /// <summary>
        /// Unlike KolikPolozekCeka, the line's own reservation is added to company stock before
        /// comparing.
        /// </summary>
        [AXBindable("Nelze dodat položek", ShortDisplayName = "Chybí")]
        [PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno and Mnozstvi>0 and Mnozstvi>KDispoziciFirma2+RezervaceMnozstvi].Count())")]
        public int PolozekNelzeDodat => this.AXEvaluateAlias<int>(nameof(PolozekNelzeDodat));

        /// <summary>
        /// Counts lines that stock could cover by themselves but whose total reservation demand
        /// across orders exceeds company stock.
        /// </summary>
        [AXBindable("Více objednávek", ShortDisplayName = "Více")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is null and not Uzavreno and PotvrzeneMnozstvi<=KDispoziciFirma2 and KRezervaciCelkem>KDispoziciFirma2].Count()")]
        public int PolozekObjednavkyNadZustatek => this.AXEvaluateAlias<int>(nameof(PolozekObjednavkyNadZustatek));

        [AXBindable("Dodáno řádků")]
        [PersistentAlias("PozadavkyNaProdukt[DodanoRadek is not null].Count()")]
        public int PolozekRadku => this.AXEvaluateAlias<int>(nameof(PolozekRadku));

        [AXBindable("Dodáno položek")]
        [PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is not null].Count())")]
        public int PolozekDodano => this.AXEvaluateAlias<int>(nameof(PolozekDodano));

        [AXBindable("Dodáno množství", ShortDisplayName = "Dodáno")]
        [PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka].Sum(DodanoMnozstvi)")]
        public double DodanoMnozstvi => this.AXEvaluateAlias<double>(nameof(DodanoMnozstvi));


        [AXBindable("Je na příjmu", ShortDisplayName = "Příjem")]
        [PersistentAlias("[<PredPohybProduktu>][Doklad = ^.Oid and Lokace.JePrijem].Exists()")]
        public bool JeNaPrijmu => this.AXEvaluateAlias<bool>(nameof(JeNaPrijmu));


        [AXBindable("FV až po doručení?")]
        public bool FakturaceAzPoDoruceni { get => GetMemberValue(nameof(FakturaceAzPoDoruceni), ref _FakturaceAzPoDoruceni); set => SetMemberValue(nameof(FakturaceAzPoDoruceni), value, ref _FakturaceAzPoDoruceni); }


        [AXBindable("Pořízení šablonou?")]
        public bool PouzitSablonuRadku { get => GetMemberValue(nameof(PouzitSablonuRadku), ref _PouzitSablonuRadku); set => SetMemberValue(nameof(PouzitSablonuRadku), value, ref _PouzitSablonuRadku); }

        private AxBulkObservableCollection<RadekSablonyCursor> _RadkySablony;

        /// <summary>
        /// Created empty on first access and kept for the object's lifetime. It is not persisted.
        /// </summary>
        [AXBindable("Řádky šablony")]
        public AxBulkObservableCollection<RadekSablonyCursor> RadkySablony { get { if (_RadkySablony == null) { _RadkySablony = new AxBulkObservableCollection<RadekSablonyCursor>(); }; return _RadkySablony; } }

        /// <summary>
        /// One row of the template entry grid. Changing Cena or Mnozstvi to a new value creates,
        /// updates or deletes the matching order line; writing an unchanged value does nothing.
        /// </summary>
        public class RadekSablonyCursor
        {
            private decimal _cena;
            public decimal Cena { get => _cena; set {

                    if (_cena == value)
                    {
                        return;
                    }

                    _cena = value; 
                    synchronizujPozadavekPodleSablony(this);
                } }
            public decimal CenaA { get; set; }
            private double? _mnozstvi;
            public double? Mnozstvi { get => _mnozstvi; set {
                   
                    if(_mnozstvi == value)
                    {
                        return;
                    }
                    _mnozstvi = value;
                    
                    if (_mnozstvi is double || _mnozstvi == null)
                    {
                        synchronizujPozadavekPodleSablony(this);
                    }
                    
                } }

            public ObjednavkaDosla Objednavka { get; set; }
            public Produkt Produkt { get; set; }
            public Jednotka Jednotka2 { get; set; }
            public double Limit { get; set; }

            public PozadavekNaProdukt Pozadavek { get; set; }

            public string KlicRazeni { get; set; }

            /// <summary>
            /// Looks up the row's linked line, falling back to the first line with the same product
            /// and unit. A non-zero quantity with no line creates one. A null or zero quantity
            /// deletes the line and unlinks it. Otherwise the quantity is converted from the row's
            /// unit into the line's unit.
            /// </summary>
            private void synchronizujPozadavekPodleSablony(RadekSablonyCursor data)
            {
                if(Objednavka is not null)
                {
                    // While the order's suspension flag is set, edits to template rows leave the
                    // order lines untouched.
                    if (Objednavka.pozastavitSynchronizaciSablony)
                    {
                        return;
                    }
                    Objednavka.ForceObjectValidation();
                    var pp = data.Pozadavek;
                    // A deleted linked line is treated as missing, so the lookup by product and
                    // unit runs again.
                    if (pp == null || pp.IsDeleted)
                    {
                        pp = Objednavka.PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt != null && x.Jednotka2 != null && x.Produkt.Oid == data.Produkt.Oid && x.Jednotka2.Oid == data.Jednotka2.Oid);
                    }
                    if (pp == null)
                    {
                        if ((data.Mnozstvi != null) && (data.Mnozstvi != 0))
                        {
                            pp = new PozadavekNaProdukt(Objednavka.Session);
                            Objednavka.PozadavkyNaProdukt.Add(pp);
                            pp.Produkt = Produkt;
                            pp.Jednotka2 = Jednotka2;
                        }
                    }
                    data.Pozadavek = pp;
                    if (pp != null)
                    {
                        if ((data.Mnozstvi == null) || (data.Mnozstvi == 0))
                        {
                            data.Pozadavek.Delete();
                            data.Pozadavek = null;
                        }
                        else
                        {
                            pp.Mnozstvi = Jednotka.PrepoctiJednotky(Jednotka2, pp.Jednotka, data.Mnozstvi.GetValueOrDefault());
                            // The template price replaces the line price only when the line
                            // already has a positive price.
                            if (pp.CenaVynos > 0)
                            {
                                pp.CenaVynos = data.Cena;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whether one of the orders still has a line to dispatch: an issue line with a product that is
        /// neither closed nor delivered.
        /// </summary>
        public static bool ExistujeRadekKVybaveni(IEnumerable<ObjednavkaDosla> objednavky, Session session)
        {
            // Null entries are skipped. An empty or all-null input gives no ids, so the query
            // answers false.
            var oids = objednavky.Where(x => x != null).Select(x => x.Oid).ToArray();
            return session.Query<PozadavekNaProdukt>().Any(x => oids.Contains(x.Doklad.Oid) && x.Produkt != null
                && x.Strana == DruhPrijemVydejEnum.Výdej && !x.Uzavreno && x.DodanoRadek == null);
        }

        /// <summary>
        /// Oids of the open orders whose lines can be dispatched now from stock, as the picking planner
        /// (<see cref="RizenySkladState.VychystejZkouska"/>) plans them: from warehouse sklad (all warehouses when
        /// vsechnySklady or no warehouse is given); pouzeVlastni keeps to the warehouse's own orders, otherwise
        /// transport orders may be planned from it too. The transfer plan (prevody, naSklad, varianta) and the
        /// location filter (bezLokaci) are not filled in by this planner.
        /// </summary>
        /// <summary>
        /// Oids of the open issue lines of received orders (not closed, not delivered, not yet ordered from a supplier)
        /// of stock products whose confirmed quantity exceeds what is available on the line's warehouse.
        /// </summary>
        public static int[] DejPozadavkyKObjednani()
        {
            // The result is materialized with ToArray before the session is disposed.
            using (var session = SupervisorCore.GetSession())
            {
                return session.Query<ObjednavkaDosla>().SelectMany(x => x.PozadavkyNaProdukt)
                    .Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && !x.Uzavreno && x.DodanoRadek == null && x.ObjednanoRadek == null
                        && x.Produkt != null && x.Produkt.JeSkladovaPolozka && x.PotvrzeneMnozstvi > x.KDispozici)
                    .Select(x => x.Oid).ToArray();
            }
        }

        public static int[] DejObjednavkyKVybaveni(int? sklad, Dictionary<int, Tuple<double, double>> prevody = null, int? naSklad = null, bool pouzeVlastni = false, bool vsechnySklady = false, bool bezLokaci = false, Vydejka.PrevodMeziSkladyEnum varianta = Vydejka.PrevodMeziSkladyEnum.Vše)
        {
            RizenySkladState rizenySklad = new RizenySkladState();
            // A null warehouse list asks the planner for all warehouses.
            int[] sklady = vsechnySklady || sklad == null ? null : new[] { sklad.Value };
            int[] objednavky = rizenySklad.VychystejZkouska(sklady, !pouzeVlastni, true, null, true).ToArray();
            // The planner reports failure through PosledniChyba rather than by throwing, so it is
            // checked after the call and rethrown with it as the inner exception.
            if (rizenySklad.PosledniChyba != null)
                throw new InvalidOperationException("Rozvrh vychystání se nepodařilo spočítat.", rizenySklad.PosledniChyba);
            return objednavky;
        }

        /// <summary>
        /// Sends the pickup notice by each channel the template allows; both channels are on when
        /// there is no template. The email goes out before the SMS is attempted, so an SMS failure
        /// throws after the email was already sent. The first notice date is kept on repeats. The
        /// state is then cleared and validation forced.
        /// </summary>
        public void OdesliVyzvuKVyzvednuti()
        {
            var odesilatEmail = Sablona?.OdesilatVyzvuEmailem ?? true;
            var odesilatSms = Sablona?.OdesilatVyzvuSMS ?? true;
            if (!odesilatEmail && !odesilatSms)
            {
                throw new InvalidOperationException("Na šabloně objednávky není povolen žádný komunikační kanál pro výzvu k odběru.");
            }

            if (odesilatEmail)
            {
                // Uses the template's email body report when set, otherwise "emailVyzvaKPrevzeti".
                // The subject is built from the order number.
                OdesliEmail<ObjednavkaDosla>(this, Sablona?.ReportTeloEmailu2?.Name ?? "emailVyzvaKPrevzeti", null, x => "Vaše objednávka č. " + x.HS_Obj);
            }

            if (odesilatSms && OdesliSms<ObjednavkaDosla>(this, "smsVyzvaKPrevzeti") == null)
            {
                throw new InvalidOperationException("SMS výzvu k odběru se nepodařilo vytvořit. Zkontrolujte kontaktní telefon objednávky a nastavení SMS brány.");
            }

            if (!DatumVyzvaniKOdberu.HasValue)
            {
                DatumVyzvaniKOdberu = DateTime.Now;
            }
            Stav = null;
            ForceObjectValidation();
        }

        /// <summary>
        /// Sums line amounts into the document totals. With prices including VAT, net and VAT come
        /// from per-line values. Otherwise VAT is computed per rate on each rate's summed base.
        /// Rounding is the difference between the total rounded to the document's places and the
        /// exact total.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            CastkaPoSleve = PozadavkyNaProdukt.Sum(p => p.CastkaVynos);
            CastkaPredSlevou = PozadavkyNaProdukt.Sum(p => p.CastkaPredSlevou);
            if (JsouCenySDPH)
            {
                CastkaBezDPH = PozadavkyNaProdukt.Sum(p => p.CastkaBezDph);
                CastkaDPH = PozadavkyNaProdukt.Sum(p => p.CastkaSDph - p.CastkaBezDph);
            }
            else
            {
                CastkaBezDPH = PozadavkyNaProdukt.Sum(x => x.CastkaVynos);
                decimal pomdph = 0;
                foreach (var item in PozadavkyNaProdukt.GroupBy(x => x.SkupinaDPH?.Sazba??0).Select(x => new { sazba = x.Key, zaklad = x.Sum(y => y.CastkaVynos) }))
                {
                    // Each rate's VAT is rounded to two decimals before adding. Example: base
                    // 100.05 at 21 gives 21.0105, rounded to 21.01.
                    pomdph += (item.zaklad * System.Convert.ToDecimal(item.sazba) / 100).Round(2);
                }
                CastkaDPH = pomdph;
            }
            var celkem = CastkaBezDPH + CastkaDPH;
            // Example: total 121.01 with zero decimal places gives 121 - 121.01 = -0.01.
            CastkaZaokrouhleni = (celkem).Round(DesetinnychMistZaokrohleni) - celkem;
            // When this order is the internal order of a service job, the job's totals are
            // recalculated as well.
            if (Zakazka is ServisniZakazka zakazka && zakazka.VnitroObjednavka == this)
            {
                zakazka.PrepoctiServisniZakazku();
            }
        }

        /// <summary>
        /// Adds one line per open offer row from the chosen offers, in row-number order across all
        /// of them. The first row copies header data from its offer. textChyby holds only the last
        /// message written.
        /// </summary>
        public void NactiNabidky(IEnumerable<int> KliceNabidekKNacteni, ref string textChyby)
        {
            DUZP = DateTime.MinValue;
            bool prvni = true;
            // Rows already dispatched are skipped, as are rows with neither a product nor a
            // positive quantity.
            foreach (var radek in Session.Query<RadekNabidky>().Where(x => KliceNabidekKNacteni.Contains(x.Nabidka.Oid) && !x.Vybaveno && (x.Produkt != null || x.Mnozstvi > 0))
                .OrderBy(x => x.CisloRadku))
            {
                // Header data is taken from the first row, and from every row while the order
                // still has no legal subject.
                if (PravniSubjekt == null || prvni)
                {
                    var nab = radek.Nabidka;
                    if (nab != null)
                    {
                        Subjekt = nab.Subjekt;
                        PravniSubjektJmeno = nab.PravniSubjektJmeno;
                        PravniSubjektJmeno2 = nab.PravniSubjektJmeno2;
                        ProvozovnaJmeno = nab.ProvozovnaJmeno;
                        ZkopirujSidloZ(nab);
                        Mena = nab.Mena;
                        PrenesenaDanovaPovinnost = nab.PrenesenaDanovaPovinnost;
                        if (nab.DodaciAdresaShodna)
                        {
                            DodaciAdresaShodna = true;
                        }
                        else
                        {
                            DodaciAdresaShodna = false;
                            ProvozovnaAdresa.Adresat1 = nab.ProvozovnaAdresa.Adresat1;
                            ProvozovnaAdresa.Adresat2 = nab.ProvozovnaAdresa.Adresat2;
                            ProvozovnaAdresa.Ulice = nab.ProvozovnaAdresa.Ulice;
                            ProvozovnaAdresa.PSC = nab.ProvozovnaAdresa.PSC;
                            ProvozovnaAdresa.Obec = nab.ProvozovnaAdresa.Obec;
                            ProvozovnaAdresa.Zeme = nab.ProvozovnaAdresa.Zeme;
                        }
                        Cenik = nab.Cenik;
                        ZpusobDodani = nab.ZpusobDodani;
                        ZpusobUhrady = nab.ZpusobUhrady;
                        ProvozovnaKontaktniOsoba = nab.ProvozovnaKontaktniOsoba;
                        ProvozovnaKontaktniEmail = nab.ProvozovnaKontaktniEmail;
                        ProvozovnaKontaktniJmeno = nab.ProvozovnaKontaktniJmeno;
                        ProvozovnaKontaktniTelefon = nab.ProvozovnaKontaktniTelefon;
                        if (nab.ZpusobUhrady != null)
                        { ZpusobUhrady = nab.ZpusobUhrady; }
                        if (nab.ZpusobDodani != null)
                        { ZpusobDodani = nab.ZpusobDodani; }
                        if (nab.Zakazka != null)
                        {
                            Zakazka = nab.Zakazka;
                        }
                    }
                }
                else
                {
                    // A later row whose offer has a different legal subject is reported and not
                    // added.
                    if (PravniSubjekt != radek.Nabidka.PravniSubjekt)
                    {
                        textChyby = string.Format("U objednávky {0} je jiný odběratel", radek.Nabidka);
                        continue;
                    }
                }
                // The first row sets the VAT price mode. A later mismatch is reported, but the row
                // is still added.
                if (JsouCenySDPH != radek.Nabidka.JsouCenySDPH)
                {
                    if (prvni)
                    {
                        JsouCenySDPH = radek.Nabidka.JsouCenySDPH;
                    }
                    else
                    {
                        textChyby = "Rozdílné způsoby výpočtu DPH";
                    }
                }
                prvni = false;
                PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(Session);
                PozadavkyNaProdukt.Add(pozadavek);
                pozadavek.Produkt = radek.Produkt;
                pozadavek.Text1 = radek.Text1;
                pozadavek.Text2 = radek.Text2;
                pozadavek.RadekNabidky = radek;
                pozadavek.Pozadovano = radek.Mnozstvi;
                // For one licence owner identifier only the requested quantity is copied; every
                // other owner also gets the ordered quantity.
                if ("25860968" != SupervisorKlasikCore.IcoMajiteleLicence)
                {
                    pozadavek.Mnozstvi = radek.Mnozstvi;
                }

                pozadavek.CenaVynos = radek.Cena;
                pozadavek.Sleva = radek.Sleva;
                pozadavek.Sleva2 = radek.Sleva2;
                pozadavek.Serie = radek.Serie;
                pozadavek.Poznamka = radek.Poznamka;
                pozadavek.PredmetPlneniDPH = radek.PredmetPlneniDPH;
                // The configuration is copied into a new object so the order line does not share
                // it with the offer row.
                if (radek.Konfigurace != null)
                {
                    pozadavek.Konfigurace = new Konfigurace(Session);
                    pozadavek.Konfigurace.Konfigurator = radek.Konfigurace.Konfigurator;
                    PolozkaKonfigurace.ZkopirujKonfiguraci(radek.Konfigurace, pozadavek.Konfigurace, false);
                }
            }
        }

        /// <summary>
        /// When true, edits in RadkySablony rows change no order lines.
        /// </summary>
        public bool pozastavitSynchronizaciSablony;

        /// <summary>
        /// Creates a full-amount advance invoice only for card or advance payment methods, and only
        /// when the template names an advance invoice series.
        /// </summary>
        public bool PridejZalohuPodlePotreby()
        {
            var sablona = Sablona as SablonaObjednavkaDosla;

            if (sablona != null && string.IsNullOrWhiteSpace(sablona.KodRadyZVHodnota) == false && ZpusobUhrady != null)
            {
                if (ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou || ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha)
                {
                    return PridejZalohuNaCelouCastku();
                }
            }

            return false;
        }


        /// <summary>
        /// Creates an advance invoice in the template's series for the accounting year of the order
        /// date and fills it from this order. Returns false when there is no template series code,
        /// no payment method, no series for that year, or loading from the order fails. Returns
        /// true otherwise, including when Poridit produces no document.
        /// </summary>
        public bool PridejZalohuNaCelouCastku()
        {
            var sablona = Sablona as SablonaObjednavkaDosla;

            if (sablona != null && string.IsNullOrWhiteSpace(sablona.KodRadyZVHodnota) == false && ZpusobUhrady != null)
            {
                string chyby = null;

                DatovyProstor?.PridejValidacniLogiku(typeof(ZalohaVystavena));

                var rada = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(Datum, Session), sablona.KodRadyZVHodnota, Session);

                if (rada == null)
                {
                    return false;
                }

                var dokumentZaloha = Poridit<ZalohaVystavena>(rada);
                if (dokumentZaloha != null)
                {
                    // Card or cash payment carries over to the invoice; any other method is
                    // replaced by the first transfer method.
                    if (ZpusobUhrady.JeUhradaHotoveKartou)
                    {
                        dokumentZaloha.ZpusobUhrady = ZpusobUhrady;
                    }
                    else
                    {
                        dokumentZaloha.ZpusobUhrady = Session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem);
                    }

                    if (!dokumentZaloha.NactiPohybyZObjednavekDoslych(new[] { this }, ref chyby))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }


        #region Metody
        /// <summary>
        /// Cancels the order: every line not yet delivered is closed, and by default all advance
        /// invoice rows are deleted. Returns true in every case.
        /// </summary>
        public override bool Stornovat(ref string chyby, bool nulovatzalohy = true)
        {
            bool b = true;
            // An empty order gets one placeholder line labelled "Storno dokladu", so the cancelled
            // document still has a line.
            if (PozadavkyNaProdukt.Count == 0)
            {
                PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(Session);
                pozadavek.Text1 = "Storno dokladu";
                PozadavkyNaProdukt.Add(pozadavek);
            }
            foreach (var item in PozadavkyNaProdukt)
            {
                if (item.DodanoDoklad == null)
                {
                    item.Uzavreno = true;
                }
            }
            if (nulovatzalohy)
                foreach (var item in Zalohy)
                {
                    item.ForceObjectValidation();
                    item.Session.Delete(item.Radky);
                }
            JeDokoncen = false;
            return b;
        }
        #endregion
        /// <summary>
        /// When the line collection is copied, set breakdown lines are left out and the rest are
        /// taken in line-number order.
        /// </summary>
        protected override IEnumerable GetListToCopy(XPBaseCollection coll, XPMemberInfo info)
        {
            if (info.Name == nameof(PozadavkyNaProdukt))
            {
                if (coll is XPCollection<PozadavekNaProdukt> polozky)
                {
                    return polozky.Where(x => !x.JeRozpisSady).OrderBy(x => x.CisloRadku);
                }

            }
            return base.GetListToCopy(coll, info);
        }

        /// <summary>
        /// Resolves the e-shop delivery method: first the system's own method by code, then the
        /// e-shop mapping by code, then the mapping matched against the text. All comparisons
        /// ignore case.
        /// </summary>
        internal void UrciZpusobDodaniProEshop(Eshop eshop, string kod, string text, double? price)
        {

            kod = kod?.ToLower();
            var zpusob = kod == null ? null : Session.Query<ZpusobDodani>().Where(x => x.Kod.ToLower() == kod).FirstOrDefault();

            if (zpusob == null)
            {
                zpusob = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == kod?.ToLower() && x.ZpusobDodani != null)?.ZpusobDodani;
            }

            if (zpusob == null)
            {
                zpusob = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == text?.ToLower() && x.ZpusobDodani != null)?.ZpusobDodani;
            }

            if (zpusob != null)
            {
                ZpusobDodani = zpusob;
                if (zpusob.Produkt != null)
                {
                    // A charge line with quantity 1 is added only when the method has a product
                    // and the price is positive.
                    if (price != null && price > 0)
                    {
                        var pp = new PozadavekNaProdukt(Session) { Doklad = this };
                        pp.Produkt = zpusob.Produkt;
                        if (!string.IsNullOrWhiteSpace(text))
                            pp.Text1 = text;
                        pp.Mnozstvi = 1;
                        pp.CenaVynos = Convert.ToDecimal(price);
                    }
                }
            }
            else
            {
                // With no method found, a line is still added for the product mapped from the
                // e-shop code, which may be null. A null price becomes 0 through
                // Convert.ToDecimal.
                var kodproduktu = Session.Query<KodProduktuEshop>().Where(x => x.IDEshop.ToLower() == kod && x.Eshop.Oid == eshop.Oid).Select(x => x.Produkt).FirstOrDefault();
                var pp = new PozadavekNaProdukt(Session) { Doklad = this };
                pp.Produkt = kodproduktu;
                if (!string.IsNullOrWhiteSpace(text))
                    pp.Text1 = text;
                pp.Mnozstvi = 1;
                pp.CenaVynos = Convert.ToDecimal(price);

            }
        }

        /// <summary>
        /// Same lookup chain as for delivery. Card methods qualify only when their paid-by-card
        /// flag equals zaplaceno; other method types qualify regardless.
        /// </summary>
        internal void UrciZpusobUhradyProEshop(Eshop eshop, string kod, string text, decimal? price, bool zaplaceno)
        {
            kod = kod?.ToLower();
            var zpusob = kod == null ? null : Session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod.ToLower() == kod && (x.Typ != ZpusobUhrady.TypZpusobuUhradyEnum.Kartou || x.JeUhradaHotoveKartou == zaplaceno));
            if (zpusob == null)
            {
                zpusob = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == kod?.ToLower() && x.ZpusobUhrady != null && (x.ZpusobUhrady.Typ != ZpusobUhrady.TypZpusobuUhradyEnum.Kartou || x.ZpusobUhrady.JeUhradaHotoveKartou == zaplaceno))?.ZpusobUhrady;
            }
            if (zpusob == null)
            {
                zpusob = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == text?.ToLower() && x.ZpusobUhrady != null && (x.ZpusobUhrady.Typ != ZpusobUhrady.TypZpusobuUhradyEnum.Kartou || x.ZpusobUhrady.JeUhradaHotoveKartou == zaplaceno))?.ZpusobUhrady;
            }

            if (zpusob != null)
            {
                ZpusobUhrady = zpusob;
                // Any non-zero price, negative included, produces a charge. An existing line with
                // the method's product is reused rather than duplicated.
                if (zpusob.Produkt != null && price != null && price != 0)
                {
                    var pp = PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt != null && x.Produkt.Oid == zpusob.Produkt.Oid);

                    if (pp == null)
                    {
                        pp = new PozadavekNaProdukt(Session) { Doklad = this };
                    }

                    pp.Produkt = zpusob.Produkt;
                    if (!string.IsNullOrWhiteSpace(text))
                        pp.Text1 = text;
                    pp.Mnozstvi = 1;
                    pp.CenaVynos = price.Value;
                }
            }
            else
            {
                var kodproduktu = Session.Query<KodProduktuEshop>().Where(x => x.IDEshop.ToLower() == kod && x.Eshop.Oid == eshop.Oid).Select(x => x.Produkt).FirstOrDefault();
                var pp = new PozadavekNaProdukt(Session) { Doklad = this };
                pp.Produkt = kodproduktu;
                if (!string.IsNullOrWhiteSpace(text))
                    pp.Text1 = text;
                pp.Mnozstvi = 1;
                pp.CenaVynos = price??0;

            }
        }

        /// <summary>
        /// Re-derives the VAT group of each line not yet dispatched and writes a report into popis.
        /// Returns true only when at least one line's group changed.
        /// </summary>
        public bool AktualizujSkupinyDPH(ref string popis)
        {
            bool vysledek = false;
            popis = "";
            // One collection of VAT groups is loaded once and passed to every lookup.
            var skupinyDPH = new XPCollection<SkupinaDPH>(Session);
            foreach (var sk in PozadavkyNaProdukt.Where(x => !x.Vybaveno))
            {

                if (sk.Produkt == null)
                {
                    popis += $"řádek {sk.CisloRadku} - chybí produkt{Environment.NewLine}";
                }
                else
                {
                    var den = DatumDo ?? Datum;
                    // A date before year 2000 is treated as not set, and today's date is used
                    // instead.
                    if (den.Year < 2000)
                        den = DateTime.Today;
                    var novaSk = SkupinaDPH.DejSkupinuProdejPodleProduktu(sk.Produkt, PrenesenaDanovaPovinnost, MistoPlneni, RegistracekDPH, den, skupinyDPH, this);
                    if (novaSk == null)
                    {
                        popis += $"řádek {sk.CisloRadku} produkt{sk.Produkt} - skupina DPH neurčena{Environment.NewLine}";
                    }
                    else if (novaSk != sk.SkupinaDPH)
                    {
                        vysledek = true;
                        popis += $"řádek {sk.CisloRadku} produkt {sk.Produkt} - změna {sk.SkupinaDPH?.Zkratka} na {novaSk.Zkratka}{Environment.NewLine}";
                        sk.SkupinaDPH = novaSk;
                    }
                }
            }
            return vysledek;
        }

        /// <summary>
        /// Decides approval from the document series code. L6, L7 and L8 are always approved. L5
        /// and L9 use the given default only when a tax id is present and are approved otherwise.
        /// Every other series uses the default.
        /// </summary>
        public void ResolveSchvalenoZalbeno(bool vychozihodnota)
        {

            var pomrada = Rada.Rada;
            var pomdic = DIC;
            switch (pomrada)
            {
                case "L7":
                    Schvaleno = true;
                    break;
                case "L6":
                    Schvaleno = true;
                    break;
                case "L5":
                    Schvaleno = !string.IsNullOrEmpty(pomdic) ? vychozihodnota : true;
                    break;
                case "L8":
                    Schvaleno = true;
                    break;
                case "L9":
                    Schvaleno = (!string.IsNullOrEmpty(pomdic)) ? vychozihodnota : true;
                    break;

                default:
                    Schvaleno = vychozihodnota;
                    break;
            }
        }

        /// <summary>
        /// Picks the pickup point whose foreign id equals the establishment's external id, and
        /// keeps the current one when none matches.
        /// </summary>
        public void ResolveVydejniMisto()
        {
            var vymisOriginal = this.VydejniMisto;
            string idProvozovny = ProvozovnaAdresa.ExterniIdProvozovny;

            var vymisCizi = Session.Query<VydejniMisto>().Where(x => x.CiziOid == idProvozovny).FirstOrDefault();
            if (vymisCizi != null)
            {
                this.VydejniMisto = vymisCizi;
            }
            else
            {
                this.VydejniMisto = vymisOriginal;
            }
        }
    }
}
