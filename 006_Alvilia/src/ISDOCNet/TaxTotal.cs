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

        [XmlElement("TaxSubTotal")]
        public List<TaxSubTotal> TaxSubTotal { get; set; }

        public decimal? TaxAmount { get; set; }

        public decimal? TaxAmountCurr { get; set; }
    }

    [DebuggerStepThrough()]
    public class TaxSubTotal {

        public decimal? TaxableAmountCurr { get; set; }

        public decimal? TaxableAmount { get; set; }

        public decimal? TaxAmountCurr { get; set; }

        public decimal? TaxAmount { get; set; }

        public decimal? TaxInclusiveAmountCurr { get; set; }

        public decimal? TaxInclusiveAmount { get; set; }

        public decimal? AlreadyClaimedTaxableAmountCurr { get; set; }

        public decimal? AlreadyClaimedTaxableAmount { get; set; }

        public decimal? AlreadyClaimedTaxAmountCurr { get; set; }

        public decimal? AlreadyClaimedTaxAmount { get; set; }

        public decimal? AlreadyClaimedTaxInclusiveAmountCurr { get; set; }

        public decimal? AlreadyClaimedTaxInclusiveAmount { get; set; }

        public decimal? DifferenceTaxableAmountCurr { get; set; }

        public decimal? DifferenceTaxableAmount { get; set; }

        public decimal? DifferenceTaxAmountCurr { get; set; }

        public decimal? DifferenceTaxAmount { get; set; }

        public decimal? DifferenceTaxInclusiveAmountCurr { get; set; }

        public decimal? DifferenceTaxInclusiveAmount { get; set; }

        public TaxCategory TaxCategory { get; set; }
    }

    [DebuggerStepThrough()]
    public class TaxCategory {

        public decimal? Percent { get; set; }

        public bool? VATApplicable { get; set; }

        public bool? LocalReverseChargeFlag { get; set; }
    }

    /// <summary>
    /// Součty dokladu; *Curr v cizí měně, ostatní v tuzemské.
    /// </summary>
    [DebuggerStepThrough()]
    public class LegalMonetaryTotal {

        public decimal? TaxExclusiveAmount { get; set; }

        public decimal? TaxExclusiveAmountCurr { get; set; }

        public decimal? TaxInclusiveAmount { get; set; }

        public decimal? TaxInclusiveAmountCurr { get; set; }

        public decimal? AlreadyClaimedTaxExclusiveAmount { get; set; }

        public decimal? AlreadyClaimedTaxExclusiveAmountCurr { get; set; }

        public decimal? AlreadyClaimedTaxInclusiveAmount { get; set; }

        public decimal? AlreadyClaimedTaxInclusiveAmountCurr { get; set; }

        public decimal? DifferenceTaxExclusiveAmount { get; set; }

        public decimal? DifferenceTaxExclusiveAmountCurr { get; set; }

        public decimal? DifferenceTaxInclusiveAmount { get; set; }

        public decimal? DifferenceTaxInclusiveAmountCurr { get; set; }

        public decimal? PayableRoundingAmount { get; set; }

        public decimal? PayableRoundingAmountCurr { get; set; }

        public decimal? PaidDepositsAmount { get; set; }

        public decimal? PaidDepositsAmountCurr { get; set; }

        public decimal? PayableAmount { get; set; }

        public decimal? PayableAmountCurr { get; set; }
    }
}
