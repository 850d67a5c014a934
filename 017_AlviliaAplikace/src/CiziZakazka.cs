/*
 * Persistent code-list record for an external order, belonging to a Subjekt via the
 * "Subjekt-CiziZakazka" association and holding a code, a name, an order reference and an active
 * flag. The postal address lives in a separate PostovniAdresa object. Five non-persistent
 * properties read through to that object and create it on first write. New records start active,
 * and the short description joins the name with the order reference.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Cizí zakázka")]
    [Ciselnik]
    public class CiziZakazka : DatovyObjekt
    {
        public CiziZakazka(Session session) : base(session) { }


        Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        [Association("Subjekt-CiziZakazka")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }


        string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }


        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }


        string _HS_Obj;
        [AXBindable("Sml/obj")]
        public string HS_Obj
        {
            get { return GetMemberValue<string>(nameof(HS_Obj), ref _HS_Obj); }
            set { SetMemberValue(nameof(HS_Obj), value, ref _HS_Obj); }
        }


        bool _Aktivni;
        [AXBindable("Aktivní?")]
        public bool Aktivni
        {
            get { return GetMemberValue<bool>(nameof(Aktivni), ref _Aktivni); }
            set { SetMemberValue(nameof(Aktivni), value, ref _Aktivni); }
        }


        PostovniAdresa _Adresa;
        [AXBindable("Adresa")]
        public PostovniAdresa Adresa
        {
            get { return GetMemberValue<PostovniAdresa>(nameof(Adresa), ref _Adresa); }
            set { SetMemberValue(nameof(Adresa), value, ref _Adresa); }
        }


        /// <summary>
        /// Each address getter returns null when no address exists. Each setter never leaves Adresa
        /// null, so even assigning null creates an empty PostovniAdresa.
        /// </summary>
        [NonPersistent]
        [AXBindable("Adresát")]
        public String Adresat1
        {
            get { return this.Adresa?.Adresat1; }
            set
            {
                // The address is created in this object's own Session. The same create-then-assign
                // pattern repeats in every address setter below.
                if (this.Adresa == null) this.Adresa = new PostovniAdresa(Session);
                this.Adresa.Adresat1 = value;
            }
        }


        [NonPersistent]
        [AXBindable("Adresát 2")]
        public String Adresat2
        {
            get { return this.Adresa?.Adresat2; }
            set
            {
                if (this.Adresa == null) this.Adresa = new PostovniAdresa(Session);
                this.Adresa.Adresat2 = value;
            }
        }


        [NonPersistent]
        [AXBindable("Ulice")]
        public String Ulice
        {
            get { return this.Adresa?.Ulice; }
            set
            {
                if (this.Adresa == null) this.Adresa = new PostovniAdresa(Session);
                this.Adresa.Ulice = value;
            }
        }


        [NonPersistent]
        [AXBindable("Obec")]
        public String Obec
        {
            get { return this.Adresa?.Obec; }
            set
            {
                if (this.Adresa == null) this.Adresa = new PostovniAdresa(Session);
                this.Adresa.Obec = value;
            }
        }


        [NonPersistent]
        [AXBindable("Psč")]
        public String Psc
        {
            get { return this.Adresa?.PSC; }
            set
            {
                if (this.Adresa == null) this.Adresa = new PostovniAdresa(Session);
                this.Adresa.PSC = value;
            }
        }


        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for ones loaded from storage,
        /// so only new records get Aktivni set to true.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Aktivni = true;
        }


        public override string DejKratkyPopis()
        {
            // With Nazev "Foo" and HS_Obj "123" the result is "FooObj. 123". A null, empty or
            // whitespace HS_Obj leaves just "Foo".
            return $"{Nazev}{(string.IsNullOrWhiteSpace(HS_Obj) ? "" : $"Obj. {HS_Obj}")}";
        }
    }
}
