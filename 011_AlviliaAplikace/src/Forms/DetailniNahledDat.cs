using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Vytvori detailní náhled dat danými parametry 
    /// </summary>
    public class DetailniNahledDat : IEnumerable<PolozkaDetailu>
    {
        /// <summary>
        /// Handler for a jump from a detail row to the linked record.
        /// </summary>
        public delegate void PriOdskoceniHandler(PolozkaDetailu polozka, UrceniDataSHodnotou hodnota);
        public event PriOdskoceniHandler PriOdskoku;

        private IAXInteractive _ProPrvek;
        public IAXInteractive ProPrvek { get => _ProPrvek; set => _ProPrvek = value; }

        /// <summary>
        /// Row names are unique within one detail; PridejPolozku enforces this.
        /// </summary>
        private List<PolozkaDetailu> Polozky = new List<PolozkaDetailu> ();


        public DetailniNahledDat(IAXInteractive proPrvek)
        {
            ProPrvek = proPrvek;
        }

        /// <summary>
        /// Adds a row with the given name and links it to this detail; returns null if a row with
        /// that name already exists, so callers must check the result before use.
        /// </summary>
        public PolozkaDetailu PridejPolozku (String nazev)
        {
            if (!Polozky.Any (x => x.Nazev == nazev)) //pokud neexistuje řádek s stejným názvem
            {
                PolozkaDetailu p = new PolozkaDetailu ();
                p.Nazev = nazev;
                p.Detail = this;
                Polozky.Add(p);
                return p; 
            }
            return null; //vrátí null pokud existył řádků se stejným názvem a sám ho nepřídal
        }

        /// <summary>
        /// Returns null when no row has this name.
        /// </summary>
        public PolozkaDetailu DejPolozku (String nazev)
        {
            return Polozky.FirstOrDefault(x => x.Nazev == nazev); 
        }

        /// <summary>
        /// Virtulní metóda která je ovolána když se odskakuje na objekty na které se člověk může proklinout.
        /// </summary>
        /// <param name="polozka"></param>
        /// <param name="hodnota"></param>
        virtual public void OdskocZOdkazu (PolozkaDetailu polozka, UrceniDataSHodnotou hodnota)
        {
            // Does nothing when no handler is subscribed.
            if (PriOdskoku != null)
            {
                PriOdskoku (polozka, hodnota);
            } 
        }

        public IEnumerator<PolozkaDetailu> GetEnumerator()
        {
            return Polozky.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Polozky.GetEnumerator();
        }
    }

    /// <summary>
    /// Třída pro určený detailního náhledu dat bez nutnosti uvádění typu.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UrceniDataSHodnotou<T> : UrceniDataSHodnotou
    {
        /// <summary>
        /// Stores the key through the base constructor together with typeof(T), so GetDataObject
        /// can load the object by key in a given session.
        /// </summary>
        public UrceniDataSHodnotou(Object klic, Object hodnota) : base(typeof(T), klic)
        {
            Hodnota = hodnota;
        }

        public T GetDataObject(Session s)
        {
            // Looks the object up by key in the session passed in, so the caller controls the
            // session and its lifetime.
            return s.GetObjectByKey<T>(Key);
        }
    }

    /// <summary>
    /// Zobrazuje jednořádkový popis záznamu s položkou (PolozkaDetailu):
    /// - "Popis" s popisem záznamu na datovém řádku
    /// Metoda <c>OdskocZOdkazu</c> volá oprávněnou akci pro opravu záznamu (pokud je dostupná pro daný typ dat)
    /// a pak standardní <c>DetailniNahledDat.OdskocZOdkazu</c>.
    /// </summary>
    /// <seealso cref="DetailniNahledDat" />
    public class DetailniNahledDatPopis : DetailniNahledDat
    {
        /// <summary>
        /// Typ dat podkladových záznamů
        /// </summary>
        private Type TypDat;

        /// <summary>
        /// Reads only the short description of the record with the given Oid; if none is found, the
        /// detail stays empty.
        /// </summary>
        public DetailniNahledDatPopis (IAXInteractive proPrvek, Type typDat, object oid) : base (proPrvek) 
        {
            TypDat = typDat;
            // The session lives only for the read; the row keeps the key and the copied
            // description, not the object.
            using (Session s = SupervisorCore.GetSession ())
            {
                // Selects a single column, so qw[0][0] is the description of the first match.
                var qw = new XPView(s,  typDat, nameof(AXGUID.KratkyPopis),new BinaryOperator("Oid",oid)); 
	            if (qw.Count > 0)
	            {
	                // The row name comes from the language resources; it returns null if a row
	                // with that name already exists, but a new instance starts empty.
	                PolozkaDetailu pd = PridejPolozku(Jazyk.Popis);
	                //zajisti dostupnost metody OdskocZOdkazu z této konkrétní instance
	                pd.Detail = this;
	                //klicem musi byt Oid, JeHyperlink musi byt true
	                // Hodnotou je popis, naplení se z XPView.
	                var hodn = new UrceniDataSHodnotou(typDat, oid)
	                            {
	                                JeHyperlink = true,
	                                Hodnota = qw[0][0],
	                                PolozkaDetailu = pd
	                            };
	                // A single hyperlink value keyed by Oid; its Key is passed to the edit action
	                // on a jump.
	                pd.Hodnoty.Add(hodn);
	            }
			} //s
        }

        /// <summary>
        /// Pokud je v daném kontextu dostupná akce pro opravu dat, pak tuto akci zavolá a teprve potom pokračuje standardním
        /// způsobem.
        /// </summary>
        /// <param name="polozka"></param>
        /// <param name="hodnota"></param>
        public override void OdskocZOdkazu(PolozkaDetailu polozka, UrceniDataSHodnotou hodnota)
        {
            // The edit action runs first and the base handlers afterwards; if no behaviour or
            // action exists for the type, only the subscribed handlers run.
            var dr = ChovaniAplikace.DejChovaniDatVAplikaci(TypDat);
            if(dr != null)
            {
                var akce = dr.DejAkciOpravyDat(ProPrvek);
                if(akce != null)
                {
                    // The action receives the keys as an array parameter named "klice", even
                    // though it is a single record.
                    akce.SpustAkci(ProPrvek,new NamedParameter(){ Name = "klice", Value = new[] { hodnota.Key}});
                }
            }
            base.OdskocZOdkazu(polozka, hodnota);
        }
    }
}
