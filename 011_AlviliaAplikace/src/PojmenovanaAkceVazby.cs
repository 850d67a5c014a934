/*
 * Abstract binding action whose data type is the XPO object type given as T.
 */
using Torravio.Framework;
using System;
using System.Windows.Forms;



namespace Alvilia.Aplikace;

[AXProxy]
public abstract class PojmenovanaAkceVazby<T> : AkceVazby
    where T : DevExpress.Xpo.XPBaseObject
{
    public override Type DejTypDat()
    {
        return typeof(T);
    }
}
