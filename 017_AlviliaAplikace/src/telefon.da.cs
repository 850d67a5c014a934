/*
 * A persisted phone contact derived from KontakBase that stores the number as entered. It shows
 * that number as its description and offers a space-free form as its keyword.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [DataInfo("Telefon")]
    public class Telefon : KontakBase
    {
        public Telefon(Session session)
            : base(session)
        {
            
        }


        private string _Cislo;
        [AXBindable("Číslo")]
        public string Cislo
        {
            get { return GetMemberValue(nameof(Cislo), ref _Cislo); }
            set { SetMemberValue(nameof(Cislo), value, ref _Cislo); }
        }

        public override string DejKratkyPopis()
        {
            return Cislo;
        }

        /// <summary>
        /// Spaces are removed, so "123 456" and "123456" give the same keyword. A null number gives
        /// a list holding one null.
        /// </summary>
        public override List<Object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object>() { Cislo?.Replace(" ", "") };
        }
    }
}
