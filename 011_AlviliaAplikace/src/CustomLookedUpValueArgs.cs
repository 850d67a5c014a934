/*
 * Event arguments holding a passed value, a looked-up value and a handled flag.
 */
using System;

namespace Alvilia.Aplikace;

public class CustomLookedUpValueArgs : EventArgs
{
    public bool Handled { get; set; }
    public object VyhledanaHodnota { get; set; }

    public object PredanaHodnota { get; set; }
}
