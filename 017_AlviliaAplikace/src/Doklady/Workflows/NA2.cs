/*
 * Models an offer (Nabidka) as a state machine over SystemoveStavNabidkyEnum values. ExistujeSipka
 * decides from the source and target system states alone whether an arrow exists, and
 * LzePrejitDoStavu decides from the offer's data whether a target state can be entered. The main
 * path runs Neurčeno, Zápis, Schválení, then Doplnění or Schváleno, then Odeslano and Objednáno,
 * with CekaniNaOdpoved leading back to Objednáno.
 */
using System;
using System.Linq;

using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class NA2 : AXEnumStateMachine<Nabidka, StavNabidky, SystemoveStavNabidkyEnum>
    {
        /// <summary>
        /// Only the enum values are compared; the StavNabidky arguments S1 and S2 are not read.
        /// </summary>
        protected override bool ExistujeSipka(StavNabidky S1, SystemoveStavNabidkyEnum s1, StavNabidky S2, SystemoveStavNabidkyEnum s2)
        {
            if (s1 == SystemoveStavNabidkyEnum.Neurčeno && s2 == SystemoveStavNabidkyEnum.Zápis) return true;
            if (s1 == SystemoveStavNabidkyEnum.Zápis && s2 == SystemoveStavNabidkyEnum.Schválení) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Doplnění) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Nepřijato) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schválení && s2 == SystemoveStavNabidkyEnum.Schváleno) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schváleno && s2 == SystemoveStavNabidkyEnum.Odeslano) return true;
            if (s1 == SystemoveStavNabidkyEnum.Schváleno && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
            if (s1 == SystemoveStavNabidkyEnum.Odeslano && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
            if (s1 == SystemoveStavNabidkyEnum.CekaniNaOdpoved && s2 == SystemoveStavNabidkyEnum.Objednáno) return true;
            if (s1 == SystemoveStavNabidkyEnum.Objednáno && s2 == SystemoveStavNabidkyEnum.CekaniNaOdpoved) return true;
            if (s1 == SystemoveStavNabidkyEnum.Nepřijato && s2 == SystemoveStavNabidkyEnum.Zrušeno) return true;
            // These two catch-all checks admit an arrow into Nepřijato or Zrušeno from every
            // source state, Neurčeno included.
            if (s2 == SystemoveStavNabidkyEnum.Nepřijato) return true;
            if (s2 == SystemoveStavNabidkyEnum.Zrušeno) return true;

            return false;
        }

        /// <summary>
        /// The stav argument is not read; the result depends only on the target system state s and
        /// the offer data.
        /// </summary>
        public override bool LzePrejitDoStavu(StavNabidky stav, SystemoveStavNabidkyEnum s, Nabidka data)
        {
            switch (s)
            {
                // Neurčeno can never be entered, so it can only be a starting point.
                case SystemoveStavNabidkyEnum.Neurčeno:
                    return false;
                case SystemoveStavNabidkyEnum.Zápis:
                    return true;
                case SystemoveStavNabidkyEnum.Doplnění:
                    return data.Schvaleni == SchvaleniDokladuEnum.VrácenoKPřepracování;
                case SystemoveStavNabidkyEnum.Schválení:
                    {
                        // Needs the offer not to be in progress and at least one row with a
                        // non-zero quantity; no rows, or all rows at zero, give false.
                        return !data.JeRozpracovan && data.Radky.Any(x => x.Mnozstvi != 0);
                    }

                case SystemoveStavNabidkyEnum.Schváleno:
                    return data.Schvaleno;
                case SystemoveStavNabidkyEnum.CekaniNaOdpoved:
                    {
                        if (data.Schvaleno)
                        {
                            // The offer must be approved and have at least one row that is neither
                            // ordered nor cancelled.
                            return data.Radky.Any(x => x.ObjednanoRadek == null && !x.Stornovano);
                        }
                        return false;
                    }
                case SystemoveStavNabidkyEnum.Odeslano:
                    {
                        // True once any activity linked through the offer's GUID is an email whose
                        // send time is later than DateTime.MinValue, meaning a send time has been
                        // recorded.
                        return data.GUID.Aktivity.Select(v => v.Aktivita).Any(x => x.JeEmailovaZprava && (x.Odeslano > DateTime.MinValue));
                    }
                case SystemoveStavNabidkyEnum.Objednáno:
                    {
                        // The Any guard stops an offer with no rows, or with only cancelled rows,
                        // from passing. Example: one row ordered and one cancelled gives true; one
                        // row ordered and one still open gives false.
                        if (data.Radky.Any(x => x.ObjednanoRadek != null)) return data.Radky.All(x => x.ObjednanoRadek != null || x.Stornovano);

                        return false;
                    }
                case SystemoveStavNabidkyEnum.Zrušeno:
                    return data.JeStornovano();
                case SystemoveStavNabidkyEnum.Nepřijato:
                    return data.Nerealizovano;
                default:
                    return false;
            }
        }
    }
}
