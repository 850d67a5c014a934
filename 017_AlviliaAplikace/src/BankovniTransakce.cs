/*
 * Defines the persistent bank transaction together with the access rights and the change rule
 * bound to it through `AXProxy`. A `BankovniTransakce` belongs to one `BankovniDoklad` through an
 * association and owns aggregated detail rows, whose `Castka` values it totals via an alias. The
 * rights class allows every operation except editing `Castka`. The rule reacts to property
 * changes. Assigning the document to a new transaction creates its first detail row. `DP`,
 * `Castka` and `VS` are then pushed into that first row, and a non-blank `VS` is matched against
 * open saldo items on the side given by `Strana`.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace
{
    [DataInfo("Bankovní transakce")]
    public class BankovniTransakce : DatovyObjekt
    {
        /// <summary>
        /// Backing fields read and written only through `GetMemberValue` and `SetMemberValue` in
        /// the properties below.
        /// </summary>
        private PolozkaSaldokonta _PolozkaSalda;
        private DruhPohybuBanky _DP;
        private string _KS;
        private string _SS;
        private string _VS;
        private string _CisloBU;
        private decimal _Castka;
        private StranaBankovniTransakceEnum _Strana;
        private DateTime _Datum;
        private BankovniDoklad _Doklad;
        private string _Text;
        private int _CisloRadku;

        public BankovniTransakce(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New transactions default to the incoming side until a movement type sets it.
            Strana = StranaBankovniTransakceEnum.Příjem;
        }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The `BV-Transakce` association name pairs this reference with the collection on
        /// `BankovniDoklad`, so both ends must use the same name.
        /// </summary>
        [Association("BV-Transakce")]
        [AXBindable("Doklad")]
        public BankovniDoklad Doklad
        {
            get => GetMemberValue(ref _Doklad);
            set => SetMemberValue(value, ref _Doklad);
        }
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku
        {
            get => GetMemberValue(ref _CisloRadku);
            set => SetMemberValue(value, ref _CisloRadku);
        }
        [AXBindable("DP")]
        public DruhPohybuBanky DP
        {
            get => GetMemberValue(ref _DP);
            set => SetMemberValue(value, ref _DP);
        }
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get => GetMemberValue(ref _Datum);
            set => SetMemberValue(value, ref _Datum);
        }
        [AXBindable("Strana")]
        public StranaBankovniTransakceEnum Strana
        {
            get => GetMemberValue(ref _Strana);
            set => SetMemberValue(value, ref _Strana);
        }
        [AXBindable("Částka transakce")]
        public decimal Castka
        {
            get => GetMemberValue(ref _Castka);
            set => SetMemberValue(value, ref _Castka);
        }
        /// <summary>
        /// The alias is computed from the detail rows' `Castka` sum rather than stored, so it
        /// reflects the rows currently in `Radky`.
        /// </summary>
        [AXBindable("Částka kontace")]
        [PersistentAlias("Radky.Sum(Castka)")]
        public decimal CastkaRadky { get => AXEvaluateAlias<decimal>(); }
        [AXBindable("Číslo BÚ")]
        public string CisloBU
        {
            get => GetMemberValue(ref _CisloBU);
            set => SetMemberValue(value, ref _CisloBU);
        }
        [AXBindable("Variabilní symbol")]
        public string VS
        {
            get => GetMemberValue(ref _VS);
            set => SetMemberValue(value, ref _VS);
        }
        [AXBindable("Spec. symbol")]
        public string SS
        {
            get => GetMemberValue(ref _SS);
            set => SetMemberValue(value, ref _SS);
        }
        [AXBindable("KS")]
        public string KS
        {
            get => GetMemberValue(ref _KS);
            set => SetMemberValue(value, ref _KS);
        }
        [AXBindable("PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSalda
        {
            get => GetMemberValue(ref _PolozkaSalda);
            set => SetMemberValue(value, ref _PolozkaSalda);
        }
        [AXBindable("Text")]
        public string Text
        {
            get => GetMemberValue(ref _Text);
            set => SetMemberValue(value, ref _Text);
        }
        /// <summary>
        /// `Aggregated` makes the detail rows part of the transaction, so deleting the transaction
        /// deletes its rows with it.
        /// </summary>
        [Association("Transakce-Radky")]
        [AXBindable("Radky")]
        [Aggregated]
        public XPCollection<DetailBankovniTransakce> Radky
        {
            get => GetCollection<DetailBankovniTransakce>();
        }
        public override string DejKratkyPopis()
        {
            // Yields "document/row number" when a document is assigned, otherwise the base
            // description.
            if(Doklad is not null)
            {
                return string.Format("{0}/{1}",Doklad.ThisString,CisloRadku);
            }
            return base.DejKratkyPopis();
        }
    }

    [AXProxy(typeof(BankovniTransakce))]
    public class BankovniTransakceRights : PravaKDatum
    {
        public BankovniTransakceRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// A transaction's `Castka` is read-only and all its other properties are fully allowed.
        /// Data of any other kind also gets full rights.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if(data is BankovniTransakce)
            {
                var transakce = (BankovniTransakce)data;
                if(propertyName == nameof(BankovniTransakce.Castka))
                {
                    return RightEnum.Readable;
                }
                return RightEnum.Creatable | RightEnum.Editable | RightEnum.Deletable | RightEnum.Readable;
            }
            return RightEnum.Creatable | RightEnum.Editable | RightEnum.Deletable | RightEnum.Readable;
        }
    }

    [AXProxy(typeof(BankovniTransakce))]
    public class BankovniTransakceValidace : AXDataRule<BankovniTransakce>
    {
        public BankovniTransakceValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(BankovniTransakce data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if(e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // A new transaction gets one empty detail row when its document is assigned and it
                // has none yet. The `DP`, `Castka` and `VS` handlers below all work on that first
                // row.
                if (e.PropertyName == nameof(BankovniTransakce.Doklad) && data.IsNew)
                {
                    if (data.Radky.Count == 0)
                    {
                        data.Radky.Add(new DetailBankovniTransakce(data.Session));
                    }
                }
                if (e.PropertyName == nameof(BankovniTransakce.DP) && !data.IsDeleted)
                {
                    if (data.DP is not null)
                    {
                        // The movement type decides `Strana` and the default `Text`, overwriting
                        // whatever the user entered. The first row always takes `JeUhradaSalda`,
                        // but takes `Ucet` only when the movement type defines one, so an existing
                        // account is kept otherwise.
                        data.Strana = data.DP.Strana;
                        data.Text = data.DP.Nazev;
                        var detailBankovniTransakce = data.Radky.FirstOrDefault();
                        if (detailBankovniTransakce is null)
                        {
                            return;
                        }
                        detailBankovniTransakce.JeUhradaSalda = data.DP.JeUhradaSalda;
                        if(data.DP.Ucet is not null)
                        {
                            detailBankovniTransakce.Ucet = data.DP.Ucet;
                        }
                    }
                }
                if (e.PropertyName == nameof(BankovniTransakce.Castka) && !data.IsDeleted)
                {
                    var prvniRadek = data.Radky.FirstOrDefault();
                    if (prvniRadek is not null)
                    {
                        // The first detail row mirrors the transaction amount, while further rows
                        // are left untouched.
                        prvniRadek.Castka = data.Castka;
                    }
                }
                if (e.PropertyName == nameof(BankovniTransakce.VS) && !data.IsDeleted && data.VS is not null && !string.IsNullOrWhiteSpace(data.VS))
                {
                    var radek = data.Radky.FirstOrDefault();
                    if (radek is null)
                    {
                        return;
                    }
                    // A non-blank `VS` marks the first row as a saldo payment even when no
                    // matching item is found below.
                    radek.JeUhradaSalda = true;
                    if(data.Strana == StranaBankovniTransakceEnum.Příjem)
                    {
                        // For incoming payments, looks for items still owed to us (`MajiZaplatit`
                        // > 0) with the same `VS`. A single match is taken outright. With several,
                        // the first whose outstanding amount equals `Castka` wins: for example,
                        // items of 1000 and 500 with `Castka` 500 pick the 500 item. With no
                        // match, `PolozkaSalda` keeps its previous value.
                        List<PolozkaSaldokonta> polozkySaldokonta = data.Session.Query<PolozkaSaldokonta>().Where(x => x.MajiZaplatit > 0 && x.VariabilniSymbol == data.VS).ToList();
                        if (polozkySaldokonta.Count == 1)
                        {
                            radek.PolozkaSalda = polozkySaldokonta.FirstOrDefault();
                        }
                        else if (polozkySaldokonta.Count > 1)
                        {
                            foreach (var positionSaldo in polozkySaldokonta)
                            {
                                if (positionSaldo.MajiZaplatit == data.Castka)
                                {
                                    radek.PolozkaSalda = positionSaldo;
                                    break;
                                }
                            }
                        }
                    }
                    if(data.Strana==StranaBankovniTransakceEnum.Výdej)
                    {
                        // For outgoing payments, does the same against items we owe
                        // (`MameZaplatit` > 0), with the same single-match and equal-amount rules.
                        List<PolozkaSaldokonta> polozkySaldokonta = data.Session.Query<PolozkaSaldokonta>().Where(x => x.MameZaplatit > 0 && x.VariabilniSymbol == data.VS).ToList();
                        if (polozkySaldokonta.Count == 1)
                        {
                            radek.PolozkaSalda = polozkySaldokonta.FirstOrDefault();
                            return;
                        }
                        if (polozkySaldokonta.Count > 1)
                        {
                            foreach (var positionSaldo in polozkySaldokonta)
                            {
                                if (positionSaldo.MameZaplatit == data.Castka)
                                {
                                    radek.PolozkaSalda = positionSaldo;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Returns a fresh list of `DP`, `Doklad`, `VS` and `Castka` instead of extending a
                // base list.
                return new Collection<string> { nameof(BankovniTransakce.DP), nameof(BankovniTransakce.Doklad), nameof(BankovniTransakce.VS), nameof(BankovniTransakce.Castka) };
            }
        }
    }
}
