namespace Alvilia.Komunikace.Core;

/// <summary>
/// Unexpected is first, so a default value means an unclassified failure.
/// </summary>
public enum OutlookComFailureKind
{
   Unexpected,
   NotRegistered,
   ServerStartFailed,
   ServerUnavailable,
   CallRejected,
   DialogOpen,
   // no Outlook profile/helper is set up for the user
   NotConfigured
}
