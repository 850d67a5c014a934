/*
 * Event arguments that give handlers the control and a list of menu items they may read or
 * replace, plus the inherited Handled flag. Both properties stay null until set.
 */
using Torravio.Framework.Application;
using System.Collections.Generic;

namespace Torravio.Framework
{
  public class CustomUserActionEventArgs : CustomActionEventArgs
  {
    List<AXMenuItem> _Actions;
    IAXInteractive _ForControl;
    public IAXInteractive ForControl
    {
      get
      {
        return _ForControl;
      }
      set
      {
        _ForControl = value;
      }
    }

    public List<AXMenuItem> Actions
    {
      get
      {
        return _Actions;
      }
      set
      {
        _Actions = value;
      }
    }
  }
}
