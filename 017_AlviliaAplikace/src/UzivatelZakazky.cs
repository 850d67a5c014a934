/*
 * Links a user to an order, with a read-only flag and an ordering number. The order side holds
 * these links in its Uzivatele collection. PrehodUzivateleNaVazby copies each order's single
 * assigned user into such a link.
 */
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatel zakázky")]
    public class UzivatelZakazky : DatovyObjekt
    {
        Uzivatel _Uzivatel;
        Zakazka _Zakazka;
        bool _PouzePravoCteni;

        /// <summary>
        /// Uživatel
        /// </summary>
        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get => GetMemberValue(ref _Uzivatel);
            set => SetMemberValue(value, ref _Uzivatel);
        }

        /// <summary>
        /// Zakázka
        /// </summary>
        [AXBindable("Zakázka")]
        [Association("Zakazka-Uzivatele")]
        public Zakazka Zakazka
        {
            // The association name pairs this reference with the Uzivatele collection on Zakazka.
            get => GetMemberValue(ref _Zakazka);
            set => SetMemberValue(value, ref _Zakazka);
        }

        /// <summary>
        /// Právo pouze pro čtení
        /// </summary>
        [AXBindable("Pouze právo čtení")]
        public bool PouzePravoCteni
        {
            get => GetMemberValue(ref _PouzePravoCteni);
            set => SetMemberValue(value, ref _PouzePravoCteni);
        }

        public UzivatelZakazky(Session session) : base(session)
        {

        }

        int _Poradi;

        /// <summary>
        /// Pořadí
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get => GetMemberValue(ref _Poradi);
            set => SetMemberValue(value, ref _Poradi);
        }

        /// <summary>
        /// Opens its own session and walks every order that has Vyrizuje set. For each, it creates
        /// a link with that user and the order's Poradi, adds the link to the order's collection
        /// and saves it straight away. Nothing checks for an existing link, so each run adds
        /// another one per order. Vyrizuje itself is left as it was.
        /// </summary>
        public static void PrehodUzivateleNaVazby()
        {
            using (var session = SupervisorCore.GetSession())
            {
                foreach (var zakazka in session.Query<Zakazka>().Where(x => x.Vyrizuje != null))
                {
                    var vazba = new UzivatelZakazky(session) { Uzivatel = zakazka.Vyrizuje, Poradi = zakazka.Poradi };
                    zakazka.Uzivatele.Add(vazba);
                    vazba.Save();
                }
            }
        }
    }
}
