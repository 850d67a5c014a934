/*
 * Pairs a date with a change in quantity as a plain data record.
 */
using System;

namespace Alvilia.Aplikace;
public class CursorPrubehZustatkuPujcovna
{
    public DateTime Datum { get; set; }

    public Double ZmenaMnozstvi { get; set; }
}
