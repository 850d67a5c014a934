/*
 * Event arguments with public fields carrying an XPO member collection, the target object and
 * flags, including Handled.
 */
using DevExpress.Xpo.Metadata.Helpers;
using System;

namespace Torravio.Framework
{
  public class UpdateMembersListEventArgs : EventArgs
  {
    public MemberInfoCollection Members;
    public bool IsUpdate;
    public bool AddDelayedReference;
    public object TheObject;
    public bool Handled;
  }
}
