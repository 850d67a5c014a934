/*
 * Provides a task whose form is a new FormSestavaZakonnePojisteni on each request.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaZakonnePojisteni : Uloha
{
    protected override object GetFormInternal()
    {
        return new FormSestavaZakonnePojisteni();
    }
}
