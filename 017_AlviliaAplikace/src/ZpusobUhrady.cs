/*
 * Defines ZpusobUhrady, a persistent XPO object marked with DataInfo and Ciselnik, whose stored
 * values go through the DatovyObjekt member accessors. New items start with JePlatny true, a
 * computed alias gives the negation of JeUhradaHotoveKartou, and a nested enum classifies the
 * payment type. Two static helpers find an item through the session, one by its Kod and one by
 * mapping a SystemoveDruhyPlatbyEnum value to a fixed code.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Zpusob úhrady
    /// </summary>
    [DataInfo("Způsob úhrady"), Ciselnik()]
    public class ZpusobUhrady : DatovyObjekt
    {
        #region Konstruktory a inicializace

        public ZpusobUhrady(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Runs only for newly created objects, so JePlatny starts as true for new items while
        /// loaded rows keep their stored value; the column also defaults to true through
        /// ColumnDefaultValue.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            //vychozi nastaveni
            JePlatny = true;
        }

        #endregion

        #region Public property

        /// <summary>
        /// Je polozka nabirana pro dalsi pouziti
        /// </summary>
        [AXBindable("Je platný?")]
        [Nullable(false), ColumnDefaultValue(true)]
        public bool JePlatny
        {
            get { return GetMemberValue(() => JePlatny); }
            set { SetMemberValue(() => JePlatny, value); }
        }

        /// <summary>
        /// Identifikacni kod polozky
        /// </summary>
        [AXBindable("Kód")]
        [Indexed()]
        public string Kod
        {
            get { return GetMemberValue(() => Kod); }
            set { SetMemberValue(() => Kod, value); }
        }

        /// <summary>
        /// Nazevpolozky
        /// </summary>
        [AXBindable("Název")]
        [Indexed()]
        public string Nazev
        {
            get { return GetMemberValue(() => Nazev); }
            set { SetMemberValue(() => Nazev, value); }
        }

        /// <summary>
        /// Je uhrada hotove nebo kartou?
        /// </summary>
        [AXBindable("Úhrada hotově nebo kartou?")]
        public bool JeUhradaHotoveKartou
        {
            get { return GetMemberValue(() => JeUhradaHotoveKartou); }
            set { SetMemberValue(() => JeUhradaHotoveKartou, value); }
        }

        /// <summary>
        /// Není úhrada hotově
        /// </summary>
        [AXBindable("Není úhrada hotově", "n2")]
        [PersistentAlias("not JeUhradaHotoveKartou")]
        public bool NeniUhradaHotoveKartou
        {
            // PersistentAlias makes this a read-only value computed from the expression not
            // JeUhradaHotoveKartou, and also usable inside XPO criteria; the getter evaluates that
            // alias through AXEvaluateAlias. When JeUhradaHotoveKartou is true it reads false, and
            // when it is false it reads true.
            get { return AXEvaluateAlias<bool>(nameof(NeniUhradaHotoveKartou), true, false); }
        }

        /// <summary>
        /// Je polozka zapocitana do EET?
        /// </summary>
        [AXBindable("Zahrnou do EET?")]
        public bool JePlatbaEET
        {
            get { return GetMemberValue(() => JePlatbaEET); }
            set { SetMemberValue(() => JePlatbaEET, value); }
        }

        /// <summary>
        /// Je zpusob uhrady dobírka
        /// </summary>
        [AXBindable("Je dobírka")]
        public bool JeDobirka
        {
            // JeDobirka is a separate flag from Typ; setting Typ to Dobirkou does not set it in
            // this class, so the two can disagree.
            get { return GetMemberValue(() => JeDobirka); }
            set { SetMemberValue(() => JeDobirka, value); }
        }

        /// <summary>
        /// Produkt jednot. zobrazeni informac.
        /// </summary>
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue(() => Produkt); }
            set { SetMemberValue(() => Produkt, value); }
        }

        [AXBindable("DDPP u zálohy")]
        [Nullable(false)]
        public bool DDPP
        {
            // Nullable(false) makes the column NOT NULL, but unlike JePlatny no ColumnDefaultValue
            // is given.
            get { return GetMemberValue(() => DDPP); }
            set { SetMemberValue(() => DDPP, value); }
        }
        
        /// <summary>
        /// Bankovní účet kam je platba směrovaná
        /// </summary>
        [AXBindable("Bankovní účet")]
        public BankovniUcet BankovniUcet
        {
            get { return GetMemberValue(() => BankovniUcet); }
            set { SetMemberValue(() => BankovniUcet, value); }
        }

        /// <summary>
        /// The numbers are explicit; XPO stores enum properties as their integer value, so
        /// renumbering or reordering would change the meaning of saved Typ values. 0, Hotově, is
        /// the value default(TypZpusobuUhradyEnum) gives.
        /// </summary>
        public enum TypZpusobuUhradyEnum
        {
            Hotově = 0,
            Převodem = 1,
            Kartou = 2,
            Záloha = 3,
            Jiný = 4,
            Dobirkou = 5,
        }

        /// <summary>
        /// Typ platby
        /// </summary>
        [AXBindable("Typ")]
        public TypZpusobuUhradyEnum Typ
        {
            get { return GetMemberValue(() => Typ); }
            set { SetMemberValue(() => Typ, value); }
        }
        #endregion

        #region Public method

        public override string DejKratkyPopis()
        {
            return string.Format("{0}", Nazev);
        }

        public override string DejKlicovaSlova()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }

        #endregion

        #region Static method

        public static ZpusobUhrady DejZpusobUhradyProKod(Session session, string kod)
        {
            // Returns the first item whose Kod equals kod, or null if there is none; JePlatny is
            // not checked, and duplicate codes give no fixed choice.
            return session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == kod);
        }

        public static ZpusobUhrady DejZpusobUhradyProDruhPlatby(Session session, SystemoveDruhyPlatbyEnum druhPlatby)
        {
            // Starts as null, which is returned for any druhPlatby other than the three handled
            // below, or when no item has the wanted code.
            ZpusobUhrady zpusobUhrady = null;
            // Hotovost and Poukázky share the HOT lookup; this condition and the next exclude each
            // other, so at most one query runs.
            if (druhPlatby == SystemoveDruhyPlatbyEnum.Hotovost || druhPlatby == SystemoveDruhyPlatbyEnum.Poukázky)
            {
                zpusobUhrady = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");
            }

            if (druhPlatby == SystemoveDruhyPlatbyEnum.Platební_karta)
            {
                zpusobUhrady = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
            }

            return zpusobUhrady;
        }

        #endregion
    }
}
