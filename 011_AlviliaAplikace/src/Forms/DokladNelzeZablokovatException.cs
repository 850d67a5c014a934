/*
 * Wraps another exception as its inner cause under a fixed message taken from Jazyk.
 */
using System;

namespace Alvilia.Aplikace.Forms
{
    public class DokladNelzeZablokovatException : Exception
    {
        public DokladNelzeZablokovatException(Exception inner) : base(Jazyk.Doklad_blokuje_jiný_uživatel_a, inner)
        {

        }
    }
}
