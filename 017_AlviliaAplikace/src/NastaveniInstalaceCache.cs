using System.Collections.Concurrent;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Procesová cache instalačních nastavení. Položky se drží po dobu <see cref="Platnost"/>,
    /// pak se načtou znovu.
    /// </summary>
    /// <remarks>
    /// Pokud se nastavení změní za běhu, musí se cache zneplatnit — viz <see cref="Zneplatni"/>
    /// a <see cref="ZneplatniVse"/>.
    /// </remarks>
    public static class NastaveniInstalaceCache
    {
        /// <summary>Doba, po kterou je jedna položka považována za platnou.</summary>
        public static TimeSpan Platnost { get; set; } = TimeSpan.FromMinutes(5);

        // hodnota i okamžik jejího načtení v jednom
        private sealed class Polozka
        {
            /// <summary>
            /// Compared with DateTime.UtcNow in Dej; a value from DateTime.Now would shift expiry
            /// by the local UTC offset.
            /// </summary>
            public DateTime Nacteno;
            public object Hodnota;
        }

        /// <summary>
        /// Keyed by the Klic* constants and by KlicFirmaMajitele; keys are compared
        /// case-sensitively.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Polozka> _cache = new ConcurrentDictionary<string, Polozka>();

        /// <summary>Klíč účetního roku.</summary>
        public const string KlicUcetniRok = "UcetniRok";

        /// <summary>Klíč licence.</summary>
        public const string KlicLicence = "Licence";

        /// <summary>Klíč data uzávěrky zásob.</summary>
        public const string KlicUzaverkaZasob = "UzaverkaZasob";

        /// <summary>Klíč data uzávěrky mezd.</summary>
        public const string KlicUzaverkaMezd = "UzaverkaMezd";

        /// <summary>Klíč názvu sestavení programu.</summary>
        public const string KlicNazevSestaveni = "NazevSestaveni";

        /// <summary>
        /// Vrátí položku s daným klíčem — z cache, pokud je platná, jinak ji načte pomocí <paramref name="nacti"/>
        /// a uloží.
        /// </summary>
        public static T Dej<T>(string klic, System.Func<T> nacti)
        {
            // When two threads miss at once, both call nacti and the last write wins. Callers must
            // tolerate the loader running more than once.
            if (_cache.TryGetValue(klic, out Polozka polozka) && DateTime.UtcNow - polozka.Nacteno < Platnost)
                return (T)polozka.Hodnota;

            // If nacti throws, nothing is cached and the next call tries again.
            T hodnota = nacti();
            _cache[klic] = new Polozka { Nacteno = DateTime.UtcNow, Hodnota = hodnota };
            return hodnota;
        }

        /// <summary>Zneplatní jeden klíč (při změně konkrétního typu nastavení).</summary>
        public static void Zneplatni(string klic) => _cache.TryRemove(klic, out _);

        /// <summary>
        /// Zneplatní všechny klíče instalačních nastavení.
        /// </summary>
        public static void ZneplatniVse() => _cache.Clear();

        /// <summary>Klíč firmy majitele podle IČO.</summary>
        public static string KlicFirmaMajitele(string ico) => "FirmaMajitele:" + ico;
    }
}
