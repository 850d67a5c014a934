/*
 * Event arguments carrying one untyped Data payload, null unless a sender sets it.
 */
using System;

namespace Torravio.Framework
{
  public class AXInteractionEventArgs : EventArgs
  {
    public object Data = null;
    
    public AXInteractionEventArgs()
    {
    }
  }
}
