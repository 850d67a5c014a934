/*
 * Registers three codebook tasks that open editing forms: blocked document numbers, sales-receipt
 * payment kinds and document series. Each constructor sets the task's Name and visible Caption.
 * GetFormInternal builds a new form on every call, using the generic FormCiselnik for the first
 * two and a dedicated form for the series.
 */
using System;
using Torravio.Framework.Application;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDerRadDokladu : Uloha
    {
        public CiselnikDerRadDokladu()
        {
            Name = "CiselnikDerRadDokladu";
            Caption = "Díry řad dokladů";
        }

        protected override Object GetFormInternal()
        {
            return new FormCiselnik<BlokovaneCisloDokladu>();
        }
    }

    public class CiselnikDruhyPlatebProdejky : Uloha
    {
        public CiselnikDruhyPlatebProdejky()
        {
            Name = "CiselnikDruhyPlatebProdejky";
            Caption = "Platební druhy prodejky";
        }

        protected override Object GetFormInternal()
        {
            return new FormCiselnik<DruhPlatbyProdejky>();
        }
    }

    public class CiselnikRadyDokladu : Uloha
    {
        public CiselnikRadyDokladu()
        {
            Name = "CiselnikRadyDokladu";
            Caption = "Řady dokladů";
        }

        protected override Object GetFormInternal()
        {
            return new CiselnikRadyDokladuForm();
        }
    }
}
