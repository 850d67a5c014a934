/*
 * Models the tax recapitulation and the document totals for XmlSerializer. TaxTotal holds a list
 * of TaxSubTotal entries plus the overall tax amounts. Each TaxSubTotal carries base, tax and
 * tax-inclusive amounts, the already-claimed and difference amounts, each in a domestic and a Curr
 * form, and a TaxCategory for the rate. LegalMonetaryTotal gives the document-level sums up to the
 * payable amount. Every optional number is a nullable decimal with a read-only XmlIgnore'd
 * XxxSpecified flag, so XmlSerializer omits the element when the value is null and writes it, even
 * as 0, when it is set.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    /// <summary>
    /// Daňová rekapitulace: jeden TaxSubTotal na sazbu DPH.
    /// </summary>
    [DebuggerStepThrough()]
    public class TaxTotal {

        /// <summary>
        /// XmlElement on a list writes each entry as a TaxSubTotal element directly inside
        /// TaxTotal, with no wrapping element. An empty or null list writes none.
        /// </summary>
        [XmlElement("TaxSubTotal")]
        public List<TaxSubTotal> TaxSubTotal { get; set; }

        public decimal? TaxAmount { get; set; }

        /// <summary>
        /// The flag has no setter, so it always mirrors TaxAmount. Setting TaxAmount is the only
        /// way to make the element appear.
        /// </summary>
        [XmlIgnore]
        public bool TaxAmountSpecified => TaxAmount.HasValue;

        public decimal? TaxAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxAmountCurrSpecified => TaxAmountCurr.HasValue;
    }

    /// <summary>
    /// The rate itself sits in TaxCategory. Every amount beside it is optional and stored
    /// independently, and no sum between them is computed or checked here.
    /// </summary>
    [DebuggerStepThrough()]
    public class TaxSubTotal {

        public decimal? TaxableAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxableAmountCurrSpecified => TaxableAmountCurr.HasValue;

        public decimal? TaxableAmount { get; set; }

        [XmlIgnore]
        public bool TaxableAmountSpecified => TaxableAmount.HasValue;

        public decimal? TaxAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxAmountCurrSpecified => TaxAmountCurr.HasValue;

        public decimal? TaxAmount { get; set; }

        [XmlIgnore]
        public bool TaxAmountSpecified => TaxAmount.HasValue;

        public decimal? TaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxInclusiveAmountCurrSpecified => TaxInclusiveAmountCurr.HasValue;

        public decimal? TaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool TaxInclusiveAmountSpecified => TaxInclusiveAmount.HasValue;

        /// <summary>
        /// The AlreadyClaimed and Difference members follow the same pattern of domestic and Curr
        /// pairs. A sub total that sets none of them writes only the base, tax and inclusive
        /// amounts it has.
        /// </summary>
        public decimal? AlreadyClaimedTaxableAmountCurr { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxableAmountCurrSpecified => AlreadyClaimedTaxableAmountCurr.HasValue;

        public decimal? AlreadyClaimedTaxableAmount { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxableAmountSpecified => AlreadyClaimedTaxableAmount.HasValue;

        public decimal? AlreadyClaimedTaxAmountCurr { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxAmountCurrSpecified => AlreadyClaimedTaxAmountCurr.HasValue;

        public decimal? AlreadyClaimedTaxAmount { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxAmountSpecified => AlreadyClaimedTaxAmount.HasValue;

        public decimal? AlreadyClaimedTaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxInclusiveAmountCurrSpecified => AlreadyClaimedTaxInclusiveAmountCurr.HasValue;

        public decimal? AlreadyClaimedTaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxInclusiveAmountSpecified => AlreadyClaimedTaxInclusiveAmount.HasValue;

        public decimal? DifferenceTaxableAmountCurr { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxableAmountCurrSpecified => DifferenceTaxableAmountCurr.HasValue;

        public decimal? DifferenceTaxableAmount { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxableAmountSpecified => DifferenceTaxableAmount.HasValue;

        public decimal? DifferenceTaxAmountCurr { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxAmountCurrSpecified => DifferenceTaxAmountCurr.HasValue;

        public decimal? DifferenceTaxAmount { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxAmountSpecified => DifferenceTaxAmount.HasValue;

        public decimal? DifferenceTaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxInclusiveAmountCurrSpecified => DifferenceTaxInclusiveAmountCurr.HasValue;

        public decimal? DifferenceTaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxInclusiveAmountSpecified => DifferenceTaxInclusiveAmount.HasValue;

        /// <summary>
        /// TaxCategory has no Specified flag: when it is null XmlSerializer leaves it out, and when
        /// it is set each of its own members is written only if it has a value.
        /// </summary>
        public TaxCategory TaxCategory { get; set; }
    }

    /// <summary>
    /// Unlike ClassifiedTaxCategory on invoice lines, this category has no VATCalculationMethod but
    /// adds LocalReverseChargeFlag.
    /// </summary>
    [DebuggerStepThrough()]
    public class TaxCategory {

        /// <summary>
        /// A Percent of 0 is still written, since only null clears PercentSpecified. This keeps a
        /// zero rate distinct from a missing one.
        /// </summary>
        public decimal? Percent { get; set; }

        [XmlIgnore]
        public bool PercentSpecified => Percent.HasValue;

        public bool? VATApplicable { get; set; }

        [XmlIgnore]
        public bool VATApplicableSpecified => VATApplicable.HasValue;

        /// <summary>
        /// For bool? the same flag decides whether the element is written: false is written as
        /// false, and only null omits it.
        /// </summary>
        public bool? LocalReverseChargeFlag { get; set; }

        [XmlIgnore]
        public bool LocalReverseChargeFlagSpecified => LocalReverseChargeFlag.HasValue;
    }

    /// <summary>
    /// Součty dokladu; *Curr v cizí měně, ostatní v tuzemské.
    /// </summary>
    [DebuggerStepThrough()]
    public class LegalMonetaryTotal {

        /// <summary>
        /// Each total pairs a domestic amount with its Curr counterpart, and each is nullable on
        /// its own, so either can be set without the other and the unset one stays out of the XML.
        /// </summary>
        public decimal? TaxExclusiveAmount { get; set; }

        [XmlIgnore]
        public bool TaxExclusiveAmountSpecified => TaxExclusiveAmount.HasValue;

        public decimal? TaxExclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxExclusiveAmountCurrSpecified => TaxExclusiveAmountCurr.HasValue;

        public decimal? TaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool TaxInclusiveAmountSpecified => TaxInclusiveAmount.HasValue;

        public decimal? TaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool TaxInclusiveAmountCurrSpecified => TaxInclusiveAmountCurr.HasValue;

        public decimal? AlreadyClaimedTaxExclusiveAmount { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxExclusiveAmountSpecified => AlreadyClaimedTaxExclusiveAmount.HasValue;

        public decimal? AlreadyClaimedTaxExclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxExclusiveAmountCurrSpecified => AlreadyClaimedTaxExclusiveAmountCurr.HasValue;

        public decimal? AlreadyClaimedTaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxInclusiveAmountSpecified => AlreadyClaimedTaxInclusiveAmount.HasValue;

        public decimal? AlreadyClaimedTaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool AlreadyClaimedTaxInclusiveAmountCurrSpecified => AlreadyClaimedTaxInclusiveAmountCurr.HasValue;

        public decimal? DifferenceTaxExclusiveAmount { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxExclusiveAmountSpecified => DifferenceTaxExclusiveAmount.HasValue;

        public decimal? DifferenceTaxExclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxExclusiveAmountCurrSpecified => DifferenceTaxExclusiveAmountCurr.HasValue;

        public decimal? DifferenceTaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxInclusiveAmountSpecified => DifferenceTaxInclusiveAmount.HasValue;

        public decimal? DifferenceTaxInclusiveAmountCurr { get; set; }

        [XmlIgnore]
        public bool DifferenceTaxInclusiveAmountCurrSpecified => DifferenceTaxInclusiveAmountCurr.HasValue;

        /// <summary>
        /// No member derives PayableAmount from the rounding and deposit amounts. Each total is
        /// stored exactly as assigned.
        /// </summary>
        public decimal? PayableRoundingAmount { get; set; }

        [XmlIgnore]
        public bool PayableRoundingAmountSpecified => PayableRoundingAmount.HasValue;

        public decimal? PayableRoundingAmountCurr { get; set; }

        [XmlIgnore]
        public bool PayableRoundingAmountCurrSpecified => PayableRoundingAmountCurr.HasValue;

        public decimal? PaidDepositsAmount { get; set; }

        [XmlIgnore]
        public bool PaidDepositsAmountSpecified => PaidDepositsAmount.HasValue;

        public decimal? PaidDepositsAmountCurr { get; set; }

        [XmlIgnore]
        public bool PaidDepositsAmountCurrSpecified => PaidDepositsAmountCurr.HasValue;

        public decimal? PayableAmount { get; set; }

        [XmlIgnore]
        public bool PayableAmountSpecified => PayableAmount.HasValue;

        public decimal? PayableAmountCurr { get; set; }

        [XmlIgnore]
        public bool PayableAmountCurrSpecified => PayableAmountCurr.HasValue;
    }
}
