/*
 * Persists one monthly item of a PrilohaKeDavce, holding a year, a month, an income amount and
 * excluded days. Unlike the other classes here, it writes through XPO's SetPropertyValue, while
 * its getters read the fields directly.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Rozhodné období položka")]
    [Mzdy]
    public class RozhodneObdobiPolozka : DatovyObjekt
    {
        public RozhodneObdobiPolozka(Session session) : base(session) { }

        private PrilohaKeDavce priloha;
        [Association("Priloha-RozhodneObdobi")]
        public PrilohaKeDavce Priloha
        {
            get { return priloha; }
            set { SetPropertyValue("Priloha", ref priloha, value); }
        }

        private int rok;
        public int Rok
        {
            get { return rok; }
            set { SetPropertyValue("Rok", ref rok, value); }
        }

        private int mesic;
        public int Mesic
        {
            get { return mesic; }
            set { SetPropertyValue("Mesic", ref mesic, value); }
        }

        private decimal prijem;
        /// <summary>
        /// The column type keeps up to 18 digits, two of them after the decimal point.
        /// </summary>
        [DbType("decimal(18,2)")]
        public decimal Prijem
        {
            get { return prijem; }
            set { SetPropertyValue("Prijem", ref prijem, value); }
        }

        private int vylouceneDny;
        public int VylouceneDny
        {
            get { return vylouceneDny; }
            set { SetPropertyValue("VylouceneDny", ref vylouceneDny, value); }
        }

        /// <summary>
        /// Joins the parent Oid, the year padded to four digits and the month padded to two with
        /// underscores. For example, Oid 15, Rok 5 and Mesic 3 give "15_0005_03", and no parent
        /// gives "_0005_03".
        /// </summary>
        [Indexed("Priloha;Rok;Mesic", Unique = true)]
        public string UniqueKeyForIndex
        {
            get { return $"{Priloha?.Oid}_{Rok:D4}_{Mesic:D2}"; }
        }
    }
}
