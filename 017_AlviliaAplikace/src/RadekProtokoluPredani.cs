/*
 * Persistent line of a loan handover protocol that ties one loan line to its protocol, with the
 * lent date, lent quantity, starting motor hours and a note. Each property goes through
 * GetMemberValue and SetMemberValue with its own backing field. RadekProtokoluPredaniValidace
 * reacts to changes of the inclusion flag and the quantity.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek protokolu předání")]
    public class RadekProtokoluPredani : DatovyObjekt
    {
        /// <summary>
        /// Backs a reference whose Association pairs with the protocol's Radky collection, which
        /// the validator searches for matching set-item lines.
        /// </summary>
        private Alvilia.Aplikace.ProtokolPredaniZapujcky _ProtokolPredani;
        /// <summary>
        /// Unlike the protocol reference, this one has no Association attribute.
        /// </summary>
        private Alvilia.Aplikace.RadekZapujcky _RadekZapujcky;
        private System.Nullable<System.DateTime> _DatumZapujcky;
        private double _Zapujceno;
        private decimal _MotohodinyPocatek;
        private string _Poznamka;
        /// <summary>
        /// Starts true, so a newly created line is included in the handover until the user unticks
        /// it.
        /// </summary>
        private bool _ZahrnoutDoProtokoluPredani = true;


        public RadekProtokoluPredani(Session session) : base(session) 
        { 
        }

        /// <summary>
        /// Lines opt out of GUID generation through this override.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Protokol předání
        /// </summary>
        [Association("ProtokolPredani-Radky")]
        [AXBindable("Protokol předání")]
        public Alvilia.Aplikace.ProtokolPredaniZapujcky ProtokolPredani
        {
            get
            {
                return this.GetMemberValue<Alvilia.Aplikace.ProtokolPredaniZapujcky>("ProtokolPredani", ref this._ProtokolPredani);
            }
            set
            {
                this.SetMemberValue<Alvilia.Aplikace.ProtokolPredaniZapujcky>("ProtokolPredani", value, ref this._ProtokolPredani);
            }
        }

        /// <summary>
        /// Řádek zápůjčky.
        /// </summary>
        [AXBindable("Řádek zápůjčky")]
        public Alvilia.Aplikace.RadekZapujcky RadekZapujcky
        {
            get
            {
                return this.GetMemberValue<Alvilia.Aplikace.RadekZapujcky>("RadekZapujcky", ref this._RadekZapujcky);
            }
            set
            {
                this.SetMemberValue<Alvilia.Aplikace.RadekZapujcky>("RadekZapujcky", value, ref this._RadekZapujcky);
            }
        }

        /// <summary>
        /// Zahrnout do protokolu předání
        /// </summary>
        [AXBindable("Zahrnout do protokolu předání", ShortDisplayName = "Předáno")]
        [NonPersistent]
        public bool ZahrnoutDoProtokoluPredani
        {
            // The property is NonPersistent and never stored, so a line loaded again shows the
            // initializer value true rather than the choice made before saving.
            get { return GetMemberValue<bool>("ZahrnoutDoProtokoluPredani", ref _ZahrnoutDoProtokoluPredani); }
            set { SetMemberValue<bool>("ZahrnoutDoProtokoluPredani", value, ref _ZahrnoutDoProtokoluPredani); }
        }

        /// <summary>
        /// Datum zápůjčky 
        /// </summary>
        [AXBindable("Datum zápůjčení")]
        public System.Nullable<System.DateTime> DatumZapujcky
        {
            get
            {
                return this.GetMemberValue<System.Nullable<System.DateTime>>("DatumZapujcky", ref this._DatumZapujcky);
            }
            set
            {
                this.SetMemberValue<System.Nullable<System.DateTime>>("DatumZapujcky", value, ref this._DatumZapujcky);
            }
        }

        /// <summary>
        /// Zapůjčeno
        /// </summary>
        [AXBindable("MJ půjčeno", ShortDisplayName = "Půjčeno")]
        public double Zapujceno
        {
            // Set-item lines receive this value multiplied by the item's per-set quantity and
            // rounded to 3 decimals.
            get
            {
                return this.GetMemberValue<double>("Zapujceno", ref this._Zapujceno);
            }
            set
            {
                this.SetMemberValue<double>("Zapujceno", value, ref this._Zapujceno);
            }
        }

        /// <summary>
        /// Motohodiny počáteční
        /// </summary>
        [AXBindable("MotoHod počátek")]
        [NeKopirovat]
        public decimal MotohodinyPocatek
        {
            // Carries the NeKopirovat attribute, which no other property on this line has.
            get
            {
                return this.GetMemberValue<decimal>("MotohodinyPocatek", ref this._MotohodinyPocatek);
            }
            set
            {
                this.SetMemberValue<decimal>("MotohodinyPocatek", value, ref this._MotohodinyPocatek);
            }
        }

        /// <summary>
        /// Poznámka
        /// </summary>
        [AXBindable("Poznámka předání")]
        [Size(1024)]
        public string Poznamka
        {
            // Limited to 1024 characters by the Size attribute.
            get
            {
                return this.GetMemberValue<string>("Poznamka", ref this._Poznamka);
            }
            set
            {
                this.SetMemberValue<string>("Poznamka", value, ref this._Poznamka);
            }
        }
    }
}
