/*
 * Shows a dialog that builds one sample EET sale, signs it and sends it, writing the outcome into
 * a memo field. Init adds the Test button, the Protokol memo and a two-item Varianta radio. The
 * click handler reads the radio to keep the built-in test certificate and DIC or load both from
 * settings, then signs and, only when signing succeeds, sends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using X = DevExpress.Xpo;
using Ifc = DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class DialogTestEET : FormKlasik
    {
        private AXButtonDataField ButtonTestPalyground;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXRadioEdit RadioEditProstredi;

        public DialogTestEET(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            ReadOnly = false;

            this.ButtonTestPalyground = new AXButtonDataField(this);
            // 
            // ButtonTestPG
            // 
            this.ButtonTestPalyground.Name = "ButtonTestPG";
            this.ButtonTestPalyground.Caption = "Test";
            this.Add(this.ButtonTestPalyground);
            this.ButtonTestPalyground.Clicked += new System.EventHandler(this.ButtonTest_Clicked);
            // 
            // MemoDataFieldProtokol
            // 
            this.MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
            this.MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(this.MemoDataFieldProtokol);

            SupervisorKlasikCore.DejFirmuProgramu(DatovyProstor);

            RadioEditProstredi = new AXRadioEdit(this, nameof(RadioEditProstredi));
            RadioEditProstredi.Caption = "Varianta";
            RadioEditProstredi.AlwaysEditable = true;
            // Index 0 is the test item and index 1 the live item; the click handler relies on this
            // order.
            RadioEditProstredi.Items.AddRange(new List<string> { "Zkušební provoz", "Ostrý provoz"  });
            this.Add(this.RadioEditProstredi);
        }

        private void ButtonTest_Clicked(object sender, EventArgs e)
        {
            int castka = 20;
            bool playground = false;

            System.Text.StringBuilder sb = new();
            string sercis = EET.EET.sercis_zkusebniho_certifikatu;
            string dic = "CZ00000019";

            // Only index 0 keeps the built-in test certificate number and DIC; any other index,
            // including no selection, reads both from settings and trims them.
            if (RadioEditProstredi.SelectedIndex == 0)
            { 
                playground= true;
                sb.AppendLine("ZKUŠEBNÍ PROVOZ");
            }
            else
            {
                playground=false;
                sb.AppendLine("OSTRÝ PROVOZ");

                sercis = SupervisorKlasikCore.Nastaveni.CisloCerifikatuEET.Trim();
                dic = SupervisorKlasikCore.FirmaMajiteleLicence.Dic.Trim();
            }

            sb.AppendLine();
            // The sale uses fixed sample values: a base of 20 plus 4.2 of tax gives the total of
            // 24.2.
            var eet = new EET.EET()
            {
                DicPopl = dic,
                PoradCis = "X002",
                DatTrzby = DateTime.Now,
                CelkTrzba = 24.2M,
                ZaklDan1 = castka,
                Dan1 = 4.2M,
                IdProvoz = "11",
                IdPokl = "A",
                PrvniZaslani = true,
                SerioveCisloCertifikatu = sercis
            };


            // The two mode flags are always set opposite to each other, driven by the radio
            // choice.
            if (playground)
            {
                eet.TestovaciRezim = false;
                eet.Playground = true;
            }
            else
            {
                eet.TestovaciRezim = true;
                eet.Playground = false;
            }

            // Sending is attempted only after signing succeeds; either failure appends ChybaText
            // in place of the codes.
            if (eet.PodepisPlatbu())
            {
                sb.AppendLine("Vytvoření a podpis hlášení OK");
                sb.AppendLine($"BKP:{eet.BKP}");
                sb.AppendLine($"PKP:{eet.PKP}");
                sb.AppendLine();
                if (eet.OdesliPlatbu())
                {
                    sb.AppendLine("Odeslání hlášení OK");
                    sb.AppendLine($"FIK:{eet.FIK}");
                }
                else
                {
                    sb.AppendLine("Odeslání hlášení CHYBA");
                    sb.AppendLine(eet.ChybaText);
                }
            }
            else
            {
                sb.AppendLine("Vytvoření a podpis hlášení CHYBA");
                sb.AppendLine(eet.ChybaText);
            }

            // Each click replaces the whole memo content with the new protocol.
            this.MemoDataFieldProtokol.Data = sb.ToString();
        }
    }
}
