/*
 * Registers the Kniha EET task under the name KnihaTrzbyEET; each form request creates a new
 * FormKnihaTrzbyEET with its default null task.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Sys = System;
using Collections = System.Collections.Generic;
using Linq = System.Linq;
using GenericList = System.Collections.Generic.List<object>;


namespace Alvilia.Aplikace
{
    public class KnihaTrzbyEET : Uloha
    {

        public KnihaTrzbyEET()
            : base()
        {
            Name = "KnihaTrzbyEET";
            Caption = "Kniha EET";
        }

        protected override Object GetFormInternal()
        {
            return new FormKnihaTrzbyEET();
        }
    }
}
