// Stand-in for the BalikoBot client library: one parcel record sent to a carrier, a dictionary of
// the API's field names and values (sent as one JSON object), with the helpers the project fills it by.
using System.Collections.Generic;

namespace BalikoBot
{
    public class BalikoBotData : Dictionary<string, object>
    {
        /// <param name="eid">The sender's id of the shipment (one per order).</param>
        /// <param name="orderNumber">Number of the parcel within the shipment, from 1; null for a single record.</param>
        /// <param name="serviceType">The carrier's service code.</param>
        /// <param name="task">Sent as the request's "task" flag.</param>
        public BalikoBotData(string eid, int? orderNumber, string serviceType, bool task)
        {
            Add("eid", eid);
            if (orderNumber.HasValue) Add("order_number", orderNumber.Value);
            Add("service_type", serviceType);
            Add("task", task);
        }

        /// <summary> Sets the field, replacing an earlier value; a null value is left out. </summary>
        public BalikoBotData AddSafe(string key, object value)
        {
            if (value != null) this[key] = value;
            return this;
        }

        private BalikoBotData Set(string key, object value, bool replace)
        {
            if (replace) return AddSafe(key, value);
            if (value != null) Add(key, value);
            return this;
        }

        public BalikoBotData AddHmotnost(decimal weight) => AddSafe("weight", weight);

        public BalikoBotData AddRozmery(decimal width, decimal length, decimal height)
            => AddSafe("width", width).AddSafe("length", length).AddSafe("height", height);

        public BalikoBotData AddDoruceni(string email, string phone, string name, string street, string city, string zip, string country, string branchId)
            => AddSafe("rec_email", email).AddSafe("rec_phone", phone).AddSafe("rec_name", name).AddSafe("rec_street", street)
               .AddSafe("rec_city", city).AddSafe("rec_zip", zip).AddSafe("rec_country", country).AddSafe("branch_id", branchId);

        /// <summary> Insured value with its currency. </summary>
        public BalikoBotData AddCena(decimal price, string currency)
            => AddSafe("price", price).AddSafe("ins_currency", currency);

        /// <summary> Insured value; replace false adds the field only when it is not set yet (else throws). </summary>
        public BalikoBotData AddCena(decimal price, bool replace)
            => Set("price", price, replace);

        /// <summary> Cash on delivery: amount to collect, its variable symbol, the insured value and the currency. </summary>
        public BalikoBotData AddDobirka(decimal codPrice, string vs, decimal price, string currency, bool replace = true)
            => Set("cod_price", codPrice, replace).Set("vs", vs, replace).Set("price", price, replace).Set("cod_currency", currency, replace);
    }
}
