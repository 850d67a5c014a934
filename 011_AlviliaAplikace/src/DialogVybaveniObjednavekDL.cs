/*
 * Shows how many order keys the caller passed in, in two read-only-style text fields, along with a
 * protocol memo and a button. KliceObjednavek must be set before Init, because Init calls Count()
 * on it. JmenoSouboru returns the DL count field as text.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Alvilia.Aplikace
{
    public class DialogVybaveniObjednavekDL : Forms.FormKlasik
    {

        private AXButtonDataField ButtonVybavit;
        private AXTextDataField TxtBoxPocetDL;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxPocetVybranych;
        /// <summary>
        /// Count() enumerates the sequence once for each call, so a lazy sequence is evaluated
        /// twice during Init.
        /// </summary>
        public IEnumerable<object> KliceObjednavek { get; internal set; }

        public DialogVybaveniObjednavekDL(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            this.ButtonVybavit = new AXButtonDataField(this, null)
            {
                Name = "ButtonVybavit",
                Caption = "Vystavit DL a faktury"
            };
            this.ButtonVybavit.Clicked += new EventHandler(this.ButtonVybavit_Clicked);
            this.Add(this.ButtonVybavit);
            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);
            TxtBoxPocetDL = new AXTextDataField(this, "TxtBoxPocetDL");
            this.TxtBoxPocetDL.Caption = "Vybráno DL";
            // Data holds the integer count, not a string. JmenoSouboru formats it when it is read.
            this.TxtBoxPocetDL.Data = KliceObjednavek.Count();
            this.Add(this.TxtBoxPocetDL);
            TxtBoxPocetVybranych = new AXTextDataField(this, "TxtBoxPocetVybranych");
            TxtBoxPocetVybranych.CaptionBase = "Počet označených objednávek";
            TxtBoxPocetVybranych.Data = KliceObjednavek.Count();
            Add(TxtBoxPocetVybranych);

        }
        public override string GetCaption()
        {
            return "Vybavení objednávek DL";
        }
        public override string SerializationType
        {
            get
            {
                return base.SerializationType;
            }
        }

        private void ButtonVybavit_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This reads TxtBoxPocetDL, so it works only after Init. For example, three keys give "3".
        /// </summary>
        public string JmenoSouboru
        {
            get
            {
                return string.Format("{0}", TxtBoxPocetDL.Data);
            }
        }
    }
}
