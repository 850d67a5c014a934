/*
 * Wraps one ID string in a plain get/set property, and the debugger steps through the class.
 */
namespace ISDOCNet {
    [System.Diagnostics.DebuggerStepThrough()]
    public partial class TertiarySellersItemIdentification {
        
        private string _id;
        
        public string ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
    }
}
