/*
 * Stores a persistent link between two storage places, ZMista and NaMisto, with a numeric distance
 * between them. Each property reads and writes its backing field through the base object's
 * member-value helpers. The property name is passed to those helpers so that changes are tracked
 * under that name.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using SkiaSharp;

namespace Alvilia.Aplikace {
    [DataInfo("Úložné místa umístění")]
    public class UlozneMistaUmisteni : DatovyObjekt {
        public UlozneMistaUmisteni(Session session) : base(session) { }
        /// <summary>
        /// Backing field only; go through ZMista so that changes are tracked.
        /// </summary>
        UlozneMisto _ZMista;
        [AXBindable("ZMista")]
        public UlozneMisto ZMista {
            get { return GetMemberValue("ZMista", ref _ZMista); }
            set { SetMemberValue("ZMista", value, ref _ZMista); }
        }
        UlozneMisto _NaMisto;
        [AXBindable("NaMisto")]
        public UlozneMisto NaMisto {
            get { return GetMemberValue("NaMisto", ref _NaMisto); }
            set { SetMemberValue("NaMisto", value, ref _NaMisto); }
        }
        double _Vzdalenost;
        [AXBindable("Vzdalenost")]
        public double Vzdalenost {
            get { return GetMemberValue("Vzdalenost", ref _Vzdalenost); }
            set { SetMemberValue("Vzdalenost", value, ref _Vzdalenost); }
        }

    }
}
