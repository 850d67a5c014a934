/*
 * Persisted link between a Soubor and a Slozka, so one file can appear in several folders.
 * Deleting a link first refreshes the gallery picture of the object owning the folder and marks
 * that object changed. After the link is removed, the file itself is deleted when no other folder
 * still refers to it. ValidaceSouboru also calls AktualizujFotogaleriiObjektu when a file changes.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{	
	[DataInfo("Soubor ve složce")]
	public class SouborVeSlozce : DatovyObjekt
	{	
        public SouborVeSlozce(Session session) : base(session) {}

        public override bool GenerujeGUID { get { return false; } }

        [Association("Soubor-Slozky"), AXBindable("Soubor"), VynutitSpusteniLogiky()]
        public Soubor Soubor
        {
            get { return GetMemberValue<Soubor>("Soubor", ref _Soubor); }
            set { SetMemberValue<Soubor>("Soubor", value, ref _Soubor); }
        }
        private Soubor _Soubor;

        [Association("Slozka-Soubory"), AXBindable("Slozka"), VynutitSpusteniLogiky()]
        public Slozka Slozka
        {
            get { return GetMemberValue<Slozka>("Slozka", ref _Slozka); }
            set { SetMemberValue<Slozka>("Slozka", value, ref _Slozka); }
        }
        private Slozka _Slozka;

        protected override void OnDeleted()
        {
            // The file survives only if some link points to a different, non-null folder. For
            // example, a file in folders A and B keeps existing when its A link is deleted, but a
            // file linked only to A is deleted with that link.
            if (Soubor != null && !Soubor.Slozky.Any(x => x.Slozka != null && x.Slozka != Slozka))
            {
                Soubor.Delete();
            }

            base.OnDeleted();
        }

        /// <summary>
        /// V případě vymazávání objektu se musí znovu přepočítat fotogalerie
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();
            // This runs before removal while Slozka is still set. The link is passed in so it is
            // skipped when choosing the picture, since it may still be listed in the folder's
            // Soubory.
            AktualizujFotogaleriiObjektu(this.Slozka, this);
            Slozka?.ObjektBase?.Objekt?.PoznamenatPosledniZmenu(null, true);
        }

        /// <summary>
        /// Provede aktualizaci fotogalerie na Objektu vyplývající z aktuálního obsahu složky fotogalerie
        /// </summary>
        /// <param name="s">Složka fotogalerie</param>
        /// <param name="odebiranySoubor">Neukládáný soubor relevantní v případě vymazávání/odebírání</param>
        public static void AktualizujFotogaleriiObjektu(Slozka s, SouborVeSlozce odebiranySoubor = null)
        {
            // A null, unloaded or non-gallery folder is ignored, as is a gallery whose parent
            // folder has no Objekt.
            if (s != null && s.IsLoaded && s.JeFotogalerie)
            {
                if (s.Nadslozka?.Objekt != null)
                {
                    s.Nadslozka.Objekt.Fotogalerie = null;
                    s.Nadslozka.Objekt.Nahledy = null;
                    // The new picture is the file with the lowest Oblibenost among files that have
                    // a Nahled, excluding the link being removed. Ties keep list order. If no file
                    // qualifies, Obrazek becomes null.
                    s.Nadslozka.Objekt.Obrazek = s.Soubory.Where(x => x.Soubor?.Nahled != null && x != odebiranySoubor).OrderBy(x => x.Soubor.Oblibenost)?.FirstOrDefault()?.Soubor;
                }
            }
        }
    }
}
