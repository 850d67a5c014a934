/*
 * Provides the shared helpers for running work in the background while showing progress.
 * Subclasses supply the actual run, report and cancel logic, and this class supplies the state
 * they all use. The public helpers turn simple calls into AXProgressEventArgs with a Show,
 * Progress or Hide action and pass them to ReportAsyncProgress.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace Torravio.Framework
{
    public abstract class AXAsyncProgressBase
    {
        /// <summary>
        /// Each read has a side effect: it flips the stored value and returns it. The first read
        /// returns 1, then 2, then 1, and so on, so consecutive description updates never carry the
        /// same Progress value.
        /// </summary>
        private int marqueprogress
        {
            get
            {
                if (_marqueprogress == 1)
                {
                    _marqueprogress = 2;
                    return _marqueprogress;
                }
                _marqueprogress = 1;
                return _marqueprogress;
            }
        }
        /// <summary>
        /// Starts at 0, so the first read of marqueprogress yields 1.
        /// </summary>
        int _marqueprogress = 0;

        public abstract void RunAsyncOperation(AXParameterlessFunctionDelegate fce, string caption, IAXaSyncProgressListener listener = null, bool closeAfterWorkDone = true, bool canBeCanceled = true);
        public abstract void RunAsyncOperation(AXObjectArgumentFunctionDelegate fce, object argument, string caption, IAXaSyncProgressListener listener = null, bool closeAfterWorkDone = true, bool canBeCanceled = true);
        public abstract void ReportAsyncProgress(AXProgressEventArgs progress);
        public abstract void CancelAsyncOperation(bool close = false);

        public abstract bool IsBusy { get; }
        public void ShowAsyncOperationDescription(string description)
        {
            // MaxProgress is fixed at -1 here, and Progress comes from the alternating counter
            // rather than from real work done.
            ReportAsyncProgress(new AXProgressEventArgs() { Description = description, Progress = marqueprogress, ActionType = AXProgressEventArgs.AXProgressTypeEnum.Show, MaxProgress = -1 });
        }
        public void ShowAsyncOperationProgress(string description)
        {
            // Progress is left at its default of 0 against a maximum of 100.
            ReportAsyncProgress(new AXProgressEventArgs() { Description = description, ActionType = AXProgressEventArgs.AXProgressTypeEnum.Show, MaxProgress = 100 });
        }
        public void ReportAsyncOperationProgress(string description, int progress, int outOfProgress = 100)
        {
            // The caller gives the scale. For example, progress 3 with outOfProgress 12 reports 3
            // of 12, and omitting the last argument measures progress against 100.
            ReportAsyncProgress(new AXProgressEventArgs() { Description = description, ActionType = AXProgressEventArgs.AXProgressTypeEnum.Progress, MaxProgress = outOfProgress, Progress = progress });
        }
        public void HideAsyncOperationDescription(string description)
        {
            // Only Description and the Hide action are set; Progress and MaxProgress stay 0.
            ReportAsyncProgress(new AXProgressEventArgs() { Description = description, ActionType = AXProgressEventArgs.AXProgressTypeEnum.Hide });
        }
    }
}
