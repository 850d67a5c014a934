/*
 * Attribute that keeps the member names given to its constructor; passing null stores an empty
 * array instead.
 */
namespace Alvilia.Aplikace;

using System;

public class OvlivnujeVypocetAttribute : Attribute
{
    internal string[] cleny;

    public OvlivnujeVypocetAttribute(params string[] clenu)
    {
        if(clenu == null)
        {
            this.cleny = new string[0];
            return;
        }
        this.cleny = clenu;
    }
}
