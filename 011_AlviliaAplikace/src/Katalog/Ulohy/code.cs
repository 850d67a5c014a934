/*
 * Defines ten Uloha subclasses that differ only in the Caption string their constructor sets and
 * in the form type their GetFormInternal override builds. Each override constructs a new form
 * object on every call and returns it typed as object, so repeated calls never hand back the same
 * instance. When Caption is read and when GetFormInternal is called is decided by the Uloha base,
 * not here.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy {
    /// <summary>
    /// Pairs the caption with FormSestavaObratyZasobProduktu; every class below follows the same
    /// two-member pattern.
    /// </summary>
    public class SestavaObratyZasobProduktu : Uloha {

        public SestavaObratyZasobProduktu() {
            Caption = "Obraty zásob";
        }

        /// <summary>
        /// The return type is object, so a caller that needs the concrete form type has to cast the
        /// result.
        /// </summary>
        protected override object GetFormInternal() {
            return new FormSestavaObratyZasobProduktu();
        }
    }

    public class SestavaPevnychPaliv : Uloha {

        public SestavaPevnychPaliv() {
            Caption = "Prodeje pevných paliv";
        }

        protected override object GetFormInternal() {
            return new FormSestavaPevnychPaliv();
        }
    }

    public class SestavaPohybyAlkoholu : Uloha {

        public SestavaPohybyAlkoholu() {
            Caption = "Pohyby čistého alkoholu";
        }

        protected override object GetFormInternal() {
            return new FormSestavaPohybyAlkoholu();
        }
    }

    public class SestavaPohybyProduktu : Uloha {

        public SestavaPohybyProduktu() {
            Caption = "Pohyby produktů";
        }

        protected override object GetFormInternal() {
            return new FormSestavaPohybyProduktu();
        }
    }

    public class SestavaProdejeProduktu : Uloha {

        public SestavaProdejeProduktu() {
            Caption = "Prodeje produktů";
        }

        protected override object GetFormInternal() {
            return new FormSestavaProdejeProduktu();
        }
    }

    public class SestavaRecyklacniPoplatek : Uloha {

        public SestavaRecyklacniPoplatek() {
            Caption = "Recyklační poplatky";
        }

        protected override object GetFormInternal() {
            return new FormSestavaRecyklacniPoplatek();
        }
    }

    public class SestavaSpotrebaProduktu : Uloha {

        public SestavaSpotrebaProduktu() {
            Caption = "Spotřeba produktů";
        }

        protected override object GetFormInternal() {
            return new FormSestavaSpotrebaProduktu();
        }
    }

    public class SestavaTrzby : Uloha {

        public SestavaTrzby() {
            Caption = "Tržby";
        }

        protected override object GetFormInternal() {
            return new FormSestavaTrzby();
        }
    }

    public class SestavaVydejeDoMinusu : Uloha {

        public SestavaVydejeDoMinusu() {
            Caption = "Kontrola skladových dokladů";
        }

        protected override object GetFormInternal() {
            // Unlike every other override here, this one passes an argument to the form
            // constructor, and the value it passes is null.
            return new FormSestavaVydejeDoMinusu(null);
        }
    }

    public class SestavaVyhodnoceniRozvozu : Uloha {

        public SestavaVyhodnoceniRozvozu() {
            Caption = "Vyhodnocení rozvozů";
        }

        /// <summary>
        /// Builds FormFormSestavaProdejeProduktu, a different type from the
        /// FormSestavaProdejeProduktu built by SestavaProdejeProduktu, so the two tasks open
        /// distinct form classes.
        /// </summary>
        protected override object GetFormInternal() {
            return new FormFormSestavaProdejeProduktu();
        }
    }
}
