/*
 * Card form for a single PracovniSmena, plus the task that opens it under the caption "Výkaz práce
 * za směnu". The card keeps the base initialization and pre-save steps and also reads each work
 * movement's request before saving.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    public class VykazPraceSmeny : FormKarta<PracovniSmena>
    {
        protected override void Init()
        {
            base.Init();
        }

        protected override void PredUlozit()
        {
            base.PredUlozit();


            foreach (var pohyb in FocusedDataObject.PohybyPrace)
            {
                if (pohyb.Pozadavek != null)
                {
                    var pozadavek = pohyb.Pozadavek;
                }
            }

        }
    }

    /// <summary>
    /// Task carrying the AXProxy attribute, named "VykazPraceSmenyTask".
    /// </summary>
    [AXProxy]
    public class VykazPraceSmenyTask : Uloha
    {
        public VykazPraceSmenyTask() : base()
        {
            this.Name = "VykazPraceSmenyTask";
            this.Caption = "Výkaz práce za směnu";
        }
        protected override object GetFormInternal()
        {
            // The card form is created without a reference to this task.
            return new VykazPraceSmeny();
        }
    }
}
