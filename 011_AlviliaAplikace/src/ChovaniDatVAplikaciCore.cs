/*
 * Declares an empty public class in the Alvilia.Aplikace namespace, with no members.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo.DB;
using System.IO.Compression;


namespace Alvilia.Aplikace
{
    public class ChovaniDatVAplikaciCore
    {
    }
}
