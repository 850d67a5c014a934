/*
 * Hands a warehouse number to ObjednavkaDosla.DejObjednavkyKVybaveni, always passing null as its
 * second argument; the uzivatel parameter is not read.
 */
using DevExpress.Xpo;
using System.IO.Compression;
using System.Security.Claims;
using System.Xml.Serialization;
using System.Xml.XPath;


namespace Alvilia.Aplikace {
    public static class BLWMS {
        public static void DejPolozkyKVychystani(int sklad, Uzivatel uzivatel) {

            ObjednavkaDosla.DejObjednavkyKVybaveni(sklad, null);

        }
    }
}
