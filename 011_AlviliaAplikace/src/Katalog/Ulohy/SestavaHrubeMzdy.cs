/*
 * Defines a payroll task whose form is a gross-wage report over MzdovaSlozka records. The form,
 * during Init, adds spin controls for a year and a month range, both defaulting to the current
 * payroll closing. It then registers four filter conditions and offers four variant names.
 * DejObjektPopisu reads the controls, so it works only after Init has run.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Sestavy;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using System.Data;
using System.Collections.Generic;
using DevExpress.Data;
using SkiaSharp;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaHrubeMzdy : Uloha
    {
        protected override object GetFormInternal()
        {
            // A new form instance is built on each call.
            return new FormSestavaHrubeMzdy();
            
        }
    }

    public class FormSestavaHrubeMzdy : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Both fields are read once, at construction, and used only as the spin controls' starting
        /// values.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        /// <summary>
        /// Stays null until Init calls InitializeComponent.
        /// </summary>
        private AXSpinControl ControlRok;
        private AXSpinControl ControlMesicOd;
        private AXSpinControl ControlMesicDo;

        public FormSestavaHrubeMzdy() : base(null)
        {
        }

        private void InitializeComponent()
        {
            ControlRok = new AXSpinControl(this, "controlrok") { Caption = "Rok", Data = AktualniRok, Enabled = true};
            Add(ControlRok);
            ControlMesicOd = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc Od", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            Add(ControlMesicOd);
            ControlMesicDo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc Do", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            Add(ControlMesicDo);
        }

       

        protected override void Init()
        {
            base.Init();
            // The controls are added only after the base form has initialised.
            InitializeComponent();

            // Employee and profession are reached through SkupinaDokladu, while DruhMzdy and
            // Stredisko are filtered directly on the record.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec",
                VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DruhMzdy>("DruhMzdy", "DruhMzdy", "CDM", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Profese>("Profese", "SkupinaDokladu.Zamestnanec.Profese", "Profese",
                VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Nákladové středisko",
                VariantaPodminkySestavyEnum.Where);
        }

        public override List<string> DejVarianty()
        {
            return new List<string> { "Hrubé mzdy a náhrady dle zaměstnanců", "Nákladové HM dle středisek činností", "Zaměstnanci bez hrubé mzdy", "Soupis hrubých mezd" };
        }

        public override object DejObjektPopisu()
        {
            // The tuple holds the description, year, month from and month to, in that order; each
            // Data value is cast to int.
            return new Tuple<string, int, int, int>(DejPopisCriteria(), (int)ControlRok.Data, (int)ControlMesicOd.Data, (int)ControlMesicDo.Data);
        }
    }
}
