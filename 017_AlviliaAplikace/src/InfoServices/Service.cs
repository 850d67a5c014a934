using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System;

namespace InfoServices
{
    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tGetListOfErasedInput
    {

        private object[] itemsField;

        private ItemsChoiceType[] itemsElementNameField;

        private tGetListOfErasedInputDmMessageType dmMessageTypeField;

        private tGetListOfErasedInputDmOutFormat dmOutFormatField;

        /// <remarks/>
        [XmlElementAttribute("dmFromDate", typeof(System.DateTime), DataType = "date", Order = 0)]
        [XmlElementAttribute("dmMonth", typeof(string), DataType = "positiveInteger", Order = 0)]
        [XmlElementAttribute("dmToDate", typeof(System.DateTime), DataType = "date", Order = 0)]
        [XmlElementAttribute("dmYear", typeof(string), DataType = "positiveInteger", Order = 0)]
        [XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("ItemsElementName", Order = 1)]
        [XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 2)]
        public tGetListOfErasedInputDmMessageType dmMessageType
        {
            get
            {
                return this.dmMessageTypeField;
            }
            set
            {
                this.dmMessageTypeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 3)]
        public tGetListOfErasedInputDmOutFormat dmOutFormat
        {
            get
            {
                return this.dmOutFormatField;
            }
            set
            {
                this.dmOutFormatField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tEraseMessageOutput
    {

        private tStatus dmStatusField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public tStatus dmStatus
        {
            get
            {
                return this.dmStatusField;
            }
            set
            {
                this.dmStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tEraseMessageIntput
    {

        private string dmIDField;

        private bool dmIncomingField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public string dmID
        {
            get
            {
                return this.dmIDField;
            }
            set
            {
                this.dmIDField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public bool dmIncoming
        {
            get
            {
                return this.dmIncomingField;
            }
            set
            {
                this.dmIncomingField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tGetAuthorOutput
    {

        private string userTypeField;

        private string authorNameField;

        private tStatus dmStatusField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public string userType
        {
            get
            {
                return this.userTypeField;
            }
            set
            {
                this.userTypeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 1)]
        public string authorName
        {
            get
            {
                return this.authorNameField;
            }
            set
            {
                this.authorNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 2)]
        public tStatus dmStatus
        {
            get
            {
                return this.dmStatusField;
            }
            set
            {
                this.dmStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tGetAuthorInput
    {

        private string dmIDField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public string dmID
        {
            get
            {
                return this.dmIDField;
            }
            set
            {
                this.dmIDField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tStateChangesRecord
    {

        private string dmIDField;

        private System.DateTime dmEventTimeField;

        private int dmMessageStatusField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public string dmID
        {
            get
            {
                return this.dmIDField;
            }
            set
            {
                this.dmIDField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public System.DateTime dmEventTime
        {
            get
            {
                return this.dmEventTimeField;
            }
            set
            {
                this.dmEventTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 2)]
        public int dmMessageStatus
        {
            get
            {
                return this.dmMessageStatusField;
            }
            set
            {
                this.dmMessageStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tStateChangesArray
    {

        private tStateChangesRecord[] dmRecordField;

        /// <remarks/>
        [XmlElementAttribute("dmRecord", Order = 0)]
        public tStateChangesRecord[] dmRecord
        {
            get
            {
                return this.dmRecordField;
            }
            set
            {
                this.dmRecordField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tGetStateChangesOutput
    {

        private tStateChangesArray dmRecordsField;

        private tStatus dmStatusField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public tStateChangesArray dmRecords
        {
            get
            {
                return this.dmRecordsField;
            }
            set
            {
                this.dmRecordsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public tStatus dmStatus
        {
            get
            {
                return this.dmStatusField;
            }
            set
            {
                this.dmStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tGetStateChangesInput
    {

        private System.Nullable<System.DateTime> dmFromTimeField;

        private System.Nullable<System.DateTime> dmToTimeField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public System.Nullable<System.DateTime> dmFromTime
        {
            get
            {
                return this.dmFromTimeField;
            }
            set
            {
                this.dmFromTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 1)]
        public System.Nullable<System.DateTime> dmToTime
        {
            get
            {
                return this.dmToTimeField;
            }
            set
            {
                this.dmToTimeField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tListOfFReceivedInput
    {

        private System.Nullable<System.DateTime> dmFromTimeField;

        private System.Nullable<System.DateTime> dmToTimeField;

        private string dmRecipientOrgUnitNumField;

        private string dmStatusFilterField;

        private string dmOffsetField;

        private string dmLimitField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public System.Nullable<System.DateTime> dmFromTime
        {
            get
            {
                return this.dmFromTimeField;
            }
            set
            {
                this.dmFromTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 1)]
        public System.Nullable<System.DateTime> dmToTime
        {
            get
            {
                return this.dmToTimeField;
            }
            set
            {
                this.dmToTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 2)]
        public string dmRecipientOrgUnitNum
        {
            get
            {
                return this.dmRecipientOrgUnitNumField;
            }
            set
            {
                this.dmRecipientOrgUnitNumField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 3)]
        public string dmStatusFilter
        {
            get
            {
                return this.dmStatusFilterField;
            }
            set
            {
                this.dmStatusFilterField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 4)]
        public string dmOffset
        {
            get
            {
                return this.dmOffsetField;
            }
            set
            {
                this.dmOffsetField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 5)]
        public string dmLimit
        {
            get
            {
                return this.dmLimitField;
            }
            set
            {
                this.dmLimitField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tRecord
    {

        private int dmOrdinalField;

        private string dmIDField;

        private string dbIDSenderField;

        private string dmSenderField;

        private string dmSenderAddressField;

        private int dmSenderTypeField;

        private string dmRecipientField;

        private string dmRecipientAddressField;

        private System.Nullable<bool> dmAmbiguousRecipientField;

        private bool dmAmbiguousRecipientFieldSpecified;

        private string dmSenderOrgUnitField;

        private string dmSenderOrgUnitNumField;

        private string dbIDRecipientField;

        private string dmRecipientOrgUnitField;

        private string dmRecipientOrgUnitNumField;

        private string dmToHandsField;

        private string dmAnnotationField;

        private string dmRecipientRefNumberField;

        private string dmSenderRefNumberField;

        private string dmRecipientIdentField;

        private string dmSenderIdentField;

        private string dmLegalTitleLawField;

        private string dmLegalTitleYearField;

        private string dmLegalTitleSectField;

        private string dmLegalTitleParField;

        private string dmLegalTitlePointField;

        private System.Nullable<bool> dmPersonalDeliveryField;

        private System.Nullable<bool> dmAllowSubstDeliveryField;

        private string dmMessageStatusField;

        private string dmAttachmentSizeField;

        private System.Nullable<System.DateTime> dmDeliveryTimeField;

        private System.Nullable<System.DateTime> dmAcceptanceTimeField;

        private string dmTypeField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public int dmOrdinal
        {
            get
            {
                return this.dmOrdinalField;
            }
            set
            {
                this.dmOrdinalField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public string dmID
        {
            get
            {
                return this.dmIDField;
            }
            set
            {
                this.dmIDField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 2)]
        public string dbIDSender
        {
            get
            {
                return this.dbIDSenderField;
            }
            set
            {
                this.dbIDSenderField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 3)]
        public string dmSender
        {
            get
            {
                return this.dmSenderField;
            }
            set
            {
                this.dmSenderField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 4)]
        public string dmSenderAddress
        {
            get
            {
                return this.dmSenderAddressField;
            }
            set
            {
                this.dmSenderAddressField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 5)]
        public int dmSenderType
        {
            get
            {
                return this.dmSenderTypeField;
            }
            set
            {
                this.dmSenderTypeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 6)]
        public string dmRecipient
        {
            get
            {
                return this.dmRecipientField;
            }
            set
            {
                this.dmRecipientField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 7)]
        public string dmRecipientAddress
        {
            get
            {
                return this.dmRecipientAddressField;
            }
            set
            {
                this.dmRecipientAddressField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 8)]
        public System.Nullable<bool> dmAmbiguousRecipient
        {
            get
            {
                return this.dmAmbiguousRecipientField;
            }
            set
            {
                this.dmAmbiguousRecipientField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool dmAmbiguousRecipientSpecified
        {
            get
            {
                return this.dmAmbiguousRecipientFieldSpecified;
            }
            set
            {
                this.dmAmbiguousRecipientFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 9)]
        public string dmSenderOrgUnit
        {
            get
            {
                return this.dmSenderOrgUnitField;
            }
            set
            {
                this.dmSenderOrgUnitField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 10)]
        public string dmSenderOrgUnitNum
        {
            get
            {
                return this.dmSenderOrgUnitNumField;
            }
            set
            {
                this.dmSenderOrgUnitNumField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 11)]
        public string dbIDRecipient
        {
            get
            {
                return this.dbIDRecipientField;
            }
            set
            {
                this.dbIDRecipientField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 12)]
        public string dmRecipientOrgUnit
        {
            get
            {
                return this.dmRecipientOrgUnitField;
            }
            set
            {
                this.dmRecipientOrgUnitField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 13)]
        public string dmRecipientOrgUnitNum
        {
            get
            {
                return this.dmRecipientOrgUnitNumField;
            }
            set
            {
                this.dmRecipientOrgUnitNumField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 14)]
        public string dmToHands
        {
            get
            {
                return this.dmToHandsField;
            }
            set
            {
                this.dmToHandsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 15)]
        public string dmAnnotation
        {
            get
            {
                return this.dmAnnotationField;
            }
            set
            {
                this.dmAnnotationField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 16)]
        public string dmRecipientRefNumber
        {
            get
            {
                return this.dmRecipientRefNumberField;
            }
            set
            {
                this.dmRecipientRefNumberField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 17)]
        public string dmSenderRefNumber
        {
            get
            {
                return this.dmSenderRefNumberField;
            }
            set
            {
                this.dmSenderRefNumberField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 18)]
        public string dmRecipientIdent
        {
            get
            {
                return this.dmRecipientIdentField;
            }
            set
            {
                this.dmRecipientIdentField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 19)]
        public string dmSenderIdent
        {
            get
            {
                return this.dmSenderIdentField;
            }
            set
            {
                this.dmSenderIdentField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 20)]
        public string dmLegalTitleLaw
        {
            get
            {
                return this.dmLegalTitleLawField;
            }
            set
            {
                this.dmLegalTitleLawField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 21)]
        public string dmLegalTitleYear
        {
            get
            {
                return this.dmLegalTitleYearField;
            }
            set
            {
                this.dmLegalTitleYearField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 22)]
        public string dmLegalTitleSect
        {
            get
            {
                return this.dmLegalTitleSectField;
            }
            set
            {
                this.dmLegalTitleSectField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 23)]
        public string dmLegalTitlePar
        {
            get
            {
                return this.dmLegalTitleParField;
            }
            set
            {
                this.dmLegalTitleParField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 24)]
        public string dmLegalTitlePoint
        {
            get
            {
                return this.dmLegalTitlePointField;
            }
            set
            {
                this.dmLegalTitlePointField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 25)]
        public System.Nullable<bool> dmPersonalDelivery
        {
            get
            {
                return this.dmPersonalDeliveryField;
            }
            set
            {
                this.dmPersonalDeliveryField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 26)]
        public System.Nullable<bool> dmAllowSubstDelivery
        {
            get
            {
                return this.dmAllowSubstDeliveryField;
            }
            set
            {
                this.dmAllowSubstDeliveryField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", Order = 27)]
        public string dmMessageStatus
        {
            get
            {
                return this.dmMessageStatusField;
            }
            set
            {
                this.dmMessageStatusField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 28)]
        public string dmAttachmentSize
        {
            get
            {
                return this.dmAttachmentSizeField;
            }
            set
            {
                this.dmAttachmentSizeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 29)]
        public System.Nullable<System.DateTime> dmDeliveryTime
        {
            get
            {
                return this.dmDeliveryTimeField;
            }
            set
            {
                this.dmDeliveryTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 30)]
        public System.Nullable<System.DateTime> dmAcceptanceTime
        {
            get
            {
                return this.dmAcceptanceTimeField;
            }
            set
            {
                this.dmAcceptanceTimeField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string dmType
        {
            get
            {
                return this.dmTypeField;
            }
            set
            {
                this.dmTypeField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tRecordsArray
    {

        private tRecord[] dmRecordField;

        /// <remarks/>
        [XmlElementAttribute("dmRecord", Order = 0)]
        public tRecord[] dmRecord
        {
            get
            {
                return this.dmRecordField;
            }
            set
            {
                this.dmRecordField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tListOfMessOutput
    {

        private tRecordsArray dmRecordsField;

        private tStatus dmStatusField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public tRecordsArray dmRecords
        {
            get
            {
                return this.dmRecordsField;
            }
            set
            {
                this.dmRecordsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public tStatus dmStatus
        {
            get
            {
                return this.dmStatusField;
            }
            set
            {
                this.dmStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tListOfSentInput
    {

        private System.Nullable<System.DateTime> dmFromTimeField;

        private System.Nullable<System.DateTime> dmToTimeField;

        private string dmSenderOrgUnitNumField;

        private string dmStatusFilterField;

        private string dmOffsetField;

        private string dmLimitField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public System.Nullable<System.DateTime> dmFromTime
        {
            get
            {
                return this.dmFromTimeField;
            }
            set
            {
                this.dmFromTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 1)]
        public System.Nullable<System.DateTime> dmToTime
        {
            get
            {
                return this.dmToTimeField;
            }
            set
            {
                this.dmToTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 2)]
        public string dmSenderOrgUnitNum
        {
            get
            {
                return this.dmSenderOrgUnitNumField;
            }
            set
            {
                this.dmSenderOrgUnitNumField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 3)]
        public string dmStatusFilter
        {
            get
            {
                return this.dmStatusFilterField;
            }
            set
            {
                this.dmStatusFilterField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 4)]
        public string dmOffset
        {
            get
            {
                return this.dmOffsetField;
            }
            set
            {
                this.dmOffsetField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", IsNullable = true, Order = 5)]
        public string dmLimit
        {
            get
            {
                return this.dmLimitField;
            }
            set
            {
                this.dmLimitField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tSignDelivMessOutput
    {

        private byte[] dmSignatureField;

        private tStatus dmStatusField;

        /// <remarks/>
        [XmlElementAttribute(DataType = "base64Binary", Order = 0)]
        public byte[] dmSignature
        {
            get
            {
                return this.dmSignatureField;
            }
            set
            {
                this.dmSignatureField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public tStatus dmStatus
        {
            get
            {
                return this.dmStatusField;
            }
            set
            {
                this.dmStatusField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tEvent
    {

        private System.Nullable<System.DateTime> dmEventTimeField;

        private string dmEventDescrField;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 0)]
        public System.Nullable<System.DateTime> dmEventTime
        {
            get
            {
                return this.dmEventTimeField;
            }
            set
            {
                this.dmEventTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 1)]
        public string dmEventDescr
        {
            get
            {
                return this.dmEventDescrField;
            }
            set
            {
                this.dmEventDescrField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tEventsArray
    {

        private tEvent[] dmEventField;

        /// <remarks/>
        [XmlElementAttribute("dmEvent", Order = 0)]
        public tEvent[] dmEvent
        {
            get
            {
                return this.dmEventField;
            }
            set
            {
                this.dmEventField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public class tDelivery
    {

        private tDeliveryDmDm dmDmField;

        private tHash dmHashField;

        private byte[] dmQTimestampField;

        private System.Nullable<System.DateTime> dmDeliveryTimeField;

        private System.Nullable<System.DateTime> dmAcceptanceTimeField;

        private string dmMessageStatusField;

        private tEventsArray dmEventsField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public tDeliveryDmDm dmDm
        {
            get
            {
                return this.dmDmField;
            }
            set
            {
                this.dmDmField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public tHash dmHash
        {
            get
            {
                return this.dmHashField;
            }
            set
            {
                this.dmHashField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "base64Binary", Order = 2)]
        public byte[] dmQTimestamp
        {
            get
            {
                return this.dmQTimestampField;
            }
            set
            {
                this.dmQTimestampField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 3)]
        public System.Nullable<System.DateTime> dmDeliveryTime
        {
            get
            {
                return this.dmDeliveryTimeField;
            }
            set
            {
                this.dmDeliveryTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true, Order = 4)]
        public System.Nullable<System.DateTime> dmAcceptanceTime
        {
            get
            {
                return this.dmAcceptanceTimeField;
            }
            set
            {
                this.dmAcceptanceTimeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(DataType = "integer", Order = 5)]
        public string dmMessageStatus
        {
            get
            {
                return this.dmMessageStatusField;
            }
            set
            {
                this.dmMessageStatusField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 6)]
        public tEventsArray dmEvents
        {
            get
            {
                return this.dmEventsField;
            }
            set
            {
                this.dmEventsField = value;
            }
        }
    }
}
