/*
 * Describes one asynchronous process report: the reason for the report, a progress name, and units
 * done out of a maximum.
 */
namespace Torravio.Framework;

public class AXAsyncState
{
    public enum AXAsyncProcessReason
    {
        Start = 0,
        Progress = 1,
        Finish = 2,
        Cancel = 3
    }

    public AXAsyncProcessReason Reason;

    public string ProgressName;

    public int ProgressDone;

    public int MaxProgress;
}
