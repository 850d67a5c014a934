/*
 * Currency lookup record keyed by an indexed short code, with an optional international code and a
 * name. Two computed, non-stored properties derive the display values. One reports whether the
 * currency is the national one, comparing against the configured national code or a fixed fallback
 * set. The other picks which code to show internationally. A static property looks up and caches,
 * once per process, the Oid of the national currency using its own session.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace
{
    [DataInfo("Měna")]
    [Ciselnik]
    public class Mena : DatovyObjekt
    {
        public Mena(Session session) : base(session)
        {
        }

        string _ISOKod;
        string _Nazev;
        string _Kod;

        [AXBindable("Kód")]
        [Size(5)]
        [Torravio.Framework.MainDisplay]
        [Indexed]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        [AXBindable("Mezinárodní kód")]
        public string ISOKod
        {
            get { return GetMemberValue(nameof(ISOKod), ref _ISOKod); }
            set { SetMemberValue(nameof(ISOKod), value, ref _ISOKod); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        public override string DejKratkyPopis()
        {
            return Kod;
        }

        [AXBindable("JeNarodniMena")]
        [NonPersistent]
        public bool JeNarodniMena
        {
            get
            {
                // With no configured national code, KČ, KC and CZK in any letter case count as
                // national. Otherwise only a case-insensitive match with the setting counts, and a
                // null code is never national.
                if (String.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.KodNarodniMeny))
                {
                    if (Kod?.ToUpper() == "KČ" || Kod?.ToUpper() == "KC" || Kod?.ToUpper() == "CZK")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (this.Kod?.ToUpper() == SupervisorKlasikCore.Nastaveni.KodNarodniMeny?.ToUpper())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        [AXBindable("Mezinarodní kod")]
        [NonPersistent]
        public string MezinarodniKod
        {
            get
            {
                // Falls back to the local code when the ISO code is blank, so code Kč with an
                // empty ISO code yields Kč.
                if(!String.IsNullOrWhiteSpace(this.ISOKod))
                {
                    return this.ISOKod;
                }
                return this.Kod;
            }
        }

        /// <summary>
        /// -1 marks the value as not yet looked up. Once any other value is set, including 0, it
        /// stays for the life of the process.
        /// </summary>
        private static int _OidNarodniMeny = -1;


        public static int OidNarodniMeny
        {
            get
            {
                // Matches Kod exactly against the configured code, or Kč when none is configured,
                // and then falls back to the first currency found. It stores 0 when no currency
                // exists, so later changes to the setting are not picked up.
                if (_OidNarodniMeny < 0)
                {
                    using (Session sessN = SupervisorCore.GetSession())
                    {
                        var lcKodNarodniMeny = "Kč";
                        if (!String.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.KodNarodniMeny))
                        {
                            lcKodNarodniMeny = SupervisorKlasikCore.Nastaveni.KodNarodniMeny; 
                        }
                        var lcMena = sessN.Query<Mena>().FirstOrDefault(x => x.Kod == lcKodNarodniMeny);
                        if (lcMena == null)
                        {
                            lcMena = sessN.Query<Mena>().FirstOrDefault();
                        }
                        if (lcMena != null)
                        {
                            _OidNarodniMeny = lcMena.Oid;
                        }
                        else
                        {
                            _OidNarodniMeny = 0;
                        }
                    }
                }
                return _OidNarodniMeny;
            }
        }
    }
}
