/*
 * Event arguments whose Handled flag, false by default, lets a handler mark the action as done.
 */
using System;

namespace Torravio.Framework
{
  public class CustomActionEventArgs : EventArgs
  {
    bool _Handled = false;

    public bool Handled
    {
      get
      {
        return _Handled;
      }
      set
      {
        _Handled = value;
      }
    }

    public CustomActionEventArgs()
    {
    }

  }
}
