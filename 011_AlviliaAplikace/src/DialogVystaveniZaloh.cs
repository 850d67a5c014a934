/*
 * Shows the number of passed order keys and a protocol memo, and offers one button that issues
 * advance invoices for those keys. KliceObjednavek must be set before Init, which counts it into a
 * field caption. Each click hands the keys to
 * ChovaniObjednavekDoslych.HromadneVystaveniZalohovychFaktur and shows the text that call leaves
 * in the protocol.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class DialogVystaveniZaloh : Forms.FormKlasik
    {

        private AXButtonDataField ButtonVybavit;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxPocetVybranych;
        public IEnumerable<object> KliceObjednavek { get; internal set; }

        public DialogVystaveniZaloh(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            this.ButtonVybavit = new AXButtonDataField(this, null)
            {
                Name = "ButtonVybavit",
                Caption = "Vyzvat k platbě"
            };
            this.ButtonVybavit.Clicked += new EventHandler(this.ButtonVybavit_Clicked);
            this.Add(this.ButtonVybavit);
            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);
            TxtBoxPocetVybranych = new AXTextDataField(this, "TxtBoxPocetVybranych");
            // The count becomes the caption text. For example, five keys show the caption "5" and
            // leave Data unset.
            TxtBoxPocetVybranych.CaptionBase = $"{KliceObjednavek.Count()}";
            Add(TxtBoxPocetVybranych);

        }
        public override string GetCaption()
        {
            return "Vystavení záloh - výzva k platbě";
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
            // Each click starts from an empty protocol, so the memo shows only the latest run and
            // not earlier ones.
            string protokol = "";
            ChovaniObjednavekDoslych.HromadneVystaveniZalohovychFaktur(ref protokol, KliceObjednavek);
            MemoDataFieldProtokol.Data = protokol;


        }
    }
}
