/*
 * Attribute carrying one RightEnum value; the only constructor overwrites the field's Full
 * default.
 */
using System;
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    public class VychoziPravoAtrribute : Attribute
    {
        public RightEnum Pravo = RightEnum.Full;


        public VychoziPravoAtrribute(RightEnum pravo)
        {
            this.Pravo = pravo;
        }
    }
}
