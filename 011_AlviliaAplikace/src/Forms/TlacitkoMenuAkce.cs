using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Katalog.Akce;

namespace Alvilia.Aplikace.Forms
{
    public class TlacitkoMenuAkce : AXMenuButton
    {
        string _Parametry;

        /// <summary>
        /// Význam a možné hodnoty parametrů se odvíjí od typu akce.
        /// U typu Akce.SpustitEditaci - jemnostní parametr, plná editace / pouze čtení / edituje tabulková data, nezobrazuje tabulková data, pokud není zadán,  vzat z PersistentObject schéma
        /// </summary>
        [AXBindable("Parametry")]
        [AXSerializable]
        public string Parametry
        {
            get
            {
                // Rewrites stored parameter text on read: existing "serializace" is renamed first,
                // so the following rename of "vRezimu" to "serializace" does not merge with it.
                // The rewritten text is stored back in the field.
                if (_Parametry?.Contains("vRezimu") ?? false)
                {
                    _Parametry = _Parametry?.Replace("serializace", "serializaceold");
                    _Parametry = _Parametry?.Replace("vRezimu", "serializace");
                }
                return GetMemberValue("Parametry", ref _Parametry);
            }
            set { SetMemberValue("Parametry", value, ref _Parametry); }
        }
        AkceSpusteniAkce.TypAkceEnum _TypAkce;

        [AXEnumSerializable]
        public AkceSpusteniAkce.TypAkceEnum TypAkce
        {
            get { return _TypAkce; }
            set { _TypAkce = value; }
        }

        public TlacitkoMenuAkce(AXForm form, string name = null) : base(form, name)
        {

        }

        Akce _Akce;
        Akce _VytvorenaAkce;

        public Akce Akce
        {
            get { return _Akce; }
            set { _Akce = value; }
        }

        string _NazevAkce;

        public string NazevAkce
        {
            get { return _NazevAkce; }
            set { _NazevAkce = value; }
        }


        protected override void OnClick(object sender, EventArgs e)
        {
            base.OnClick(sender, e);

            SpustAkci();
        }

        public IAXInteractive SpustAkci()
        {
             // An explicitly assigned action takes priority over TypAkce.
             if (Akce != null && Akce != _VytvorenaAkce)
            {
                return Akce.SpustAkci(this);
            }
            // The Nestandardní type with no assigned action runs nothing and returns null.
            if (TypAkce != AkceSpusteniAkce.TypAkceEnum.Nestandardní)
            {
                // Each run stores a new instance in Akce, so later clicks again pass the current
                // TypAkce and Parametry, and Akce keeps the form of the last run.
                Akce = _VytvorenaAkce = new AkceSpusteniAkce();
                if (Parametry == null)
                {
                    return Akce.SpustAkci(this, new object[] { TypAkce });
                }
                else
                {
                    // Parametry is passed as a named parameter "parameters" after the action type.
                    return Akce.SpustAkci(this, new object[] { TypAkce, new NamedParameter { Name = "parameters", Value = Parametry } });
                }
            }
            return null;
        }
    }
}
