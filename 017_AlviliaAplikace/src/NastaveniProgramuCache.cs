using DevExpress.Xpo;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Procesová cache programového nastavení ze serializací (podniková + uživatelská).
    ///
    /// Princip: nastavení se načítá z DB <b>jednou za dobu platnosti</b> (<see cref="Platnost"/>) a pak se z něj
    /// čte z paměti — ne zvlášť pro každou hodnotu z DB.
    /// </summary>
    /// <remarks>
    /// <b>Hranice uživatele je v podpisu</b>: uživatel je explicitní argument <c>oidUzivatele</c>.
    /// Bez kladného Oid se vrátí podnikové nastavení.
    /// </remarks>
    public static class NastaveniProgramuCache
    {
        /// <summary>Název třídy nastavení v serializacích.</summary>
        public const string TridaNastaveni = "NastaveniProgramu";

        /// <summary>Doba, po kterou je načtené nastavení považováno za platné než se přečte znova.</summary>
        public static TimeSpan Platnost { get; set; } = TimeSpan.FromMinutes(5);

        private static readonly object _zamekPodnikove = new object();
        /// <summary>
        /// MinValue makes the first call, and the first call after ZneplatniPodnikove, always
        /// reload.
        /// </summary>
        private static DateTime _podnikoveNacteno = DateTime.MinValue;
        // Načtené nastavení uživatelů (Nastaveni == null = v DB není žádné).
        private sealed class PolozkaUzivatele
        {
            public DateTime Nacteno;
            public NastaveniAplikace Nastaveni;
        }

        /// <summary>
        /// Načtená nastavení uživatelů podle Oid uživatele.
        /// </summary>
        private static readonly ConcurrentDictionary<int, PolozkaUzivatele> _uzivatele = new ConcurrentDictionary<int, PolozkaUzivatele>();

        /// <summary>
        /// Přenačte podnikové nastavení z DB, pouze pokud už vypršela <see cref="Platnost"/> od posledního načtení.
        /// </summary>
        /// <param name="session">Session (server má vlastní).</param>
        /// <returns><c>true</c> pokud se nastavení načetlo z DB; <c>false</c> pokud z cache nebo v DB není.</returns>
        public static bool ObnovPodnikoveJeLiTreba(Session session)
        {
            ArgumentNullException.ThrowIfNull(session, nameof(session));

            // Rychlá cesta bez zámku.
            if (DateTime.UtcNow - _podnikoveNacteno < Platnost)
                return false;

            lock (_zamekPodnikove)
            {
                // Dva požadavky mohly dorazit současně — druhý načtení už nedělá.
                if (DateTime.UtcNow - _podnikoveNacteno < Platnost)
                    return false;

                // null selects the company record, meaning the Serializace row with no user.
                var xmlPodnikove = DejXml(session, null);

                if (xmlPodnikove != null)
                {
                    var nastaveni = new NastaveniAplikace();
                    // jenVlastniUloziste false: every writable property present in the XML is
                    // applied, computed ones included.
                    NaplnZXml(nastaveni, xmlPodnikove, jenVlastniUloziste: false);
                    SupervisorKlasikCore.NahratNastaveniAplikace(nastaveni);
                    // The licence owner's company ID is read from the same XML. A missing element
                    // leaves the process value unchanged.
                    string icoMajitele = DejHodnotu(xmlPodnikove, "IcoMajiteleLicence");
                    if (icoMajitele != null)
                        SupervisorKlasikCore.ProstrediUzivateleProcesu.IcoMajiteleLicence = icoMajitele;
                }

                // Stamped after loading, so an exception thrown while loading leaves the timestamp
                // alone and the next call retries.
                _podnikoveNacteno = DateTime.UtcNow;   // i při chybějícím záznamu — aby se DB netáhla pořád dokola
                return xmlPodnikove != null;
            }
        }

        /// <summary>Nechá příští <see cref="ObnovPodnikoveJeLiTreba"/> natáhnout podnikové nastavení znovu (po jeho uložení v DB).</summary>
        public static void ZneplatniPodnikove() => _podnikoveNacteno = DateTime.MinValue;

        /// <summary>
        /// Programové nastavení uživatele: klon podnikového nastavení překrytý uživatelskými hodnotami.
        /// Bez uživatele nebo bez uživatelského záznamu v DB se vrací podnikové nastavení.
        /// </summary>
        /// <param name="oidUzivatele">Klíč uživatele; ≤ 0 vrátí podnikové nastavení.</param>
        /// <param name="session">Session (server má vlastní).</param>
        /// <returns>Nastavení s překryvem uživatelských hodnot.</returns>
        public static NastaveniAplikace DejProUzivatele(int oidUzivatele, Session session)
        {
            ArgumentNullException.ThrowIfNull(session, nameof(session));

            // The company settings currently held by the process. They are not refreshed here;
            // call ObnovPodnikoveJeLiTreba for that.
            NastaveniAplikace podnikove = SupervisorKlasikCore.ProstrediUzivateleProcesu.Nastaveni;

            // Zero and negative Oids never touch the DB or the per-user cache.
            if (oidUzivatele <= 0)
                return podnikove;

            if (_uzivatele.TryGetValue(oidUzivatele, out PolozkaUzivatele polozka)
                && DateTime.UtcNow - polozka.Nacteno < Platnost)
                return polozka.Nastaveni ?? podnikove;

            XElement xmlUzivatel = DejXml(session, oidUzivatele);

            NastaveniAplikace uzivatelske = null;
            if (xmlUzivatel != null)
            {
                // The user copy freezes the company values as they are now. Company changes reach
                // it only after this entry expires.
                uzivatelske = podnikove.Klonuj();   // kopie podnikové jako výchozí
                // Only auto-implemented properties are applied, so computed properties keep the
                // value cloned from the company settings.
                NaplnZXml(uzivatelske, xmlUzivatel, jenVlastniUloziste: true);
            }

            // Ukládá se i výsledek bez záznamu v DB — aby se DB netáhla pořád dokola
            _uzivatele[oidUzivatele] = new PolozkaUzivatele { Nacteno = DateTime.UtcNow, Nastaveni = uzivatelske };

            return uzivatelske ?? podnikove;
        }

        /// <summary>Nechá příští načtení programového nastavení tohoto uživatele natáhnout znovu z DB (po jeho uložení).</summary>
        public static void ZneplatniUzivatele(int oidUzivatele) => _uzivatele.TryRemove(oidUzivatele, out _);

        /// <summary>
        /// Zneplatní programové nastavení ze serializací (podnikové i každého uživatele): dotáhne se znovu při příštím dotazu.
        /// </summary>
        public static void ZneplatniVse()
        {
            ZneplatniPodnikove();
            _uzivatele.Clear();
        }

        /// <returns>Serializace se zadaným oidUzivatele, jinak podniková (null když neexistuje).</returns>
        private static XElement DejXml(Session session, int? oidUzivatele)
        {
            // Takes the first match. If several records exist for one class and user, which one is
            // picked is not determined here.
            var zaznam = oidUzivatele.HasValue
                ? session.Query<Serializace>().FirstOrDefault(x => x.Trida == TridaNastaveni && x.Uzivatel.Oid == oidUzivatele.Value)
                : session.Query<Serializace>().FirstOrDefault(x => x.Trida == TridaNastaveni && x.Uzivatel == null);

            return zaznam?.XmlSerialization;
        }

        /// <summary>Názvy automaticky implementovaných vlastností <see cref="NastaveniAplikace"/>.</summary>
        private static HashSet<string> VlastniUloziste
        {
            get
            {
                // Lazy initialization without a lock. A race only builds the same set twice.
                if (_vlastniUloziste != null)
                    return _vlastniUloziste;

                var typ = typeof(NastaveniAplikace);

                var backing = typ.GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.Name).ToHashSet(StringComparer.Ordinal);

                // Vlastnosti, které mají vlastní backing field (<Name>k__BackingField).
                _vlastniUloziste = typ.GetProperties()
                    .Where(p => backing.Contains($"<{p.Name}>k__BackingField"))
                    .Select(p => p.Name)
                    .ToHashSet(StringComparer.Ordinal);

                return _vlastniUloziste;
            }
        }
        private static HashSet<string> _vlastniUloziste;

        /// <summary>
        /// Naplní členy nastavení hodnotami z XML. Členy, pro které hodnota v XML není, ponechá beze změny.
        /// </summary>
        private static void NaplnZXml(NastaveniAplikace cil, XElement xml, bool jenVlastniUloziste)
        {
            foreach (var p in typeof(NastaveniAplikace).GetProperties())
            {
                // Read-only properties are skipped, since SetValue would throw on them.
                if (!p.CanWrite)
                    continue;

                if (jenVlastniUloziste && !VlastniUloziste.Contains(p.Name))
                    continue;

                string text = DejHodnotu(xml, p.Name);
                if (text == null)
                    continue;

                object hodnota = PrevedHodnotu(text, p.PropertyType);
                // A null result, meaning the value could not be parsed, leaves the member
                // unchanged. A setting can therefore never be set to null from XML.
                if (hodnota != null)
                    p.SetValue(cil, hodnota);
            }
        }

        /// <summary>Najde ve stromu XML element s atributem name rovným názvu a vrátí jeho hodnotu.</summary>
        private static string DejHodnotu(XElement xml, string nazev)
        {
            // Searches all descendants at any depth and takes the first element whose attribute
            // "name" matches. The comparison is case-sensitive.
            var element = xml.Descendants()
                .FirstOrDefault(x => x.Attributes().Any(a => a.Name.LocalName == "name" && a.Value == nazev));

            // Returns the concatenated text of the element. An empty element gives "", which
            // differs from a missing element, which gives null.
            return element?.Value;
        }

        /// <summary>
        /// Převede textovou hodnotu na typ člena. Výčty se čtou jako číslo; desetinná čísla s tečkou
        /// kulturou neutrální, jinak aktuální kulturou.
        /// </summary>
        private static object PrevedHodnotu(string text, Type cilovyTyp)
        {
            Type typ = Nullable.GetUnderlyingType(cilovyTyp) ?? cilovyTyp;

            try
            {
                if (typ.IsEnum)
                    return Enum.ToObject(typ, Convert.ToInt32(text, CultureInfo.InvariantCulture));

                if (typ == typeof(decimal) || typ == typeof(double) || typ == typeof(float))
                    return Convert.ChangeType(text, typ, text.Contains('.') ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);

                // Types without IConvertible throw InvalidCastException, which is caught below.
                return Convert.ChangeType(text, typ);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return null;    // nekompatibilní hodnota → člen zůstane beze změny
            }
        }
    }
}
