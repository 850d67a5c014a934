using Torravio.Framework;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Form1 : XtraForm
    {
        /// <summary>
        /// Runs before the designer builds the form: takes the centre of the logged-in user's role and
        /// the centre's stores (the store named in the settings first). Without a centre the terminal
        /// cannot open orders, so AfterInit is skipped.
        /// </summary>
        private bool BeforeInit()
        {
            Stredisko = DotykackaWinSupervisor.Stredisko;
            if (Stredisko == null)
            {
                SupervisorKlasikCore.ShowDialogMessage("Přihlášený uživatel nemá v roli nastavené středisko.");
                return false;
            }
            using (var session = SupervisorCore.GetSession())
            {
                Sklady = session.Query<Sklad>().Where(x => x.Stredisko != null && x.Stredisko.Oid == Stredisko.Oid).ToList();
            }
            Sklad = Sklady.FirstOrDefault(x => x.Kod == Properties.Settings.Default.Sklad) ?? Sklady.FirstOrDefault();
            return true;
        }

        /// <summary>
        /// Writes the work chosen on the order sheet into the order's "Servis" delivery note and saves
        /// the order's data space. Each sheet row keeps one movement: per-piece rows (left, right) carry
        /// the chosen price list's code in Text2, other rows point at the sheet's CenikJine, as
        /// NactiDodak reads them back; a row without a chosen price list loses its movement. Other work
        /// keeps its movement with the new quantity. The package set goes in with the package count (the
        /// set of a package no longer chosen goes out), and prices and discounts changed on the terminal replace those of their movements.
        /// </summary>
        public bool UlozitZL()
        {
            if (Zakazka == null || DatovyProstorZL == null)
                return false;
            if (DodaciList == null && !NactiDodak())
                return false;
            if (DodaciList != null && Prace != null)
            {
                var list = Zakazka.ZakazkovyList;
                foreach (PraceNaZakazce p in Prace.Where(x => x.Produkt != null))
                {
                    var pohyby = DodaciList.PohybyProduktu.Where(x => x.Produkt?.Oid == p.Produkt.Oid).ToList();
                    PohybProduktu pohyb;
                    bool kusy = false;
                    Cenik cenik = null;
                    CenikZL cenikZL = null;
                    if (p.JinaPrace)
                        pohyb = pohyby.FirstOrDefault();
                    else
                    {
                        RadekZL radek = list?.Radky.FirstOrDefault(x => x.Produkt?.Oid == p.Produkt.Oid);
                        kusy = radek != null && (radek.Strana == PraceNaZakazceStranaEnum.Levy || radek.Strana == PraceNaZakazceStranaEnum.Pravy);
                        if (p.VybranyCenik is int i)
                        {
                            if (kusy)
                                cenikZL = i < list.Ceniky.Length ? list.Ceniky[i] : null;
                            else
                                cenik = list?.CenikJine;
                        }
                        else if (p.Balicek is int b && b < (list?.Ceniky.Length ?? 0))
                            cenikZL = list.Ceniky[b];
                        bool jeTentoCenik(PohybProduktu x) => cenikZL != null ? x.Text2 == cenikZL.Kod : cenik != null && x.Cenik?.Oid == cenik.Oid;
                        foreach (var stary in pohyby.Where(x => !jeTentoCenik(x)))
                            stary.Delete();
                        pohyb = pohyby.FirstOrDefault(jeTentoCenik);
                        if (pohyb == null && (cenik != null || cenikZL != null))
                        {
                            pohyb = new PohybProduktu(DatovyProstorZL.Session);
                            DodaciList.PohybyProduktu.Add(pohyb);
                        }
                    }
                    if (pohyb == null)
                        continue;
                    pohyb.Zakazka = Zakazka;
                    pohyb.Produkt = p.Produkt;
                    pohyb.Text1 = p.Nazev;
                    pohyb.Mnozstvi = p.Mnozstvi;
                    if (cenik != null || cenikZL != null)
                    {
                        if (cenik != null)
                            pohyb.Cenik = cenik;
                        else
                            pohyb.Text2 = cenikZL.Kod;
                        pohyb.CenaVynos = p.Cena;
                    }
                    if (p.JeSkupinaSlevPrace)
                    {
                        pohyb.Sleva = SlevaNaPraci;
                        pohyb.PevnaSleva = PevnaSlevaNaPraci;
                    }
                }
                var sada = Zakazka.Balicek?.Sada;
                // The set of a package no longer chosen leaves the note.
                var sadyListu = list == null ? new List<int>() : DatovyProstorZL.Session.Query<BalicekZL>().Where(x => x.ZakazkovyList != null && x.ZakazkovyList.Oid == list.Oid && x.Sada != null).Select(x => x.Sada.Oid).ToList();
                foreach (var stara in DodaciList.PohybyProduktu.Where(x => x.Produkt != null && sadyListu.Contains(x.Produkt.Oid) && x.Produkt.Oid != sada?.Oid).ToList())
                    stara.Delete();
                if (sada != null)
                {
                    var pohybSady = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == sada.Oid);
                    if (pohybSady == null)
                    {
                        pohybSady = new PohybProduktu(DatovyProstorZL.Session) { Produkt = sada, Text1 = sada.Nazev, Zakazka = Zakazka, Text2 = Zakazka.Balicek.Cenik?.Kod };
                        if (list != null && Zakazka.Balicek.Cenik != null)
                            pohybSady.CenaVynos = Alvilia.Aplikace.ZakazkovyList.DejCenuPolozky(list, sada, Zakazka.Odberatel, Zakazka.Balicek.Cenik)[0].Item1;
                        DodaciList.PohybyProduktu.Add(pohybSady);
                    }
                    pohybSady.Mnozstvi = PocetBalicku;
                }
                foreach (var cena in CenyNaPneu)
                {
                    var pohyb = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Oid == cena.Key);
                    if (pohyb != null)
                        pohyb.CenaVynos = cena.Value;
                }
                foreach (var sleva in SlevyNaPneu)
                {
                    var pohyb = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Oid == sleva.Key);
                    if (pohyb != null)
                        pohyb.Sleva = sleva.Value;
                }
            }
            if (!DatovyProstorZL.Ulozit())
            {
                SupervisorCore.ShowException(DatovyProstorZL.Exception);
                return false;
            }
            return true;
        }

        private ZLWorkflow _workflowInstance;

        private ZLWorkflow _workflow => _workflowInstance ??= new ZLWorkflow(this);

        /// <summary>
        /// The finishing of an order: closes and saves it, prints its delivery notes and, for a known
        /// payment method, invoices it and sends a card invoice to the payment terminal (UlozitZLOld).
        /// </summary>
        private sealed class ZLWorkflow
        {
            private readonly Form1 form;

            public ZLWorkflow(Form1 form) => this.form = form;

            public Task DokoncilZL(DatovyProstor datovyProstor, int zakazka, string zpusobuhrady) => form.UlozitZLOld(zpusobuhrady);
        }
    }
}
