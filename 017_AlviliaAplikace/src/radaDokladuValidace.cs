/*
 * Validation rules for document number series: checks on each property as it changes, a check of
 * the whole record when Reason is Validation and no property is named, and a year-based overlap
 * check on number ranges against other series of the same document type.
 */
using Torravio.Framework;
using DevExpress.Data;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadaDokladu))]
    public class radaDokladuValidace : AXDataRule<RadaDokladu>
    {
        #region Class interface

        public radaDokladuValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        #endregion

        #region AXDataRule overridden methods

        /// <summary>
        /// Each check sets e.Error, so a later failing check replaces the message from an earlier
        /// one.
        /// </summary>
        public override void OnChanged(RadaDokladu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.PropertyName == nameof(RadaDokladu.TypDokladu))
            {
                if (data.TypDokladu == null)
                {
                    e.Error = "Nezadán typ dokladu";
                }
            }

            if (e.PropertyName == nameof(RadaDokladu.UcetniRok))
            {
                if (data.UcetniRok == null)
                {
                    e.Error = "Nezadán rok";
                }
            }

            if (e.PropertyName == nameof(RadaDokladu.Rada))
            {
                if (String.IsNullOrWhiteSpace(data.Rada))
                {
                    e.Error = "Nezadána řada";
                }
            }

            if (e.PropertyName == nameof(RadaDokladu.CisloOd))
            {
                // A new series starts with its last used number one below its first number, e.g.
                // CisloOd 1 gives CisloMax 0.
                if (data.IsNew)
                {
                    data.CisloMax = data.CisloOd - 1;
                }
            }

            // Whole-record validation; if several checks fail, the last failing one supplies the
            // message, so a missing code wins over a missing type.
            if (e.Reason == IAXObjectChangedReasonEnum.Validation && e.PropertyName == null)
            {
                if (data.CisloDo < data.CisloOd)
                {
                    e.Error = "OD větší než DO";
                }

                if (data.TypDokladu == null)
                {
                    e.Error = "Nezadán typ dokladu";
                }

                if (string.IsNullOrWhiteSpace(data.Rada))
                {
                    e.Error = "Nezadán kód řady";
                }

                // The overlap check runs only when a year is set. Two ranges overlap unless one
                // ends before the other starts: an existing 1-100 conflicts with 50-150 but not
                // with 101-200. The record itself is excluded.
                if (data.UcetniRok != null)
                {
                    var conflict =
                        new XPQuery<RadaDokladu>(DataSpace).Where(rada => rada.TypDokladu == data.TypDokladu &&
                                                                          rada.UcetniRok == data.UcetniRok &&
                                                                          !((rada.CisloDo < data.CisloOd) ||
                                                                            rada.CisloOd > data.CisloDo) && rada != data)
                            .Select(rada => new {rada.Rada});

                    int count = conflict.Count();
                    if (count > 0)
                    {
                        string error = "Konflikt rozsahu s řadou ";
                        // The conflicting series codes are appended one after another to the
                        // message.
                        foreach (var r in conflict)
                        {
                            error += r.Rada;
                        }

                        e.Error = error;
                    }


                }
            }
        }

        /// <summary>
        /// The property names this rule supplies to the framework for validation.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>
                       {
                           nameof(RadaDokladu.TypDokladu), nameof(RadaDokladu.UcetniRok), nameof(RadaDokladu.Rada),
                           nameof(RadaDokladu.CisloOd), " ", nameof(RadaDokladu.UcetniRok)
                       };
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds three integer fields and has no behaviour.
    /// </summary>
    public struct RadaVRoceStruct
    {
        public int oid { set; get; }
        public int datainfo { set; get; }
        public int rok { set; get; }
    }
}
