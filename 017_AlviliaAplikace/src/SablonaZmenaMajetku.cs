/*
 * An asset-change document template that adds only the DrobnyMajetek flag, which is stored in a
 * backing field through GetMemberValue and SetMemberValue and is false on a new template.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona žměny majetku")]
    public class SablonaZmenaMajetku : SablonaDokladu
    {
        private bool _DrobnyMajetek;

        public SablonaZmenaMajetku(Session session) : base(session) { }

        #region properties

        [AXBindable("Drobný majetek?")]
		public bool DrobnyMajetek
		{
			get => GetMemberValue(nameof(DrobnyMajetek), ref _DrobnyMajetek);
			set => SetMemberValue(nameof(DrobnyMajetek), value, ref _DrobnyMajetek);
		}
        #endregion
    }
}
