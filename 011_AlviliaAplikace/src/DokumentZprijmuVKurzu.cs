/*
 * Defines four Uloha entries, each setting its caption in the constructor and creating its form
 * with a null argument when asked: FormZuctovaniDokladu and the three e-shop forms
 * FormEshopVychystaniKOdberu, FormEshopVychystaniPlatbaPredem and FormEshopVychystaniPreprava.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;
using Sys = System;
using Collections = System.Collections.Generic;
using Linq = System.Linq;
using X = DevExpress.Xpo;
using GenericList = System.Collections.Generic.List<object>;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class UlohaZuctovaniDokladu : Uloha
    {

        public UlohaZuctovaniDokladu()
        {
            Caption = "ZÚČTOVÁNÍ DOKLADŮ";
        }

        /// <summary>
        /// A new form is created on every call, so no form state carries over between calls of this
        /// method.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new FormZuctovaniDokladu(null);
        }
    }

    public class VychystaniKOsobnimuOdberu : Uloha
    {
        public VychystaniKOsobnimuOdberu()
        {
            Caption = "REZERVACE OSOBNÍ ODBĚR";
        }
        protected override object GetFormInternal()
        {
            return new FormEshopVychystaniKOdberu(null);
        }
    }

    public class VychystaniPlatbaPredem : Uloha
    {
        public VychystaniPlatbaPredem()
        {
            Caption = "REZERVACE PLATBA PŘEVODEM";
        }
        protected override object GetFormInternal()
        {
            return new FormEshopVychystaniPlatbaPredem(null);
        }
    }

    public class VychystaniPreprava : Uloha
    {
        public VychystaniPreprava()
        {
            Caption = "VYSTAVENI DL A FAKTURY";
        }
        protected override object GetFormInternal()
        {
            return new FormEshopVychystaniPreprava(null);
        }
    }
}
