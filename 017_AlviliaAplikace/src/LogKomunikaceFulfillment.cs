/*
 * Persistent log record that ties one Doklad to the outcome of a transaction. It holds a result
 * code, a result text, an ID, an order number and an info text, plus creation, update and
 * processing times and two flags. Every property reads and writes its private field through the
 * DatovyObjekt GetMemberValue and SetMemberValue helpers, keyed by a string equal to the property
 * name. No property in this class computes, derives or validates its value, so any rule about
 * these fields lives in the code that fills them.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Log komunikace fulfillment")]
    public class LogKomunikaceFulfillment : DatovyObjekt
    {
        /// <summary>
        /// XPO creates persistent objects through a Session, so the constructor only hands the
        /// session to the base class and sets nothing itself.
        /// </summary>
        public LogKomunikaceFulfillment(Session session)
            : base(session)
        {
        }
        
        /// <summary>
        /// Overridden to return false for every instance of this log type, whatever the base class
        /// default is.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }
        private Doklad _Doklad;
        /// <summary>
        /// A plain reference with no Association attribute, so XPO keeps no paired collection on
        /// Doklad in sync with this field.
        /// </summary>
        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get
            {
                return GetMemberValue("Doklad", ref this._Doklad);
            }
            set
            {
                SetMemberValue("Doklad", value, ref this._Doklad);
            }
        }

        private int _TransactionResultCode;
        /// <summary>
        /// An int defaults to 0, so a record whose code was never set cannot be told apart from one
        /// that stored a real 0.
        /// </summary>
        [AXBindable("Transaction ResultCode")]
        public int TransactionResultCode
        {
            get
            {
                return GetMemberValue("TransactionResultCode", ref this._TransactionResultCode);
            }
            set
            {
                SetMemberValue("TransactionResultCode", value, ref this._TransactionResultCode);
            }
        }

        private string _TransactionResultText;
        [AXBindable("Transaction ResultText")]
        public string TransactionResultText
        {
            get
            {
                return GetMemberValue("TransactionResultText", ref this._TransactionResultText);
            }
            set
            {
                SetMemberValue("TransactionResultText", value, ref this._TransactionResultText);
            }
        }

        private string _TransactionID;
        /// <summary>
        /// Kept as a string with no Size attribute, so its column length follows the XPO default
        /// string size.
        /// </summary>
        [AXBindable("Transaction ID")]
        public string TransactionID
        {
            get
            {
                return GetMemberValue("TransactionID", ref this._TransactionID);
            }
            set
            {
                SetMemberValue("TransactionID", value, ref this._TransactionID);
            }
        }

        private string _OrderNumber;
        /// <summary>
        /// Stored as free text. Nothing in this class checks its format or ties it to a Doklad
        /// number.
        /// </summary>
        [AXBindable("OrderNumber - Note")]
        public string OrderNumber
        {
            get
            {
                return GetMemberValue("OrderNumber", ref this._OrderNumber);
            }
            set
            {
                SetMemberValue("OrderNumber", value, ref this._OrderNumber);
            }
        }

        private string _TransactionInfoText;
        [AXBindable("Transaction InfoText")]
        public string TransactionInfoText
        {
            get
            {
                return GetMemberValue("TransactionInfoText", ref this._TransactionInfoText);
            }
            set
            {
                SetMemberValue("TransactionInfoText", value, ref this._TransactionInfoText);
            }
        }

        private DateTime _DatumPorizeni;
        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue. The "g" argument
        /// matches the .NET general date/short time format specifier.
        /// </summary>
        [AXBindable("Datum vzniku", "g")]
        public DateTime DatumPorizeni
        {
            get
            {
                return GetMemberValue("DatumPorizeni", ref this._DatumPorizeni);
            }
            set
            {
                SetMemberValue("DatumPorizeni", value, ref this._DatumPorizeni);
            }
        }

        private DateTime? _DatumPoslAktualizace;
        /// <summary>
        /// Nullable, unlike DatumPorizeni, so it stays null until some caller assigns a value.
        /// </summary>
        [AXBindable("Datum posl. aktualizace", "g")]
        public DateTime? DatumPoslAktualizace
        {
            get
            {
                return GetMemberValue("DatumPoslAktualizace", ref this._DatumPoslAktualizace);
            }
            set
            {
                SetMemberValue("DatumPoslAktualizace", value, ref this._DatumPoslAktualizace);
            }
        }

        private bool _Chyba;
        /// <summary>
        /// Chyba and Uzavreno are independent flags. Nothing here sets either one from the other or
        /// from TransactionResultCode.
        /// </summary>
        [AXBindable("Chyba")]
        public bool Chyba
        {
            get
            {
                return GetMemberValue("Chyba", ref this._Chyba);
            }
            set
            {
                SetMemberValue("Chyba", value, ref this._Chyba);
            }
        }

        private bool _Uzavreno;
        [AXBindable("Uzavreno")]
        public bool Uzavreno
        {
            get
            {
                return GetMemberValue("Uzavreno", ref this._Uzavreno);
            }
            set
            {
                SetMemberValue("Uzavreno", value, ref this._Uzavreno);
            }
        }

        private DateTime? _DatumZpracovaniVysledku;
        /// <summary>
        /// Nullable, so null means no processing time has been recorded yet.
        /// </summary>
        [AXBindable("Datum zpracování", "g")]
        public DateTime? DatumZpracovaniVysledku
        {
            get
            {
                return GetMemberValue("DatumZpracovaniVysledku", ref this._DatumZpracovaniVysledku);
            }
            set
            {
                SetMemberValue("DatumZpracovaniVysledku", value, ref this._DatumZpracovaniVysledku);
            }
        }
    }
}
