/*
 * Builds an in-memory name-day calendar: Svatek holds one text with its day and month, and Svatky
 * is a List<Svatek> whose constructor fills itself through a three-argument Add that wraps each
 * triple in a new Svatek. The data is fixed in code, and entries run in calendar order from
 * January to December. One date can carry several items, and one item can carry several names
 * joined by a comma and space. Nothing here looks entries up; callers search the list themselves.
 */
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Plain mutable record for one calendar entry. Nothing ties Den to Mesic, so any pair of ints
    /// can be stored, including dates that do not exist.
    /// </summary>
    public class Svatek
    {
        /// <summary>
        /// The backing fields start at 0, 0 and null, so a Svatek created without setting them has
        /// no usable date and no text.
        /// </summary>
        private int _Den;
        private int _Mesic;
        private string _Jmeno;

        /// <summary>
        /// Display text of the entry. It may hold several names separated by a comma and space, as
        /// on 6 January, or a text that is not a name at all, as on 25 December.
        /// </summary>
        public string Jmeno
        {
            get { return this._Jmeno; }
            set { this._Jmeno = value; }
        }

        /// <summary>
        /// Month number as stored, 1 for January through 12 for December in the shown data; the
        /// setter accepts any value without a range check.
        /// </summary>
        public int Mesic
        {
            get { return this._Mesic; }
            set { this._Mesic = value; }
        }

        /// <summary>
        /// Day of the month as stored. The value 29 with Mesic 2 appears in the data and matches a
        /// real date only in leap years.
        /// </summary>
        public int Den
        {
            get { return this._Den; }
            set { this._Den = value; }
        }

    }

    /// <summary>
    /// Name-day list that is also an ordinary List&lt;Svatek&gt;, so callers can index, search,
    /// sort, add or remove items after construction. Each instance owns its own items; changing one
    /// list does not touch another.
    /// </summary>
    public class Svatky : List<Svatek>
    {
        /// <summary>
        /// Fills a fresh list on every construction, with one Add call per entry, months in order
        /// and days ascending within a month. Each call resolves to the three-argument overload
        /// below because its arguments are a string and two ints.
        /// </summary>
        public Svatky()
        {
            // January, one item for each day 1 to 31. Arguments are name, day, month, so
            // ("Mečislav", 1, 1) is 1 January and ("Marika", 31, 1) is 31 January.
            this.Add("Mečislav", 1, 1);
            this.Add("Karin", 2, 1);
            this.Add("Radmila", 3, 1);
            this.Add("Diana", 4, 1);
            this.Add("Dalimil", 5, 1);
            // Three names share a single item and a single string. Matching one name by equality
            // misses it, while a substring search for "Kašpar" finds it.
            this.Add("Melichar, Baltazar, Kašpar", 6, 1);
            this.Add("Vilma", 7, 1);
            this.Add("Čestmír", 8, 1);
            this.Add("Vladan", 9, 1);
            this.Add("Břetislav", 10, 1);
            this.Add("Bohdana", 11, 1);
            this.Add("Pravoslav", 12, 1);
            this.Add("Edita", 13, 1);
            this.Add("Radovan", 14, 1);
            this.Add("Alice", 15, 1);
            this.Add("Ctirad", 16, 1);
            this.Add("Drahoslav", 17, 1);
            this.Add("Vladislav", 18, 1);
            this.Add("Doubravka", 19, 1);
            this.Add("Ilona", 20, 1);
            this.Add("Běla", 21, 1);
            this.Add("Slavomír", 22, 1);
            this.Add("Zdeněk", 23, 1);
            this.Add("Milena", 24, 1);
            this.Add("Miloš", 25, 1);
            this.Add("Zora", 26, 1);
            this.Add("Ingrid", 27, 1);
            this.Add("Otýlie", 28, 1);
            this.Add("Zdislava", 29, 1);
            this.Add("Robin", 30, 1);
            this.Add("Marika", 31, 1);
            // February, one item for each day 1 to 29, in ascending order.
            this.Add("Hynek", 1, 2);
            this.Add("Nela", 2, 2);
            this.Add("Blažej", 3, 2);
            this.Add("Jarmila", 4, 2);
            this.Add("Dobromila", 5, 2);
            this.Add("Vanda", 6, 2);
            this.Add("Veronika", 7, 2);
            this.Add("Milada", 8, 2);
            this.Add("Apolena", 9, 2);
            this.Add("Mojmír", 10, 2);
            this.Add("Božena", 11, 2);
            this.Add("Slavěna", 12, 2);
            this.Add("Věnceslav", 13, 2);
            this.Add("Valentýn", 14, 2);
            this.Add("Jiřina, Jorga", 15, 2);
            this.Add("Ljuba", 16, 2);
            this.Add("Miloslav", 17, 2);
            this.Add("Gizela", 18, 2);
            this.Add("Patrik", 19, 2);
            this.Add("Oldřich", 20, 2);
            this.Add("Lenka, Eleonora", 21, 2);
            // "Petr" here and "Petr, Pavel" on 29 June give different results by search type:
            // equality on "Petr" finds one item, a substring search finds two.
            this.Add("Petr", 22, 2);
            this.Add("Svatopluk", 23, 2);
            this.Add("Matyáš, Matěj", 24, 2);
            this.Add("Liliana", 25, 2);
            this.Add("Dorota", 26, 2);
            this.Add("Alexander", 27, 2);
            this.Add("Lumír", 28, 2);
            // Day 29 of month 2 is stored regardless of year, so a date taken from a non-leap year
            // never matches this item.
            this.Add("Horymír", 29, 2);
            // March, one item for each day 1 to 31.
            this.Add("Bedřich", 1, 3);
            this.Add("Anežka", 2, 3);
            this.Add("Kamil", 3, 3);
            this.Add("Stela", 4, 3);
            this.Add("Kazimír", 5, 3);
            this.Add("Miroslav", 6, 3);
            this.Add("Tomáš", 7, 3);
            this.Add("Gabriela", 8, 3);
            this.Add("Františka", 9, 3);
            this.Add("Viktorie", 10, 3);
            this.Add("Anděla", 11, 3);
            this.Add("Řehoř", 12, 3);
            this.Add("Růžena", 13, 3);
            this.Add("Matylda", 14, 3);
            this.Add("Ida", 15, 3);
            this.Add("Elena, Herbert", 16, 3);
            this.Add("Vlastimil", 17, 3);
            this.Add("Eduard", 18, 3);
            this.Add("Josef", 19, 3);
            this.Add("Světlana", 20, 3);
            this.Add("Radek", 21, 3);
            this.Add("Leona", 22, 3);
            this.Add("Ivona", 23, 3);
            this.Add("Gabriel", 24, 3);
            this.Add("Marián", 25, 3);
            this.Add("Emanuel", 26, 3);
            this.Add("Dita", 27, 3);
            this.Add("Soňa", 28, 3);
            this.Add("Taťána", 29, 3);
            this.Add("Arnošt", 30, 3);
            this.Add("Kvido", 31, 3);
            // April, one item for each day 1 to 30.
            this.Add("Hugo", 1, 4);
            this.Add("Erika", 2, 4);
            this.Add("Richard", 3, 4);
            this.Add("Ivana", 4, 4);
            this.Add("Miroslava", 5, 4);
            this.Add("Vendula", 6, 4);
            this.Add("Heřman", 7, 4);
            this.Add("Ema", 8, 4);
            this.Add("Dušan", 9, 4);
            this.Add("Darja", 10, 4);
            this.Add("Izabela", 11, 4);
            this.Add("Julius", 12, 4);
            this.Add("Aleš", 13, 4);
            this.Add("Vincenc", 14, 4);
            this.Add("Anastázie", 15, 4);
            this.Add("Irena", 16, 4);
            this.Add("Rudolf", 17, 4);
            this.Add("Valérie", 18, 4);
            this.Add("Rostislava", 19, 4);
            this.Add("Marcela", 20, 4);
            this.Add("Alexandra", 21, 4);
            this.Add("Evženie", 22, 4);
            this.Add("Vojtěch", 23, 4);
            this.Add("Jiří", 24, 4);
            this.Add("Marek", 25, 4);
            this.Add("Ota", 26, 4);
            this.Add("Jaroslav", 27, 4);
            this.Add("Vlastislav", 28, 4);
            this.Add("Robert", 29, 4);
            this.Add("Blahoslav", 30, 4);
            // May, one item for each day 1 to 31.
            this.Add("Pamela", 1, 5);
            this.Add("Zikmund", 2, 5);
            this.Add("Alexej", 3, 5);
            this.Add("Květoslav", 4, 5);
            this.Add("Klaudie", 5, 5);
            this.Add("Radoslav", 6, 5);
            this.Add("Stanislav", 7, 5);
            this.Add("Zlatan", 8, 5);
            this.Add("Stibor", 9, 5);
            this.Add("Blažena", 10, 5);
            this.Add("Svatava", 11, 5);
            this.Add("Pankrác", 12, 5);
            this.Add("Servác", 13, 5);
            this.Add("Bonifác", 14, 5);
            this.Add("Žofie", 15, 5);
            this.Add("Přemysl", 16, 5);
            this.Add("Aneta", 17, 5);
            this.Add("Nataša", 18, 5);
            this.Add("Ivo", 19, 5);
            this.Add("Zbyšek", 20, 5);
            this.Add("Monika", 21, 5);
            this.Add("Emil", 22, 5);
            this.Add("Vladimír", 23, 5);
            this.Add("Jana", 24, 5);
            this.Add("Viola", 25, 5);
            this.Add("Filip", 26, 5);
            this.Add("Waldemar", 27, 5);
            this.Add("Vilém", 28, 5);
            this.Add("Maxmilián", 29, 5);
            this.Add("Ferdinand", 30, 5);
            this.Add("Kamila", 31, 5);
            // June, one item for each day 1 to 30.
            this.Add("Laura", 1, 6);
            this.Add("Jarmil", 2, 6);
            this.Add("Tamara", 3, 6);
            this.Add("Dalibor", 4, 6);
            this.Add("Dobroslav", 5, 6);
            this.Add("Norbert", 6, 6);
            this.Add("Iveta", 7, 6);
            this.Add("Medard", 8, 6);
            this.Add("Stanislava", 9, 6);
            this.Add("Otta", 10, 6);
            this.Add("Bruno", 11, 6);
            this.Add("Antonie", 12, 6);
            this.Add("Antonín", 13, 6);
            this.Add("Roland", 14, 6);
            this.Add("Vít", 15, 6);
            this.Add("Zbyněk", 16, 6);
            this.Add("Adolf", 17, 6);
            this.Add("Milan", 18, 6);
            this.Add("Leoš", 19, 6);
            this.Add("Květa", 20, 6);
            this.Add("Alois", 21, 6);
            this.Add("Pavla", 22, 6);
            this.Add("Zdeňka", 23, 6);
            this.Add("Jan", 24, 6);
            this.Add("Ivan", 25, 6);
            this.Add("Adriana", 26, 6);
            this.Add("Ladislav", 27, 6);
            this.Add("Lubomír", 28, 6);
            this.Add("Petr, Pavel", 29, 6);
            this.Add("Šárka", 30, 6);
            // July starts here. From this month on a date can hold more than one item, so a lookup
            // by date may return several results.
            this.Add("Jaroslava", 1, 7);
            this.Add("Patricie", 2, 7);
            this.Add("Radomír", 3, 7);
            this.Add("Prokop", 4, 7);
            // Metoděj and Cyril are two separate items, both with day 5 and month 7. Code that
            // takes the first match by date gets only Metoděj, because it was added first.
            this.Add("Metoděj", 5, 7);
            this.Add("Cyril", 5, 7);
            this.Add("Bohuslava", 7, 7);
            this.Add("Nora", 8, 7);
            this.Add("Drahoslava", 9, 7);
            // Two names in one string, so this single item covers both names for 10 July.
            this.Add("Amálie, Libuše", 10, 7);
            this.Add("Olga", 11, 7);
            this.Add("Bořek", 12, 7);
            this.Add("Markéta", 13, 7);
            this.Add("Karolína", 14, 7);
            this.Add("Jindřich", 15, 7);
            this.Add("Luboš", 16, 7);
            this.Add("Martina", 17, 7);
            this.Add("Drahomíra", 18, 7);
            this.Add("Čeněk", 19, 7);
            this.Add("Ilja", 20, 7);
            this.Add("Vítězslav", 21, 7);
            this.Add("Magdaléna", 22, 7);
            this.Add("Libor", 23, 7);
            this.Add("Kristýna", 24, 7);
            this.Add("Jakub", 25, 7);
            this.Add("Anna", 26, 7);
            this.Add("Věroslav", 27, 7);
            this.Add("Viktor", 28, 7);
            this.Add("Marta", 29, 7);
            this.Add("Bořivoj", 30, 7);
            this.Add("Ignác", 31, 7);
            // August, one item for each day 1 to 31.
            this.Add("Oskar", 1, 8);
            this.Add("Gustav", 2, 8);
            this.Add("Miluše", 3, 8);
            this.Add("Dominik", 4, 8);
            this.Add("Kristián", 5, 8);
            this.Add("Oldřiška", 6, 8);
            this.Add("Lada", 7, 8);
            this.Add("Soběslav", 8, 8);
            this.Add("Roman", 9, 8);
            this.Add("Vavřinec", 10, 8);
            this.Add("Zuzana", 11, 8);
            this.Add("Klára", 12, 8);
            this.Add("Alena", 13, 8);
            this.Add("Alan", 14, 8);
            this.Add("Hana", 15, 8);
            this.Add("Jáchym", 16, 8);
            this.Add("Petra", 17, 8);
            this.Add("Helena", 18, 8);
            this.Add("Ludvík", 19, 8);
            this.Add("Bernard", 20, 8);
            this.Add("Johana", 21, 8);
            this.Add("Bohuslav", 22, 8);
            this.Add("Sandra", 23, 8);
            this.Add("Bartoloměj", 24, 8);
            this.Add("Radim", 25, 8);
            this.Add("Luděk", 26, 8);
            this.Add("Otakar", 27, 8);
            this.Add("Augustýn", 28, 8);
            this.Add("Evelína", 29, 8);
            this.Add("Vladěna", 30, 8);
            this.Add("Pavlína", 31, 8);
            // September opens with a two-name string; days run from 1 to 30.
            this.Add("Linda, Samuel", 1, 9);
            this.Add("Adéla", 2, 9);
            this.Add("Bronislav", 3, 9);
            this.Add("Jindřiška", 4, 9);
            this.Add("Boris", 5, 9);
            this.Add("Boleslav", 6, 9);
            this.Add("Regina", 7, 9);
            this.Add("Mariana", 8, 9);
            this.Add("Daniela", 9, 9);
            this.Add("Irma", 10, 9);
            this.Add("Denis, Denisa", 11, 9);
            this.Add("Marie", 12, 9);
            this.Add("Lubor", 13, 9);
            this.Add("Radka", 14, 9);
            this.Add("Jolana", 15, 9);
            this.Add("Ludmila", 16, 9);
            this.Add("Naděžda", 17, 9);
            this.Add("Kryštof", 18, 9);
            this.Add("Zita", 19, 9);
            this.Add("Oleg", 20, 9);
            this.Add("Matouš", 21, 9);
            this.Add("Darina", 22, 9);
            this.Add("Berta", 23, 9);
            this.Add("Jaromír", 24, 9);
            this.Add("Zlata", 25, 9);
            this.Add("Andrea", 26, 9);
            this.Add("Jonáš", 27, 9);
            this.Add("Václav", 28, 9);
            this.Add("Michal", 29, 9);
            this.Add("Jeroným", 30, 9);
            // October starts here, with days ascending to 31.
            this.Add("Igor", 1, 10);
            this.Add("Oliver", 2, 10);
            this.Add("Bohumil", 3, 10);
            this.Add("František", 4, 10);
            this.Add("Eliška", 5, 10);
            this.Add("Hanuš", 6, 10);
            this.Add("Justýna", 7, 10);
            this.Add("Věra", 8, 10);
            this.Add("Štefan, Sára", 9, 10);
            this.Add("Marina", 10, 10);
            this.Add("Andrej", 11, 10);
            this.Add("Marcel", 12, 10);
            this.Add("Renáta", 13, 10);
            this.Add("Agáta", 14, 10);
            this.Add("Tereza", 15, 10);
            this.Add("Havel", 16, 10);
            this.Add("Hedvika", 17, 10);
            this.Add("Lukáš", 18, 10);
            this.Add("Michala", 19, 10);
            // Michala and Michaela are separate items both dated 19 October, the second shared
            // date after 5 July; a first-match lookup by date returns Michala.
            this.Add("Michaela", 19, 10);
            this.Add("Vendelín", 20, 10);
            this.Add("Brigita", 21, 10);
            this.Add("Sabina", 22, 10);
            this.Add("Teodor", 23, 10);
            this.Add("Nina", 24, 10);
            this.Add("Beáta", 25, 10);
            this.Add("Erik", 26, 10);
            this.Add("Zoe", 27, 10);
            this.Add("Sylva", 29, 10);
            this.Add("Tadeáš", 30, 10);
            this.Add("Štepánka", 31, 10);
            // November, one item for each day 1 to 30.
            this.Add("Felix", 1, 11);
            this.Add("Tobiáš", 2, 11);
            this.Add("Hubert", 3, 11);
            this.Add("Karel", 4, 11);
            this.Add("Miriam", 5, 11);
            this.Add("Liběna", 6, 11);
            this.Add("Saskie", 7, 11);
            this.Add("Bohumír", 8, 11);
            this.Add("Bohdan", 9, 11);
            this.Add("Evžen", 10, 11);
            this.Add("Martin", 11, 11);
            this.Add("Benedikt", 12, 11);
            this.Add("Tibor", 13, 11);
            this.Add("Sáva", 14, 11);
            this.Add("Leopold", 15, 11);
            this.Add("Otmar", 16, 11);
            this.Add("Mahulena", 17, 11);
            this.Add("Romana", 18, 11);
            this.Add("Alžběta", 19, 11);
            this.Add("Nikola", 20, 11);
            this.Add("Albert", 21, 11);
            this.Add("Cecílie", 22, 11);
            this.Add("Klement", 23, 11);
            this.Add("Emílie", 24, 11);
            this.Add("Kateřina", 25, 11);
            this.Add("Artur", 26, 11);
            this.Add("Xenie", 27, 11);
            this.Add("René", 28, 11);
            this.Add("Zina", 29, 11);
            this.Add("Ondřej", 30, 11);
            // December, one item for each day 1 to 31.
            this.Add("Iva", 1, 12);
            this.Add("Blanka", 2, 12);
            this.Add("Svatoslav", 3, 12);
            this.Add("Barbora", 4, 12);
            this.Add("Jitka", 5, 12);
            this.Add("Mikuláš", 6, 12);
            this.Add("Ambrož", 7, 12);
            this.Add("Květoslava", 8, 12);
            this.Add("Vratislav", 9, 12);
            this.Add("Julie", 10, 12);
            this.Add("Dana", 11, 12);
            this.Add("Simona", 12, 12);
            this.Add("Lucie", 13, 12);
            this.Add("Lydie", 14, 12);
            this.Add("Radana", 15, 12);
            this.Add("Albína", 16, 12);
            this.Add("Daniel", 17, 12);
            // Miloslav also appears on 17 February, so a search by name returns two items with
            // different dates.
            this.Add("Miloslav", 18, 12);
            this.Add("Ester", 19, 12);
            this.Add("Dagmar", 20, 12);
            this.Add("Natálie", 21, 12);
            this.Add("Šimon", 22, 12);
            this.Add("Vlasta", 23, 12);
            this.Add("Adam", 24, 12);
            // The text here is a holiday label, not a personal name, so code that treats Jmeno as
            // a name must expect it.
            this.Add("Boží hod vánoční", 25, 12);
            this.Add("Štěpán", 26, 12);
            this.Add("Žaneta", 27, 12);
            this.Add("Bohumila", 28, 12);
            this.Add("Judita", 29, 12);
            this.Add("David", 30, 12);
            // Last item of the constructor. Because months were added in order, it is the final
            // element of the list.
            this.Add("Silvestr", 31, 12);
        }

        /// <summary>
        /// Takes the day before the month. Both are ints, so swapped arguments still compile and
        /// store a wrong date: Add("X", 12, 3) gives 12 March, while Add("X", 3, 12) gives 3
        /// December. No range check is made.
        /// </summary>
        public void Add(string jmeno, int den, int mesic)
        {
            // Passing a Svatek selects List<Svatek>.Add rather than this overload, so the call
            // does not recurse; the new item is appended at the end.
            this.Add(new Svatek
            {
                Jmeno = jmeno,
                Den = den,
                Mesic = mesic
            });
        }
    }
}
