/*
 * Persists one user record tied to an Eshop, holding a user name, password and token as strings.
 * The Eshop reference keeps a private backing field passed by reference to the base accessors. The
 * three strings have no field and read and write through the generic GetMemberValue and
 * SetMemberValue overloads.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Eshop externí uživatel")]
    public class EshopExterniUzivatel : DatovyObjekt
    {
        public EshopExterniUzivatel(Session session) : base(session) { }
        
        /// <summary>
        /// Overridden to return false for this type.
        /// </summary>
        public override bool GenerujeGUID => false;
        
        private Eshop _Eshop;
        [AXBindable("Eshop"), Association("Eshop-Uzivatele")]
        public Eshop Eshop
        {
            get => GetMemberValue(ref _Eshop);
            set => SetMemberValue(value, ref _Eshop);
        }

        [AXBindable("UzivatelskeJmeno")]
        public string UzivatelskeJmeno
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Heslo")]
        public string Heslo
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Token")]
        public string Token
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
    }
}
