using Torravio.Framework;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Od této třídy je nutné dědit pro jakékoliv kategorie. Implementuje funkcionalitu pro zatřídání objektu
    /// </summary>
    public abstract class ZakladKategorizace
    {
        /// <summary>
        /// Kategorie ve které jsou dané objekty, je nutné pro list view jenž zobrazuje zaškrnuté položky.
        /// </summary>
        public abstract IEnumerable<System.Type> KategorizovatelneTypy { get; }
        /// <summary>
        /// Implementations report whether the object of the given type and key belongs to the
        /// category with key klicKategorie.
        /// </summary>
        public abstract bool JeObjektVKategorii(int klicKategorie, System.Type typObjektu, int klicObjektu);
        /// <summary>
        /// Returns the keys of objects in any of the given categories; an empty input should give
        /// an empty result.
        /// </summary>
        public abstract IEnumerable<int> KliceObjektuVKategoriich(IEnumerable<int> kliceKategorii);
        /// <summary>
        /// Puts the current object into the category with the given key.
        /// </summary>
        public abstract void ZatridObjektDoKategorie(int klic);
    }
}
