/*
 * Event data for requesting an asynchronous operation: caption and description text, the function
 * to run, and whether to close once the work is done.
 */
using System;

namespace Torravio.Framework
{
    public class AXAsyncOperationRequestArgs : EventArgs
    {
        public string Caption;
        public string Description;
        public AXParameterlessFunctionDelegate Function;
        public bool CloseAfterWorkDone;
        /// <summary>
        /// Defaults to 100; the constructor never sets it, so callers change it afterwards.
        /// </summary>
        public int ProgressMaximum = 100;

        public AXAsyncOperationRequestArgs(string caption, string description, AXParameterlessFunctionDelegate function, bool closeAfterWorkDone)
        {
            Caption = caption;
            Description = description;
            Function = function;
            CloseAfterWorkDone = closeAfterWorkDone;
        }
    }
}
