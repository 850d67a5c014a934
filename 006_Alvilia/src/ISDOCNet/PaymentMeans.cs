/*
 * Holds the payment part of an ISDOC document for XmlSerializer. PaymentMeans wraps one Payment,
 * which has an optional paid amount, a means code, and Details carrying the due date, bank account
 * and payment symbols.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class PaymentMeans {

        public Payment Payment { get; set; }
    }

    [DebuggerStepThrough()]
    public class Payment {

        public decimal? PaidAmount { get; set; }

        [XmlIgnore]
        public bool PaidAmountSpecified => PaidAmount.HasValue;

        public PaymentMeansCode PaymentMeansCode { get; set; }

        public Details Details { get; set; }
    }

    /// <summary>
    /// Bankovní spojení a symboly platby.
    /// </summary>
    [DebuggerStepThrough()]
    public class Details {

        /// <summary>
        /// DataType "date" writes only the date part as xs:date and drops the time. Because
        /// PaymentDueDateSpecified is false when the date is null, a missing date leaves the
        /// element out.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime? PaymentDueDate { get; set; }

        [XmlIgnore]
        public bool PaymentDueDateSpecified => PaymentDueDate.HasValue;

        public string ID { get; set; }

        public string BankCode { get; set; }

        public string Name { get; set; }

        public string IBAN { get; set; }

        public string BIC { get; set; }

        public string VariableSymbol { get; set; }

        public string ConstantSymbol { get; set; }

        public string SpecificSymbol { get; set; }
    }
}
