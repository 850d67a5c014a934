/*
 * A persisted web page contact derived from KontakBase that stores its address in Www and uses it
 * as the short description, null when not set.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Webová stránka")]
    public class WebovaStranka : KontakBase
    {
        public WebovaStranka(Session session) 
            : base(session)
        {
        }

        private string _Www;
        [AXBindable("Adresa")]
        public string Www
        {
            get { return GetMemberValue(nameof(Www), ref _Www); }
            set { SetMemberValue(nameof(Www), value, ref _Www); }
        }

        public override string DejKratkyPopis()
        {
            return this.Www;
        }
    }
}
