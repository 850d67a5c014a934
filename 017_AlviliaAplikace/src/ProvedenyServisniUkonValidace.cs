/*
 * Keeps a performed service task's outcome flags consistent as each changes. A pass or a fail
 * clears the other and marks the task done, and marking the task not done clears both. For a done
 * task whose ServisniUkon is a check (Kontrola), clearing one outcome sets the other, so the task
 * stays either passed or failed.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ProvedenyServisniUkon))]
    public class ProvedenyServisniUkonValidace : Validace<ProvedenyServisniUkon>
    {
        public ProvedenyServisniUkonValidace(AXSpace dataSpace) : base(dataSpace)
        {
            
        }

        public override void OnChanged(ProvedenyServisniUkon data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.CollectionChanged)
            {
                // Clearing a pass on a done check flips it to a fail, mirroring the Nevyhovuje
                // branch below.
                if (e.PropertyName == "Vyhovuje")
                {
                    if (data.Vyhovuje)
                    {
                        data.Nevyhovuje = false;
                        data.Proveden = true;
                    }
                    else
                    {
                        if (data.ServisniUkon != null && data.ServisniUkon.Kontrola && data.Proveden)
                            data.Nevyhovuje = true;
                    }
                }
                if (e.PropertyName == "Nevyhovuje")
                {
                    if (data.Nevyhovuje)
                    {
                        data.Vyhovuje = false;
                        data.Proveden = true;
                    }
                    else
                    {
                        // For a check task that was done, clearing the fail turns it into a pass,
                        // so a done check always has one of the two outcomes.
                        if (data.ServisniUkon != null && data.ServisniUkon.Kontrola && data.Proveden)
                            data.Vyhovuje = true;
                    }
                }


                // If clearing the outcomes raises their own change events, Proveden is already
                // false by then, so the flip to the opposite outcome above does not fire.
                if (e.PropertyName == "Proveden")
                {
                    if (!data.Proveden)
                    {
                        data.Vyhovuje = false;
                        data.Nevyhovuje = false;
                    }
                }

            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>() { "Proveden", "Vyhovuje", "Nevyhovuje" };
            }
        }
    }
}
