/*
 * Models one advance deduction against a document. OdpocetZalohy persists the link to Doklad and
 * the deducted amount. It also holds two PohybSaldokonta movements, one on the advance's ledger
 * item and one on the document's, plus OdpocetDPHZalohy rows that split the amount by VAT group.
 * OdpocetZalohyValidace drives all of this from change events. Choosing the advance's ledger item
 * builds both movements, proposes Castka from what was paid but not yet delivered, and recomputes
 * the document's VAT. Changing Castka copies it onto both movements and may rebuild the VAT split,
 * and deleting the deduction deletes both movements.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Odpocet FVP
    /// </summary>
    [DataInfo("Odpočet zálohy")]
    public class OdpocetZalohy : DatovyObjekt
    {
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        public OdpocetZalohy(Session session) : base(session)
        {
        }



        /// <summary>
        /// Backing fields for the persisted members, read and written only through GetMemberValue
        /// and SetMemberValue in the properties below.
        /// </summary>
        decimal _Castka;
        PohybSaldokonta _PohybSaldaZalohy;
        PohybSaldokonta _PohybSaldaFaktury;
        Doklad _Doklad;

        /// <summary>
        /// Doklad FAV nebo FD, ke kteremu se odpocet vaze.
        /// </summary>
        [AXBindable("Doklad")]
        [Association("Doklad-Zalohy")]
        public Doklad Doklad
        {
            get
            {
                // Through the Doklad-Zalohy association this reference is the single-document end
                // of the link, and the validator dereferences it without a null check in most
                // branches.
                return GetMemberValue<Doklad>(ref _Doklad);
            }
            set
            {
                SetMemberValue<Doklad>(value, ref _Doklad);
            }
        }


        /// <summary>
        /// Pohyb reprezentujici odpocet na FAV nebo FD.
        /// </summary>
        [AXBindable("Pohyb salda faktury")]
        public PohybSaldokonta PohybSaldaFaktury
        {
            get
            {
                // The movement on the document's own ledger item; OnChanged creates it lazily when
                // an advance item is chosen and deletes it when the item is cleared or the
                // deduction is deleted.
                return GetMemberValue<PohybSaldokonta>(ref _PohybSaldaFaktury);
            }
            set
            {
                SetMemberValue<PohybSaldokonta>(value, ref _PohybSaldaFaktury);
            }
        }

        /// <summary>
        /// Castka odpoctu FVP.
        /// </summary>
        [AXBindable("Částka odpočtu")]
        [HasEffectOn("Doklad.CastkaOdpocetZalohy")]
        public decimal Castka
        {
            get
            {
                // Castka is one of the three properties the validator watches, so a change here
                // reaches the Castka branch of OnChanged, which pushes the value onto both
                // movements.
                return GetMemberValue(ref _Castka);
            }
            set
            {
                SetMemberValue(value, ref _Castka);
            }
        }


        /// <summary>
        /// Pohyb reprezentujici odpocet na zaloze.
        /// </summary>
        [AXBindable("Pohyb salda zálohy")]
        [DoNotAutoGenerate]
        public PohybSaldokonta PohybSaldaZalohy
        {
            get
            {
                // The movement on the advance's ledger item; OnChanged keeps PolozkaSaldaZalohy
                // equal to its PolozkaSalda on every PostValidationCheck.
                return GetMemberValue<PohybSaldokonta>(ref _PohybSaldaZalohy);
            }
            set
            {
                SetMemberValue<PohybSaldokonta>(value, ref _PohybSaldaZalohy);
            }
        }

        /// <summary>
        /// Castka odpoctu v cizi meně.
        /// </summary>
        [AXBindable("Odpočet v měně zálohy", "n2")]
        [PersistentAlias("PohybSaldaZalohy.Castka")]
        public decimal PohybSaldaZalohy_castka
        {
            get
            {
                // With no advance movement the value reads as 0.
                if (PohybSaldaZalohy == null)
                    return 0;
                else
                    return PohybSaldaZalohy?.Castka ?? 0;
            }
            set
            {
                // Writes go straight to the advance movement's Castka, so a write made while there
                // is no movement is dropped without error.
                if (PohybSaldaZalohy != null)
                    PohybSaldaZalohy.Castka = value;
            }
        }

        
        PolozkaSaldokonta _PolozkaSaldaZalohy;
        [AXBindable("Saldokonto")]
        [PersistentAlias("PohybSaldaZalohy.PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSaldaZalohy
        {
            // Despite the PersistentAlias, the getter reads its own field; OnChanged copies
            // PohybSaldaZalohy.PolozkaSalda into it, and setting it by hand drives the whole
            // movement rebuild in OnChanged.
            get
            {
                return GetMemberValue<PolozkaSaldokonta>(ref _PolozkaSaldaZalohy);
            }
            set
            {
                SetMemberValue<PolozkaSaldokonta>(value, ref _PolozkaSaldaZalohy);
            }
        }

  
        [AXBindable("Zálohová faktura")]
        [PersistentAlias("PohybSaldaZalohy.PolozkaSalda.Doklad")]

        public Doklad ZalohovaFaktura
        {
            get
            {
                // Follows PolozkaSaldaZalohy rather than going through the movement, and is null
                // while no ledger item is chosen; RozepisDanovyOdpocetZalohy matches earlier VAT
                // deductions by this member's Oid.
                if (PolozkaSaldaZalohy != null)
                    return PolozkaSaldaZalohy.Doklad;
                return null;
            }
        }

        [AXBindable("Odpočet DPH")]
        [Association("OdpocetZalohy-DphZalohy")]
        [PevnaVazba]
        public XPCollection<OdpocetDPHZalohy> OdpocetDPH
        {
            get
            {
                // Per-VAT-group split rows; OnChanged deletes them whenever the ledger item is
                // cleared or replaced, and RozepisDanovyOdpocetZalohy deletes and rebuilds them.
                return GetCollection<OdpocetDPHZalohy>("OdpocetDPH");
            }
        }

        /// <summary>
        /// DPH ze zalohy - zaklad
        /// </summary>
        [AXBindable("DPH základ")]
        [PersistentAlias("IsNull([<OdpocetDPHZalohy>][OdpocetZalohy.Oid = ^.Oid].sum(Zaklad),0)")]
        public decimal DPHZaklad => this.AXEvaluateAlias<decimal>(nameof(DPHZaklad), true, false);


        /// <summary>
        /// DPH ze zalohy - dan
        /// </summary>
        [AXBindable("DPH daň")]
        [PersistentAlias("IsNull([<OdpocetDPHZalohy>][OdpocetZalohy.Oid = ^.Oid].sum(Dan),0)")]
        public decimal DPHDan => this.AXEvaluateAlias<decimal>(nameof(DPHDan) , true ,false);
    }





    #region OdpocetZalohyValidace
    /// <summary>
    /// Validace pro OdpocetZalohy
    /// </summary>
    [AXProxy(typeof(OdpocetZalohy))]
    public class OdpocetZalohyValidace : AXDataRule<OdpocetZalohy>
    {
        /// <summary>
        /// Vrací nebo nastavuje seznam čárkou oddělených jmen bindovaných vlastností které pravidlo kontroluje. Pokud je Null, 
        /// tak se na změnu vlastností nereaguje.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection on each call naming the three bound properties whose changes
                // this rule handles.
                return new Collection<string> { nameof(OdpocetZalohy.Doklad), nameof(OdpocetZalohy.PolozkaSaldaZalohy), nameof(OdpocetZalohy.Castka) };
            }
        }

        public OdpocetZalohyValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        #region OnChanged
        /// <summary>
        /// The three reason checks are independent ifs. PostValidationCheck syncs the ledger item,
        /// Delete removes the movements, and Server dispatches on e.PropertyName to the Doklad,
        /// PolozkaSaldaZalohy and Castka branches.
        /// </summary>
        public override void OnChanged(OdpocetZalohy data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if(e.Reason == IAXObjectChangedReasonEnum.PostValidationCheck)
            {
                                
                if(data.PohybSaldaZalohy != null)
                {
                    // Validations are suspended around the copy so that this sync of
                    // PolozkaSaldaZalohy is not handled as a validated change that would rebuild
                    // movements and reset Castka.
                    SuspendValidations();
                    data.PolozkaSaldaZalohy = data.PohybSaldaZalohy.PolozkaSalda;
                    ResumeValidations();
                }
                
            }

            if(e.Reason == IAXObjectChangedReasonEnum.Delete)
            {
                // Both movements belong to this deduction, so they are deleted with it.
                if (data.PohybSaldaZalohy != null)
                    data.PohybSaldaZalohy.Delete();

                if (data.PohybSaldaFaktury != null)
                    data.PohybSaldaFaktury.Delete();

            }

            if(e.Reason == IAXObjectChangedReasonEnum.Server)
            {
                if (data.Doklad != null)
                {
                    // The current document is revalidated on every server-side change, before any
                    // property branch runs.
                    data.Doklad.ForceObjectValidation();
                }

                // Matches only when Doklad was cleared; the old document arrives through
                // e.OldValue and has its VAT recomputed by its concrete type, because this
                // deduction no longer counts toward it.
                if (e.PropertyName == nameof(OdpocetZalohy.Doklad) && data.Doklad == null && e.OldValue is Doklad doklad)
                {
                    //Pokud se odpocet odpoji od dokladu, prepocteme DPH puvodniho dokladu + validujeme objekt

                    if (doklad is FakturaVystavena fakturaVystavena)
                    {
                        fakturaVystavena.PrepoctiDPH();
                    }
                    else if (doklad is DodaciList dodaciList)
                    {
                        dodaciList.PrepoctiDPH();
                    }
                    else if (doklad is FakturaDosla fakturaDosla)
                    {
                        // For FakturaDosla the VAT rows are refilled from the advances before the
                        // totals are recomputed, and the same two-step order is used in every
                        // FakturaDosla branch.
                        fakturaDosla.DoplnDPHPodleZaloh();
                        fakturaDosla.PrepoctiSouctyDPH();
                    }

                    doklad.ForceObjectValidation();
                }

                if (e.PropertyName == nameof(OdpocetZalohy.PolozkaSaldaZalohy))
                {
                    //V pripade, pokud se nastavi polozka salda zalohy na null
                    //  Smazeme Pohyb salda zalohy a Pohyb salda faktury a odpocet DPH
                    if (data.PolozkaSaldaZalohy == null) 
                    {
                        if (data.PohybSaldaZalohy != null)
                        {
                            // Each movement is deleted and its reference cleared, so choosing an
                            // item later starts from new movements through the null checks below.
                            data.PohybSaldaZalohy.Delete();
                            data.PohybSaldaZalohy = null;
                        }

                        if (data.PohybSaldaFaktury != null)
                        {
                            data.PohybSaldaFaktury.Delete();
                            data.PohybSaldaFaktury = null;
                        }
                        
                        // Clearing the item also drops every VAT split row of this deduction.
                        data.Session.Delete(data.OdpocetDPH);
                        
                    }
                    else
                    {
                        //Pokud se zmeni hodnota polozky salda zalohy
                        if(!(e.OldValue is PolozkaSaldokonta oldValue && oldValue == data.PolozkaSaldaZalohy))
                        {
                            // The old split belongs to the previous advance, so it is removed
                            // before anything is recalculated.
                            data.Session.Delete(data.OdpocetDPH);

                            // Only one of the two Druh branches can match; for any other Druh no
                            // movement is built and Castka stays as it was.
                            if (data.PolozkaSaldaZalohy.Druh == DruhPolozkySaldaEnum.Prijatá_záloha) //Reprezentuje FVP
                            {
                                if (data.PohybSaldaFaktury == null)
                                    data.PohybSaldaFaktury = new PohybSaldokonta(data.Session);

                                // Only FakturaVystavena and DodaciList supply a ledger item here;
                                // for any other Doklad the invoice movement keeps the PolozkaSalda
                                // it already had, or none if it was just created.
                                if (data.Doklad is FakturaVystavena faktura2)
                                {
                                    data.PohybSaldaFaktury.PolozkaSalda = faktura2.PolozkaSalda;
                                }
                                else if (data.Doklad is DodaciList faktura3)
                                {
                                    data.PohybSaldaFaktury.PolozkaSalda = faktura3.PolozkaSalda;
                                }

                                data.PohybSaldaFaktury.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                                // Received advance: the invoice movement is on the Oni side and
                                // the advance movement on the My side, and both carry the
                                // document's Datum and GUID as Objekt.
                                data.PohybSaldaFaktury.Strana = StranaPohybuSaldokonta.Oni;
                                data.PohybSaldaFaktury.Datum = data.Doklad.Datum;
                                data.PohybSaldaFaktury.Objekt = data.Doklad.GUID;

                                if (data.PohybSaldaZalohy == null)
                                    data.PohybSaldaZalohy = new PohybSaldokonta(data.Session);

                                data.PohybSaldaZalohy.PolozkaSalda = data.PolozkaSaldaZalohy;
                                data.PohybSaldaZalohy.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                data.PohybSaldaZalohy.Strana = StranaPohybuSaldokonta.My;
                                data.PohybSaldaZalohy.Datum = data.Doklad.Datum;
                                data.PohybSaldaZalohy.Objekt = data.Doklad.GUID;

                                //autocalculate

                                //Vyplni se castkou, ktera neni odpocitana + u uhrady kartou to, co bylo realne "nabito"
                                decimal CastkaKOdpoctu = 0;
                                // The paid amount is the starting point. For card payments, the
                                // larger of prescribed and paid counts: CastkaPredpis 1000 with
                                // CastkaUhrazeno 0 gives 1000. For a negative prescription,
                                // Math.Min keeps the larger magnitude instead.
                                decimal CastkaUhrady = data.PolozkaSaldaZalohy.CastkaUhrazeno;
                                if ((data.PolozkaSaldaZalohy.ZpusobUhrady != null) && (data.PolozkaSaldaZalohy.ZpusobUhrady.JeUhradaHotoveKartou))
                                {
                                    if (data.PolozkaSaldaZalohy.CastkaPredpis >= 0)
                                        CastkaUhrady = Math.Max(data.PolozkaSaldaZalohy.CastkaPredpis, data.PolozkaSaldaZalohy.CastkaUhrazeno);
                                    else
                                        CastkaUhrady = Math.Min(data.PolozkaSaldaZalohy.CastkaPredpis, data.PolozkaSaldaZalohy.CastkaUhrazeno);
                                }


                                //Vyplni se castkou okolik muze odpocitat (zaloha)?
                                decimal CastkaFaktury = (data.Doklad.Castka - data.Doklad.OdpoctyZaloh.Where(x => x != data).Sum(x => x.Castka)); //vyplni se castkou okolik je fakury a od toho se odecte to, co se chce odpocitat

                                // CastkaFaktury is the document's Castka minus the Castka of every
                                // other deduction on it. For a positive prescription, the proposal
                                // is paid minus delivered, floored at 0 and capped by that room.
                                // For example, paid 1000, delivered 300, and a document of 1000
                                // with another deduction of 500 give CastkaKOdpoctu 700 against a
                                // room of 500.
                                if (data.PolozkaSaldaZalohy.CastkaPredpis >= 0)
                                {
                                    CastkaKOdpoctu = Math.Max(CastkaUhrady - data.PolozkaSaldaZalohy.CastkaDodano, 0);
                                    CastkaFaktury = Math.Max(CastkaFaktury, 0);

                                    if (CastkaKOdpoctu > CastkaFaktury)
                                    {
                                        // Answering Yes lifts the cap to CastkaKOdpoctu so the
                                        // whole remainder is deducted (700 in the example); any
                                        // other answer leaves Castka at the room, 500.
                                        if (SupervisorCore.ShowDialogMessage("Částka zálohy k odpočtu je větší než fakturovaná částka. Přesto odečíst celou zálohu?.", "", SupervisorCore.AXDialogButtons.YesAndNo) == SupervisorCore.AXDialogResultEnum.Yes)
                                            CastkaFaktury = CastkaKOdpoctu;
                                    }

                                    data.Castka = Math.Min(CastkaKOdpoctu, CastkaFaktury);
                                }
                                else
                                {
                                    // Negative prescription: no room check and no dialog. Paid
                                    // -200 and delivered -50 give min(-150, 0) = -150.
                                    CastkaKOdpoctu = Math.Min(CastkaUhrady - data.PolozkaSaldaZalohy.CastkaDodano, 0);
                                    data.Castka = CastkaKOdpoctu;
                                }
                            }


                            //Reprezentuje FVD
                            if (data.PolozkaSaldaZalohy.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
                            {
                                // Mirrors the received-advance branch with the sides swapped: the
                                // invoice movement is on the My side and the advance movement on
                                // the Oni side. Only FakturaDosla supplies the invoice's ledger
                                // item.
                                if (data.PohybSaldaFaktury == null)
                                    data.PohybSaldaFaktury = new PohybSaldokonta(data.Session);

                                if (data.Doklad is FakturaDosla fakturan)
                                {
                                    data.PohybSaldaFaktury.PolozkaSalda = fakturan.PolozkaSalda;
                                }

                                data.PohybSaldaFaktury.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                                data.PohybSaldaFaktury.Strana = StranaPohybuSaldokonta.My;
                                data.PohybSaldaFaktury.Datum = data.Doklad.Datum;
                                data.PohybSaldaFaktury.Objekt = data.Doklad.GUID;

                                if (data.PohybSaldaZalohy == null)
                                    data.PohybSaldaZalohy = new PohybSaldokonta(data.Session);

                                data.PohybSaldaZalohy.PolozkaSalda = data.PolozkaSaldaZalohy;
                                data.PohybSaldaZalohy.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                data.PohybSaldaZalohy.Strana = StranaPohybuSaldokonta.Oni;
                                data.PohybSaldaZalohy.Datum = data.Doklad.Datum;
                                data.PohybSaldaZalohy.Objekt = data.Doklad.GUID;



                                //autocalculate

                                //Vyplni se castkou, ktera neni odpocitana + u uhrady kartou to, co bylo realne "nabito"
                                decimal CastkaKOdpoctu = 0;
                                // Same rule for the amount used from the advance as in the
                                // received-advance branch.
                                decimal CastkaUhrady = data.PolozkaSaldaZalohy.CastkaUhrazeno;
                                if ((data.PolozkaSaldaZalohy.ZpusobUhrady != null) && (data.PolozkaSaldaZalohy.ZpusobUhrady.JeUhradaHotoveKartou))
                                {
                                    if (data.PolozkaSaldaZalohy.CastkaPredpis >= 0)
                                        CastkaUhrady = Math.Max(data.PolozkaSaldaZalohy.CastkaPredpis, data.PolozkaSaldaZalohy.CastkaUhrazeno);
                                    else
                                        CastkaUhrady = Math.Min(data.PolozkaSaldaZalohy.CastkaPredpis, data.PolozkaSaldaZalohy.CastkaUhrazeno);
                                }

                                //Vyplni se castkou okolik muze odpocitat (zaloha)?
                                decimal CastkaFaktury = 0;
                                if (data.PolozkaSaldaZalohy.CastkaPredpis >= 0)
                                {
                                    CastkaKOdpoctu = Math.Max(CastkaUhrady - data.PolozkaSaldaZalohy.CastkaDodano, 0);
                                    // Here the room is CastkaPoOdpoctuZalohy plus this
                                    // deduction's current Castka, unlike the received-advance
                                    // branch, which sums the other deductions.
                                    CastkaFaktury = Math.Max(data.Doklad.CastkaPoOdpoctuZalohy + data.Castka, 0);

                                    // For example, CastkaPoOdpoctuZalohy 200 with a current Castka
                                    // of 300 gives a room of 500, so 800 paid but not delivered
                                    // triggers the dialog.
                                    if (CastkaKOdpoctu > CastkaFaktury)
                                    {
                                        // This dialog offers Yes, No and Cancel; only Yes lifts
                                        // the cap, so No and Cancel both keep it.
                                        if (SupervisorCore.ShowDialogMessage("Částka zálohy k odpočtu je větší než fakturovaná částka. Přesto odečíst celou zálohu?.", "", SupervisorCore.AXDialogButtons.YesNoCancel) == SupervisorCore.AXDialogResultEnum.Yes)
                                            CastkaFaktury = CastkaKOdpoctu;
                                    }

                                    data.Castka = Math.Min(CastkaKOdpoctu, CastkaFaktury);
                                }
                                else
                                {
                                    CastkaKOdpoctu = Math.Min(CastkaUhrady - data.PolozkaSaldaZalohy.CastkaDodano, 0);
                                    data.Castka = CastkaKOdpoctu;
                                }
                            }
                        }
                    }

                    //prepocet radku DPH
                    if (data.Doklad is FakturaVystavena fakturaVystavena)
                    {
                        // VAT is recomputed after the clearing path, the change path, and a
                        // repeated setting of the same item alike.
                        fakturaVystavena.PrepoctiDPH();
                    }
                    else if (data.Doklad is DodaciList dodaciList)
                    {
                        dodaciList.PrepoctiDPH();
                    }
                    else if (data.Doklad is FakturaDosla fakturaDosla)
                    {
                        fakturaDosla.DoplnDPHPodleZaloh();
                        fakturaDosla.PrepoctiSouctyDPH();

                    }

                }

                if (e.PropertyName == nameof(OdpocetZalohy.Castka))
                {

                    if (data.PohybSaldaZalohy != null)
                    {
                        // Both movements receive the same Castka. The advance movement's KurzMeny
                        // comes from the advance's ledger item, while its document currency and
                        // rate come from Doklad. The invoice movement uses Doklad's rate for both
                        // KurzMeny and KurzDokladu.
                        data.PohybSaldaZalohy.Castka = data.Castka;
                        data.PohybSaldaZalohy.KurzMeny = data.PolozkaSaldaZalohy.KurzMeny;
                        data.PohybSaldaZalohy.CastkaNaDokladu = data.Castka;
                        data.PohybSaldaZalohy.MenaDokladu = data.Doklad.Mena;
                        data.PohybSaldaZalohy.KurzDokladu = data.Doklad.KurzMeny;

                    }

                    if (data.PohybSaldaFaktury != null)
                    {
                        data.PohybSaldaFaktury.Castka = data.Castka;
                        data.PohybSaldaFaktury.KurzMeny = data.Doklad.KurzMeny;
                        data.PohybSaldaFaktury.CastkaNaDokladu = data.Castka;
                        data.PohybSaldaFaktury.MenaDokladu = data.Doklad.Mena;
                        data.PohybSaldaFaktury.KurzDokladu = data.Doklad.KurzMeny;
                    }

                    //prepocet radku DPH
                    if (data.Doklad is FakturaVystavena fakturaVystavena)
                    {
                        // The split is rebuilt only when the deducted advance is a tax document of
                        // the matching kind. That means ZalohaVystavena for FakturaVystavena and
                        // ZalohaDosla for FakturaDosla, and it happens before the document
                        // recalculates its VAT.
                        if (data.PolozkaSaldaZalohy?.Doklad is ZalohaVystavena zv && zv.JeDanovyDoklad)
                        {
                            RozepisDanovyOdpocetZalohy(data);
                        }

                        fakturaVystavena.PrepoctiDPH();

                    }

                    if (data.Doklad is FakturaDosla fakturaDosla)
                    {
                        if (data.PolozkaSaldaZalohy?.Doklad is ZalohaDosla zd && zd.JeDanovyDoklad)
                        {
                            RozepisDanovyOdpocetZalohy(data);
                        }
                        fakturaDosla.DoplnDPHPodleZaloh();
                        fakturaDosla.PrepoctiSouctyDPH();                        
                        // Returning skips the DodaciList check below; a DodaciList document gets
                        // VAT recomputation but no split.
                        return;
                    }

                    if (data.Doklad is DodaciList dodaciList)
                    {
                        dodaciList.PrepoctiDPH();
                        return;
                    }

                }
            }
        }


        /// <summary>
        /// Splits data.Castka across the advance's VAT rows in their order. It creates one
        /// OdpocetDPHZalohy per row that still has an undeducted remainder, until the amount is
        /// used up. Existing split rows are deleted before the CastkaPredpis check, so a zero
        /// prescription leaves the deduction with no rows at all. The two branches differ only in
        /// taking the DanPovinnost figures for ZalohaVystavena and the DanOdpocet figures for
        /// ZalohaDosla.
        /// </summary>
        private void RozepisDanovyOdpocetZalohy(OdpocetZalohy data)
        {
            Doklad odpoctenyDoklad = data.PolozkaSaldaZalohy.Doklad;
            if (odpoctenyDoklad is ZalohaVystavena zaloha)
            {
                if (!zaloha.JeDanovyDoklad)
                    return;

                data.Session.Delete(data.OdpocetDPH);
                decimal castkaNaRozepsani = data.Castka;
                decimal rozepsano = 0;

                if (data.PolozkaSaldaZalohy.CastkaPredpis == 0)
                    return; //tohle bohužel nejde 

                foreach (RadekDPH radek in zaloha.RadkyDPH)
                {
                    // Sums the base and the tax already deducted from this advance in the same VAT
                    // group, over all deductions the session query returns.
                    decimal odpocteno = data.Session.Query<OdpocetDPHZalohy>().Where(x => (x.OdpocetZalohy.ZalohovaFaktura.Oid == zaloha.Oid && x.SkupinaDPH == radek.SkupinaDPH)).Sum(x => x.Zaklad);
                    decimal odpocetDPH = data.Session.Query<OdpocetDPHZalohy>().Where(x => (x.OdpocetZalohy.ZalohovaFaktura.Oid == zaloha.Oid && x.SkupinaDPH == radek.SkupinaDPH)).Sum(x => x.Dan);
                    // Remaining gross of this row: base plus tax minus what was already deducted
                    // from each.
                    decimal zakladZalohy = radek.ZakladCM + radek.DanPovinnostCM - odpocteno - odpocetDPH;

                    // Rows with nothing left are skipped, and once the amount reaches 0 no further
                    // rows are created, although the loop still visits every row.
                    if (zakladZalohy != 0 && castkaNaRozepsani != 0)
                    {
                        decimal zakladDPHDoOdpoctu = radek.ZakladCM - odpocteno;
                        decimal zakladDaneDoOdpoctu = radek.DanPovinnostCM - odpocetDPH;

                        // When the remaining gross exceeds what is left to split, the base is
                        // scaled proportionally and rounded to 2 places, and the tax takes the
                        // rest so the pair adds up exactly. For example, base 1000 and tax 210
                        // (gross 1210) with 605 to split give base 500.00 and tax 105.00.
                        if (zakladZalohy > castkaNaRozepsani)
                        {
                            zakladDPHDoOdpoctu = (zakladDPHDoOdpoctu * castkaNaRozepsani / zakladZalohy).Round(2); 
                            zakladDaneDoOdpoctu = castkaNaRozepsani - zakladDPHDoOdpoctu;
                        }

                        var odpocetDPHZalohy = new OdpocetDPHZalohy(data.Session);
                        odpocetDPHZalohy.SkupinaDPH = radek.SkupinaDPH; //nastavi skupinu a protist sazby
                        
                        data.OdpocetDPH.Add(odpocetDPHZalohy);

                        odpocetDPHZalohy.Zaklad = zakladDPHDoOdpoctu;
                        odpocetDPHZalohy.Dan = zakladDaneDoOdpoctu;
                        rozepsano += (zakladDPHDoOdpoctu + zakladDaneDoOdpoctu);

                        // The row's rate is DanPovinnostKC divided by DanPovinnostCM as a float,
                        // so 2100 over 84 gives 25; rows with zero tax keep the row's default
                        // rate.
                        if (radek.DanPovinnostCM != 0)
                            odpocetDPHZalohy.KurzMeny = Convert.ToSingle(radek.DanPovinnostKC / radek.DanPovinnostCM);

                        // The remainder shrinks by exactly what this row took, so later rows only
                        // get what is left.
                        castkaNaRozepsani -= (zakladDPHDoOdpoctu + zakladDaneDoOdpoctu);

                    }
                }
            }
            else if (odpoctenyDoklad is ZalohaDosla zalohaDosla)
            {
                // Same algorithm as the ZalohaVystavena branch, with DanOdpocetCM and DanOdpocetKC
                // as the tax figures.
                if (!zalohaDosla.JeDanovyDoklad)
                    return;

                data.Session.Delete(data.OdpocetDPH);
                decimal castkaNaRozepsani = data.Castka;
                decimal rozepsano = 0;

                if (data.PolozkaSaldaZalohy.CastkaPredpis == 0)
                    return; //tohle bohužel nejde 

                foreach (RadekDPH radek in zalohaDosla.RadkyDPH)
                {
                    decimal odpocteno = data.Session.Query<OdpocetDPHZalohy>().Where(x => (x.OdpocetZalohy.ZalohovaFaktura.Oid == zalohaDosla.Oid && x.SkupinaDPH == radek.SkupinaDPH)).Sum(x => x.Zaklad);
                    decimal odpocetDPH = data.Session.Query<OdpocetDPHZalohy>().Where(x => (x.OdpocetZalohy.ZalohovaFaktura.Oid == zalohaDosla.Oid && x.SkupinaDPH == radek.SkupinaDPH)).Sum(x => x.Dan);
                    decimal zakladZalohy = radek.ZakladCM + radek.DanOdpocetCM - odpocteno - odpocetDPH;

                    if (zakladZalohy != 0 && castkaNaRozepsani != 0)
                    {
                        decimal zakladDPHDoOdpoctu = radek.ZakladCM - odpocteno;
                        decimal zakladDaneDoOdpoctu = radek.DanOdpocetCM - odpocetDPH;

                        // Same proportional scaling as above, with the tax taking the rounding
                        // difference.
                        if (zakladZalohy > castkaNaRozepsani)
                        {
                            zakladDPHDoOdpoctu = (zakladDPHDoOdpoctu * castkaNaRozepsani / zakladZalohy).Round(2);
                            zakladDaneDoOdpoctu = castkaNaRozepsani - zakladDPHDoOdpoctu;
                        }

                        var odpocetDPHZalohy = new OdpocetDPHZalohy(data.Session);
                        odpocetDPHZalohy.SkupinaDPH = radek.SkupinaDPH; //nastavi skupinu a protist sazby
                        odpocetDPHZalohy.Zaklad = zakladDPHDoOdpoctu;
                        data.OdpocetDPH.Add(odpocetDPHZalohy);

                        odpocetDPHZalohy.Dan = zakladDaneDoOdpoctu;
                        rozepsano += (zakladDPHDoOdpoctu + zakladDaneDoOdpoctu);

                        // Rate is DanOdpocetKC over DanOdpocetCM, set only when the tax is
                        // non-zero.
                        if (radek.DanOdpocetCM != 0)
                            odpocetDPHZalohy.KurzMeny = Convert.ToSingle(radek.DanOdpocetKC / radek.DanOdpocetCM);

                        castkaNaRozepsani -= (zakladDPHDoOdpoctu + zakladDaneDoOdpoctu);

                    }
                }
            }

        }

        #endregion

    }
    #endregion
}
