/*
 * Defines two Uloha entries for ProfilEET, a card and a book, each with its Name and Caption set
 * in the constructor and a generic form built on request.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Sys = System;
using Collections = System.Collections.Generic;
using Linq = System.Linq;
using GenericList = System.Collections.Generic.List<object>;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaProfilEET : Uloha
    {

        public KartaProfilEET()
            : base()
        {
            Name = "KartaProfilEET";
            Caption = "Profil EET";
        }

        /// <summary>
        /// No task argument is passed, so the form is built with its default constructor.
        /// </summary>
        protected override Object GetFormInternal()
        {
            return new FormKarta<ProfilEET>();
        }
    }

    public class KnihaProfilyEET : Uloha
    {

        public KnihaProfilyEET()
            : base()
        {
            Name = "KnihaProfilyEET";
            Caption = "Profily EET";
        }

        protected override Object GetFormInternal()
        {
            return new FormKniha<ProfilEET>();
        }
    }
}
