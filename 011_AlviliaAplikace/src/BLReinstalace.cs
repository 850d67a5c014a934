/*
 * Seeds the persistent code lists (lookup tables) of the application through XPO sessions. Each
 * fill routine opens its own data space, builds a batch of objects in it and commits. The routines
 * using Save log the stored exception and rethrow it when Save returns false; the rest call
 * CommitChanges directly. Wrapper methods call the fill routines in an order where later steps
 * look up what earlier ones stored: units, districts, account groups and the VAT-account group
 * "34". Apart from the wage-type import and the GPS loader, which fills an in-memory dictionary,
 * the routines only create records and relink accounts to their groups.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Holds only static methods and no fields, so no state carries between calls. Every routine
    /// creates and disposes its own DatovyProstor. A failure in one routine therefore leaves the
    /// work already saved by earlier routines in place. Callers get partial seeding rather than a
    /// rollback of the whole sequence.
    /// </summary>
    public class BLReinstalace
    {
        /// <summary>
        /// Runs only the three BLDatovySKlad steps, in the same order the complete wrapper uses at
        /// its end. It creates no code-list rows itself, so it relies on those rows having been
        /// stored by an earlier run.
        /// </summary>
        [GodFunction]
        public static void PrvotniNaplneniCiselnikuDS()
        {
            BLDatovySKlad.NactiOkresyKrajePosty();
            BLDatovySKlad.NaplnUctoveTridySkupinyDS();
            BLDatovySKlad.NaplnDatumoveCiselniky();
        }


        /// <summary>
        /// Hlavný wrapper na reinstalaciu číselnikov pre datový prostor
        /// </summary>
        [GodFunction]
        public static void PrvotniNaplneniCiselnikuKompletni()
        {
            // Base lists come first because later steps read them. NaplnPredmetyPlneniDPH looks up
            // the units with codes G, KG and KS created here. The accounts created here are
            // relinked to their groups by NaplnUctoveTridySkupiny further down.
            NaplnZakladniCiselniky();
            // Districts must be saved before post codes. NaplnCiselnikPost finds each post code's
            // district by exact name among the Okres rows, and a post code whose district is not
            // found keeps no district.
            NaplnCiselnikOkresu();
            NaplnCiselnikPost();
            // Banks go in their own session and depend on nothing created earlier in this
            // sequence.
            NaplnCiselnikBank();
            // Must run before DoplnCiselnikDPH, which asks for account group "34" when creating
            // VAT accounts. Its closing loop also reassigns the group of every existing account,
            // including the three stock accounts NaplnZakladniCiselniky created before any group
            // existed.
            NaplnUctoveTridySkupiny();
            // The VAT groups and their 343xxx accounts are created here, after group "34" exists.
            DoplnCiselnikDPH();
            // Reuses the weight and piece units from NaplnZakladniCiselniky and adds a tonne unit
            // only when none is found.
            NaplnPredmetyPlneniDPH();
            // These three BLDatovySKlad calls are the same as in PrvotniNaplneniCiselnikuDS. They
            // run only after every code list above has been stored.
            BLDatovySKlad.NactiOkresyKrajePosty();
            BLDatovySKlad.NaplnUctoveTridySkupinyDS();
            BLDatovySKlad.NaplnDatumoveCiselniky();
        }

        /// <summary>
        /// Adds the document-state lists and the bank movement types, then the banks, account
        /// classes and VAT groups, to a data space that already holds the base lists. Nothing
        /// checks for existing rows first. Running it where NaplnZakladniCiselniky already ran
        /// therefore creates the states and movement types a second time under the same names and
        /// codes.
        /// </summary>
        [GodFunction]
        public static void DoplneniCiselnikuYpsilon()
        {
            // The session is typed as AXSpace but built as DatovyProstor. Everything created
            // inside the using block belongs to this one session and is written by its two Save
            // calls.
            using (AXSpace uow = new DatovyProstor())
            {

                // Offer states pair a display name with a SystemovyStav and a colour. Other code
                // can switch on SystemovyStav, so editing the Nazev text changes only the label,
                // not the behaviour. The colour comes from AplikaceHelper.FromArgb with red, green
                // and blue components.
                StavNabidky nabZapis = new StavNabidky(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavNabidkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavNabidky nabPodbtvrzeno = new StavNabidky(uow) { Nazev = "Potvrzení", SystemovyStav = SystemoveStavNabidkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavNabidky nabKeSchvaleni = new StavNabidky(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavNabidkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavNabidky nabCekaniNaObj = new StavNabidky(uow) { Nazev = "Čekání na objednávku", SystemovyStav = SystemoveStavNabidkyEnum.CekaniNaOdpoved, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavNabidky nabObjednano = new StavNabidky(uow) { Nazev = "Objednáno", SystemovyStav = SystemoveStavNabidkyEnum.Objednáno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavNabidky nabStornovano = new StavNabidky(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavNabidkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };

                // The received-order states use the same SystemoveStavyObjednavkyEnum as the
                // issued-order states below, but they are a separate persistent type. The two
                // lists are independent rows even where the names and colours match.
                StavObjednavkyDosle stObDzapis = new StavObjednavkyDosle(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavyObjednavkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavObjednavkyDosle stObDPotvrzeno = new StavObjednavkyDosle(uow) { Nazev = "Potvrzení", SystemovyStav = SystemoveStavyObjednavkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavObjednavkyDosle stObDKeSchvaleni = new StavObjednavkyDosle(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavyObjednavkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavObjednavkyDosle stObDPVyzvatkZaplaceni = new StavObjednavkyDosle(uow) { Nazev = "Vyzvat k zaplacení", SystemovyStav = SystemoveStavyObjednavkyEnum.VyzvaKZaplacení, Barva = AplikaceHelper.FromArgb(192, 255, 255) };
                StavObjednavkyDosle stObDPCekaniNaPlatbu = new StavObjednavkyDosle(uow) { Nazev = "Čekání na platbu", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaPlatbu, Barva = AplikaceHelper.FromArgb(0, 192, 192) };
                StavObjednavkyDosle stObDPCekaniNaZbozi = new StavObjednavkyDosle(uow) { Nazev = "Čekání na zboží", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaZboží, Barva = AplikaceHelper.FromArgb(255, 128, 128) };
                StavObjednavkyDosle stObDPKeVybaveni = new StavObjednavkyDosle(uow) { Nazev = "K vybavení", SystemovyStav = SystemoveStavyObjednavkyEnum.KVybaveni, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavObjednavkyDosle stObDPVybaveno = new StavObjednavkyDosle(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyObjednavkyEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavObjednavkyDosle stObDStornovano = new StavObjednavkyDosle(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };

                // Issued-order names do not mirror the enum. The state shown as "Objednáno"
                // carries Potvrzeno, and the one shown as "Potvrzeno" carries CekaniNaZboží. Any
                // logic must test SystemovyStav, not the displayed name.
                StavObjednavkyVystavene stOVzapis = new StavObjednavkyVystavene(uow) { Nazev = "Zaevidováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavObjednavkyVystavene stOVPotvrzeno = new StavObjednavkyVystavene(uow) { Nazev = "Objednáno", SystemovyStav = SystemoveStavyObjednavkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavObjednavkyVystavene stOVKeSchvaleni = new StavObjednavkyVystavene(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavyObjednavkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavObjednavkyVystavene stOVPCekaniNaZboží = new StavObjednavkyVystavene(uow) { Nazev = "Potvrzeno", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaZboží, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavObjednavkyVystavene stOVPVybaveno = new StavObjednavkyVystavene(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyObjednavkyEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavObjednavkyVystavene stOVStornovano = new StavObjednavkyVystavene(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };

                // Delivery-note states run through the SystemoveStavyDLEnum values, each with its
                // own colour. The red one, 255,0,0, marks the state with SystemovyStav
                // Vyskladnění.
                StavDodacihoListu stDLzapis = new StavDodacihoListu(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavyDLEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavDodacihoListu stDLvykladnit = new StavDodacihoListu(uow) { Nazev = "Vyskladnit", SystemovyStav = SystemoveStavyDLEnum.Vyskladnění, Barva = AplikaceHelper.FromArgb(255, 0, 0) };
                StavDodacihoListu stDNaCeste = new StavDodacihoListu(uow) { Nazev = "Na cestě", SystemovyStav = SystemoveStavyDLEnum.NaCestě, Barva = AplikaceHelper.FromArgb(0, 192, 192) };
                StavDodacihoListu stDKeFakturaci = new StavDodacihoListu(uow) { Nazev = "K fakturaci", SystemovyStav = SystemoveStavyDLEnum.Fakturace, Barva = AplikaceHelper.FromArgb(255, 192, 128) };
                StavDodacihoListu stDKZaplaceni = new StavDodacihoListu(uow) { Nazev = "K zaplacení", SystemovyStav = SystemoveStavyDLEnum.Kzaplaceni, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavDodacihoListu stDVybaveno = new StavDodacihoListu(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyDLEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };

                // Save returns false instead of throwing. This branch logs uow.Exception through
                // SupervisorCore and then throws that same object. If it fails here, the method
                // stops before any bank movement type is created and before the banks, classes and
                // VAT groups are filled.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }



                // Bank movement types are keyed by a two-character Kod and split by Strana into
                // income and expense. JeUhradaSalda is true only for codes 21 and 61, one on each
                // side; the other four are plain income or expense kinds.
                DruhPohybuBanky druhbanky21 = new DruhPohybuBanky(uow) { Kod = "21", Nazev = "Úhrada pohledávky", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = true };
                DruhPohybuBanky druhbanky41 = new DruhPohybuBanky(uow) { Kod = "41", Nazev = "Úroky", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = false };
                DruhPohybuBanky druhbanky49 = new DruhPohybuBanky(uow) { Kod = "49", Nazev = "Jiný příjem", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = false };

                DruhPohybuBanky druhbanky61 = new DruhPohybuBanky(uow) { Kod = "61", Nazev = "Úhrada závazku", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = true };
                DruhPohybuBanky druhbanky81 = new DruhPohybuBanky(uow) { Kod = "81", Nazev = "Poplatky", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = false };
                DruhPohybuBanky druhbanky89 = new DruhPohybuBanky(uow) { Kod = "89", Nazev = "Jiný výdej", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = false };

                // This second save covers only the movement types. The states were handled by the
                // first Save in the same session.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
            }

            // These three calls run after the using block has disposed its session, and each opens
            // its own. NaplnUctoveTridySkupiny has to precede DoplnCiselnikDPH so that group "34"
            // can be found when the VAT accounts are created.
            NaplnCiselnikBank();
            NaplnUctoveTridySkupiny();
            DoplnCiselnikDPH();
        }

        /// <summary>
        /// Hlavný wrapper na základné číselníky pre datový prostor
        /// </summary>
        public static void NaplnZakladniCiselniky()
        {
            // One session collects every base list. Save runs twice: once after the material
            // groups and once after the bank movement types. A failure at the first Save throws
            // before any movement type is created.
            using (AXSpace uow = new DatovyProstor())
            {
                #region Druh výdělečné činnosti
                // The wage-activity kinds get a short Kod and a Nazev only. Properties are set
                // after construction, which has the same effect as the object initialisers used
                // further down.
                DruhVydelecneCinnosti prp = new DruhVydelecneCinnosti(uow);
                prp.Kod = "PRP";
                prp.Nazev = "Pracovní poměr";
                DruhVydelecneCinnosti jed = new DruhVydelecneCinnosti(uow);
                jed.Kod = "JED";
                jed.Nazev = "Jednatel, společník";
                DruhVydelecneCinnosti dpp = new DruhVydelecneCinnosti(uow);
                dpp.Kod = "DPP";
                dpp.Nazev = "Dohoda o provedení práce";
                DruhVydelecneCinnosti dpč = new DruhVydelecneCinnosti(uow);
                dpč.Kod = "DPČ";
                dpč.Nazev = "Dohoda o pracovní činnosti";
                #endregion

                #region Jednotky
                // Each unit gets a Kod, a Nazev and a Typ category. NaplnPredmetyPlneniDPH later
                // finds the G, KG and KS units by comparing upper-cased codes. Renaming these
                // codes would leave those VAT items without a unit.
                Jednotka ks = new Jednotka(uow);
                ks.Kod = "ks";
                ks.Nazev = "Kus";
                ks.Typ = Jednotka.TypJednotkyEnum.Kusy;

                // The object-initialiser form sets the same three properties as the statement form
                // used for the neighbouring units.
                Jednotka hod = new Jednotka(uow) { Kod = "hod", Nazev = "Hodina", Typ = Jednotka.TypJednotkyEnum.Čas };

                Jednotka dny = new Jednotka(uow);
                dny.Kod = "dny";
                dny.Nazev = "Den";
                dny.Typ = Jednotka.TypJednotkyEnum.Čas;

                Jednotka g = new Jednotka(uow);
                g.Kod = "g";
                g.Nazev = "Gram";
                g.Typ = Jednotka.TypJednotkyEnum.Váha;

                Jednotka kg = new Jednotka(uow);
                kg.Kod = "kg";
                kg.Nazev = "Kilogram";
                kg.Typ = Jednotka.TypJednotkyEnum.Váha;

                Jednotka m = new Jednotka(uow);
                m.Kod = "m";
                m.Nazev = "Metr";
                m.Typ = Jednotka.TypJednotkyEnum.Dĺžka;

                Jednotka km = new Jednotka(uow);
                km.Kod = "km";
                km.Nazev = "Kilometr";
                km.Typ = Jednotka.TypJednotkyEnum.Dĺžka;

                // The area and volume units m2 and m3 are told apart from m by their Kod and Typ;
                // their Nazev is the same text as m.
                Jednotka m2 = new Jednotka(uow);
                m2.Kod = "m2";
                m2.Nazev = "Metr";
                m2.Typ = Jednotka.TypJednotkyEnum.Plocha;

                Jednotka l = new Jednotka(uow);
                l.Kod = "l";
                l.Nazev = "Litr";
                l.Typ = Jednotka.TypJednotkyEnum.Objem;

                Jednotka m3 = new Jednotka(uow);
                m3.Kod = "m3";
                m3.Nazev = "Metr";
                m3.Typ = Jednotka.TypJednotkyEnum.Objem;
                #endregion

                // Each DataInfo is fetched once per contact class through
                // SupervisorKlasikCore.DejDataInfo in this session. It is then shared by every
                // category of that class: for example, all three postal categories point at the
                // one PostovniAdresa DataInfo.
                DataInfo dataInfoAdresaPostovni = SupervisorKlasikCore.DejDataInfo(typeof(PostovniAdresa), uow);
                DataInfo dataInfoAdresaElektronicka = SupervisorKlasikCore.DejDataInfo(typeof(ElektronickaAdresa), uow);
                DataInfo dataInfoTelefon = SupervisorKlasikCore.DejDataInfo(typeof(Telefon), uow);
                DataInfo dataInfoBankovniUcet = SupervisorKlasikCore.DejDataInfo(typeof(BankovniUcet), uow);
                DataInfo dataInfoWeb = SupervisorKlasikCore.DejDataInfo(typeof(WebovaStranka), uow);

                #region Kategorie kontaktů
                // A contact category links a contact class (TypKontaktu) to a SystemovaKategorie
                // value. Code that needs, say, the registered-office address can find it by
                // SystemovaKategorie rather than by the editable Nazev.
                KategorieKontaktu kc11 = new KategorieKontaktu(uow);
                kc11.TypKontaktu = dataInfoAdresaPostovni;
                kc11.Nazev = "Sídlo";
                kc11.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Sídlo;

                KategorieKontaktu kc12 = new KategorieKontaktu(uow);
                kc12.TypKontaktu = dataInfoAdresaPostovni;
                kc12.Nazev = "Korespondenční adresa";
                kc12.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Korespondencní_adresa;

                KategorieKontaktu kc13 = new KategorieKontaktu(uow);
                kc13.TypKontaktu = dataInfoAdresaPostovni;
                kc13.Nazev = "Dodací adresa";
                kc13.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Dodací_adresa;

                KategorieKontaktu kc21 = new KategorieKontaktu(uow);
                kc21.TypKontaktu = dataInfoTelefon;
                kc21.Nazev = "Telefon 1";
                kc21.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Telefon_1;

                KategorieKontaktu kc22 = new KategorieKontaktu(uow);
                kc22.TypKontaktu = dataInfoTelefon;
                kc22.Nazev = "Telefon 2";
                kc22.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Telefon_2;

                KategorieKontaktu kc23 = new KategorieKontaktu(uow);
                kc23.TypKontaktu = dataInfoTelefon;
                kc23.Nazev = "Fax";
                kc23.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Fax;

                KategorieKontaktu kc24 = new KategorieKontaktu(uow);
                kc24.TypKontaktu = dataInfoAdresaElektronicka;
                kc24.Nazev = "Služební email";
                kc24.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Email;


                // Creation order here does not follow the variable numbering: the bank-account
                // category is created before the web-page one. Nothing in this method depends on
                // that order.
                KategorieKontaktu kc26 = new KategorieKontaktu(uow);
                kc26.TypKontaktu = dataInfoBankovniUcet;
                kc26.Nazev = "Bankovní účet";
                kc26.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Bankovní_ucet;

                KategorieKontaktu kc25 = new KategorieKontaktu(uow);
                kc25.TypKontaktu = dataInfoWeb;
                kc25.Nazev = "Webová stránka";
                kc25.SystemovaKategorie = SystemoveKategorieKontaktuEnum.Www;


                #endregion

                #region Kategorie subjektid
                // These objects are not kept in variables. Creating them with the session is
                // enough, because an XPO unit of work tracks objects constructed in it and writes
                // them on commit.
                new KategorieSubjektu(uow) { Nazev = "Odběratelé" };
                new KategorieSubjektu(uow) { Nazev = "Dodavatelé" };
                #endregion

                #region Účetní rok
                // A single UcetniRok is created, with Rok and Nazev as text and DatumOd/DatumDo
                // spanning one calendar year. No other years are generated here.
                UcetniRok uc2020 = new UcetniRok(uow) { Rok = "2020", Nazev = "2020", DatumOd = new DateTime(2020, 1, 1), DatumDo = new DateTime(2020, 12, 31) };
                #endregion

                #region Stavy zakázek
                // The job states differ only in Nazev and JeAktivni. Two are active and three
                // inactive, and no system enum is attached, so other code can tell them apart only
                // by these two properties.
                StavZakazky stz1 = new StavZakazky(uow) { Nazev = "Nabídka", JeAktivni = true };
                StavZakazky stz3 = new StavZakazky(uow) { Nazev = "Odmitnuta", JeAktivni = false };
                StavZakazky stz4 = new StavZakazky(uow) { Nazev = "Realizace", JeAktivni = true };
                StavZakazky stz5 = new StavZakazky(uow) { Nazev = "Dokončeno", JeAktivni = false };
                StavZakazky stz6 = new StavZakazky(uow) { Nazev = "Pozastavena", JeAktivni = false };
                #endregion

                #region Statni svatky
                // Each holiday is stored with a full DateTime in a single year, not as a day and
                // month. The list therefore describes that one year only, and other years get no
                // holiday rows from this method.
                StatniSvatek svatek1 = new StatniSvatek(uow) { Datum = new DateTime(2020, 1, 1), Nazev = "Nový rok" };
                StatniSvatek svatek2 = new StatniSvatek(uow) { Datum = new DateTime(2020, 4, 10), Nazev = "Velký pátek" };
                StatniSvatek svatek3 = new StatniSvatek(uow) { Datum = new DateTime(2020, 4, 13), Nazev = "Velikonoční pondělí" };
                StatniSvatek svatek4 = new StatniSvatek(uow) { Datum = new DateTime(2020, 5, 1), Nazev = "Svátek práce" };
                StatniSvatek svatek5 = new StatniSvatek(uow) { Datum = new DateTime(2020, 5, 8), Nazev = "Den vitězství" };
                StatniSvatek svatek6 = new StatniSvatek(uow) { Datum = new DateTime(2020, 7, 5), Nazev = "Den slovanských věrozvěstů Cyrila s Metoděje" };
                StatniSvatek svatek7 = new StatniSvatek(uow) { Datum = new DateTime(2020, 7, 6), Nazev = "Den upálení mistra Jana Husa" };
                StatniSvatek svatek8 = new StatniSvatek(uow) { Datum = new DateTime(2020, 9, 28), Nazev = "Den české státnosti" };
                StatniSvatek svatek9 = new StatniSvatek(uow) { Datum = new DateTime(2020, 10, 28), Nazev = "Den vzniku samostatného českého státu" };
                StatniSvatek svatek10 = new StatniSvatek(uow) { Datum = new DateTime(2020, 11, 17), Nazev = "Den boje za svobodu a demokracii" };
                StatniSvatek svatek11 = new StatniSvatek(uow) { Datum = new DateTime(2020, 12, 24), Nazev = "Štědrý den" };
                StatniSvatek svatek12 = new StatniSvatek(uow) { Datum = new DateTime(2020, 12, 25), Nazev = "1.svátek vánoční" };
                StatniSvatek svatek13 = new StatniSvatek(uow) { Datum = new DateTime(2020, 12, 26), Nazev = "2.svátek vánoční" };
                #endregion

                #region Stavy nabídky
                // These offer states use the same names, system states and colours as
                // DoplneniCiselnikuYpsilon. A change to one list is not reflected in the other.
                StavNabidky nabZapis = new StavNabidky(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavNabidkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavNabidky nabPodbtvrzeno = new StavNabidky(uow) { Nazev = "Potvrzení", SystemovyStav = SystemoveStavNabidkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavNabidky nabKeSchvaleni = new StavNabidky(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavNabidkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavNabidky nabCekaniNaObj = new StavNabidky(uow) { Nazev = "Čekání na objednávku", SystemovyStav = SystemoveStavNabidkyEnum.CekaniNaOdpoved, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavNabidky nabObjednano = new StavNabidky(uow) { Nazev = "Objednáno", SystemovyStav = SystemoveStavNabidkyEnum.Objednáno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavNabidky nabStornovano = new StavNabidky(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavNabidkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };
                #endregion

                #region Stav objednavky doslé
                // The received-order states here match the set in DoplneniCiselnikuYpsilon, value
                // for value.
                StavObjednavkyDosle stObDzapis = new StavObjednavkyDosle(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavyObjednavkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavObjednavkyDosle stObDPotvrzeno = new StavObjednavkyDosle(uow) { Nazev = "Potvrzení", SystemovyStav = SystemoveStavyObjednavkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavObjednavkyDosle stObDKeSchvaleni = new StavObjednavkyDosle(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavyObjednavkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavObjednavkyDosle stObDPVyzvatkZaplaceni = new StavObjednavkyDosle(uow) { Nazev = "Vyzvat k zaplacení", SystemovyStav = SystemoveStavyObjednavkyEnum.VyzvaKZaplacení, Barva = AplikaceHelper.FromArgb(192, 255, 255) };
                StavObjednavkyDosle stObDPCekaniNaPlatbu = new StavObjednavkyDosle(uow) { Nazev = "Čekání na platbu", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaPlatbu, Barva = AplikaceHelper.FromArgb(0, 192, 192) };
                StavObjednavkyDosle stObDPCekaniNaZbozi = new StavObjednavkyDosle(uow) { Nazev = "Čekání na zboží", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaZboží, Barva = AplikaceHelper.FromArgb(255, 128, 128) };
                StavObjednavkyDosle stObDPKeVybaveni = new StavObjednavkyDosle(uow) { Nazev = "K vybavení", SystemovyStav = SystemoveStavyObjednavkyEnum.KVybaveni, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavObjednavkyDosle stObDPVybaveno = new StavObjednavkyDosle(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyObjednavkyEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavObjednavkyDosle stObDStornovano = new StavObjednavkyDosle(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };
                #endregion

                #region Stav objednávky vydané
                // The issued-order states repeat the name-to-state mapping used in
                // DoplneniCiselnikuYpsilon, including "Potvrzeno" mapped to CekaniNaZboží.
                StavObjednavkyVystavene stOVzapis = new StavObjednavkyVystavene(uow) { Nazev = "Zaevidováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavObjednavkyVystavene stOVPotvrzeno = new StavObjednavkyVystavene(uow) { Nazev = "Objednáno", SystemovyStav = SystemoveStavyObjednavkyEnum.Potvrzeno, Barva = AplikaceHelper.FromArgb(192, 192, 0) };
                StavObjednavkyVystavene stOVKeSchvaleni = new StavObjednavkyVystavene(uow) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavyObjednavkyEnum.Schválení, Barva = AplikaceHelper.FromArgb(128, 128, 255) };
                StavObjednavkyVystavene stOVPCekaniNaZboží = new StavObjednavkyVystavene(uow) { Nazev = "Potvrzeno", SystemovyStav = SystemoveStavyObjednavkyEnum.CekaniNaZboží, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavObjednavkyVystavene stOVPVybaveno = new StavObjednavkyVystavene(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyObjednavkyEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                StavObjednavkyVystavene stOVStornovano = new StavObjednavkyVystavene(uow) { Nazev = "Stornováno", SystemovyStav = SystemoveStavyObjednavkyEnum.Zrušeno, Barva = AplikaceHelper.FromArgb(128, 128, 128) };
                #endregion

                #region Stav dodaciho listu
                // The delivery-note states again mirror the DoplneniCiselnikuYpsilon list.
                StavDodacihoListu stDLzapis = new StavDodacihoListu(uow) { Nazev = "Zápis", SystemovyStav = SystemoveStavyDLEnum.Zápis, Barva = AplikaceHelper.FromArgb(255, 255, 128) };
                StavDodacihoListu stDLvykladnit = new StavDodacihoListu(uow) { Nazev = "Vyskladnit", SystemovyStav = SystemoveStavyDLEnum.Vyskladnění, Barva = AplikaceHelper.FromArgb(255, 0, 0) };
                StavDodacihoListu stDNaCeste = new StavDodacihoListu(uow) { Nazev = "Na cestě", SystemovyStav = SystemoveStavyDLEnum.NaCestě, Barva = AplikaceHelper.FromArgb(0, 192, 192) };
                StavDodacihoListu stDKeFakturaci = new StavDodacihoListu(uow) { Nazev = "K fakturaci", SystemovyStav = SystemoveStavyDLEnum.Fakturace, Barva = AplikaceHelper.FromArgb(255, 192, 128) };
                StavDodacihoListu stDKZaplaceni = new StavDodacihoListu(uow) { Nazev = "K zaplacení", SystemovyStav = SystemoveStavyDLEnum.Kzaplaceni, Barva = AplikaceHelper.FromArgb(0, 192, 0) };
                StavDodacihoListu stDVybaveno = new StavDodacihoListu(uow) { Nazev = "Vybaveno", SystemovyStav = SystemoveStavyDLEnum.Vybaveno, Barva = AplikaceHelper.FromArgb(192, 192, 192) };
                #endregion

                #region Příchod --- Odchod
                // Attendance types pair the texts for arrival and leaving with a Kod, a display
                // Poradi and a DruhDoby classification. Barva is set either from a named Color via
                // ToArgb or through AplikaceHelper.FromArgb. DruhDoby decides whether the time
                // counts as worked, break, absence or leave.
                TypPrichodOdchod typPchOdsmena = new TypPrichodOdchod(uow) { Nazev = "Směna", NazevPrichod = "do práce", NazevOdchod = "KONEC", Poradi = 1, Kod = "SM", DruhDoby = DruhPracovniDobyEnum.OdpracovanáDoba, Barva = Color.ForestGreen.ToArgb() };
                TypPrichodOdchod typPchOdobed = new TypPrichodOdchod(uow) { Nazev = "Oběd", NazevPrichod = "z oběda", NazevOdchod = "na oběd", Poradi = 2, Kod = "OB", DruhDoby = DruhPracovniDobyEnum.Přestavka, Barva = Color.DodgerBlue.ToArgb() };
                TypPrichodOdchod typPchOdsluzebne = new TypPrichodOdchod(uow) { Nazev = "Služebně", NazevPrichod = "z pochůzky", NazevOdchod = "na pochůzku", Poradi = 3, Kod = "SO", DruhDoby = DruhPracovniDobyEnum.OdpracovanáDoba, Barva = Color.ForestGreen.ToArgb() };
                TypPrichodOdchod typPchOdlekar = new TypPrichodOdchod(uow) { Nazev = "Lékař", NazevPrichod = "od lékaře", NazevOdchod = "k lékaři", Poradi = 4, Kod = "L", DruhDoby = DruhPracovniDobyEnum.Absence, Barva = AplikaceHelper.FromArgb(255, 51, 51) };
                TypPrichodOdchod typPchOdnemoc = new TypPrichodOdchod(uow) { Nazev = "Nemoc", NazevPrichod = "nemoc", NazevOdchod = "nemoc", Poradi = 5, Kod = "N", DruhDoby = DruhPracovniDobyEnum.Absence, Barva = AplikaceHelper.FromArgb(255, 51, 51) };
                // The replacement-leave type is the only one in this block kept in a variable
                // named by number (tp6). The name has no effect, since the object is tracked by
                // the session either way.
                TypPrichodOdchod tp6 = new TypPrichodOdchod(uow) { Nazev = "Náhradní volno", NazevPrichod = "Náhradní volno", NazevOdchod = "Náhradní volno", Poradi = 6, Kod = "NV", DruhDoby = DruhPracovniDobyEnum.Absence, Barva = AplikaceHelper.FromArgb(255, 51, 51) };
                TypPrichodOdchod typPchOdsoukromě = new TypPrichodOdchod(uow) { Nazev = "Soukromě", NazevPrichod = "soukromě", NazevOdchod = "soukromě", Poradi = 7, Kod = "SK", DruhDoby = DruhPracovniDobyEnum.PracovníVolno, Barva = Color.Yellow.ToArgb() };
                // The private and paid-leave types both carry Poradi 7, so ordering by Poradi
                // alone does not decide which comes first.
                TypPrichodOdchod typPchOdpV = new TypPrichodOdchod(uow) { Nazev = "Placené volno", NazevPrichod = "placené volno", NazevOdchod = "placené volno", Poradi = 7, Kod = "PV", DruhDoby = DruhPracovniDobyEnum.Absence, Barva = AplikaceHelper.FromArgb(255, 51, 51) };
                TypPrichodOdchod typPchOdsCesta = new TypPrichodOdchod(uow) { Nazev = "Služební cesta", NazevPrichod = "ze služební cesty", NazevOdchod = "na službní cestu", Poradi = 8, Kod = "SC", DruhDoby = DruhPracovniDobyEnum.OdpracovanáDoba, Barva = Color.ForestGreen.ToArgb() };

                #endregion

                #region Položky práce
                // Only the general work item gets a unit (the hour created above), zero cost and
                // revenue prices, and Vychozi = true. The four absence items set just Kod, Nazev
                // and Absence, leaving every other property at its default.
                PolozkaPrace pp1 = new PolozkaPrace(uow) { Kod = "PR", Nazev = "Práce", Jednotka = hod, CenaNaklad = 0, CenaVynos = 0, Vychozi = true};
                PolozkaPrace pp2 = new PolozkaPrace(uow) { Kod = "DOV", Nazev = "Dovolená", Absence = true };
                PolozkaPrace pp22 = new PolozkaPrace(uow) { Kod = "SVA", Nazev = "Státní svátek", Absence = true };
                PolozkaPrace pp3 = new PolozkaPrace(uow) { Kod = "NEM", Nazev = "Nemocenská", Absence = true };
                PolozkaPrace pp4 = new PolozkaPrace(uow) { Kod = "NVO", Nazev = "Náhradní volno", Absence = true };
                #endregion

                #region Kategorie Aktivit 
                // Activity categories store their colour as the int returned by Color.ToArgb, the
                // same form used by the attendance types above.
                KategorieAktivity kat1 = new KategorieAktivity(uow) { Nazev = "Modrá", Barva = Color.SkyBlue.ToArgb() };
                KategorieAktivity kat2 = new KategorieAktivity(uow) { Nazev = "Žlutá", Barva = Color.Khaki.ToArgb() };
                KategorieAktivity kat3 = new KategorieAktivity(uow) { Nazev = "Zelená", Barva = Color.LightGreen.ToArgb() };
                KategorieAktivity kat4 = new KategorieAktivity(uow) { Nazev = "Červená", Barva = Color.LightSalmon.ToArgb() };
                #endregion

                #region Způsoby uhrady 
                // The flags split the payment methods: JeUhradaHotoveKartou is true only for cash
                // and card, and JeDobirka only for cash on delivery. Typ repeats that split as an
                // enum for code that switches on it.
                ZpusobUhrady zu1 = new ZpusobUhrady(uow) { Kod = "PRE", Nazev = "Převodem", JeDobirka = false, JeUhradaHotoveKartou = false, Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Převodem };
                ZpusobUhrady zu2 = new ZpusobUhrady(uow) { Kod = "HOT", Nazev = "Hotově", JeDobirka = false, JeUhradaHotoveKartou = true, Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Hotově };
                ZpusobUhrady zu3 = new ZpusobUhrady(uow) { Kod = "KAR", Nazev = "Kartou", JeDobirka = false, JeUhradaHotoveKartou = true, Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Kartou };
                ZpusobUhrady zu4 = new ZpusobUhrady(uow) { Kod = "DOB", Nazev = "Dobírkou", JeDobirka = true, JeUhradaHotoveKartou = false, Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Dobirkou };
                ZpusobUhrady zu5 = new ZpusobUhrady(uow) { Kod = "ZAL", Nazev = "Záloha předem", JeDobirka = false, JeUhradaHotoveKartou = false, Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Záloha };
                #endregion

                #region Způsoby dodání
                // Delivery methods carry only Kod and Nazev. Some codes contain non-ASCII letters,
                // so any lookup by code must compare the exact Unicode text.
                ZpusobDodani zs1_1 = new ZpusobDodani(uow) { Kod = "OSOBNĚ", Nazev = "Osobně" };
                ZpusobDodani zs2_1 = new ZpusobDodani(uow) { Kod = "POŠTA", Nazev = "Česká pošta" };
                ZpusobDodani zs3_1 = new ZpusobDodani(uow) { Kod = "PPL", Nazev = "PPL" };
                ZpusobDodani zs3_2 = new ZpusobDodani(uow) { Kod = "GEIS", Nazev = "GEIS" };
                #endregion

                #region Měna
                // The currency codes mix a symbol-style code for the domestic currency with
                // three-letter codes for the others. Lookups must use these exact strings.
                Mena m1 = new Mena(uow) { Kod = "Kč", Nazev = "Česká koruna" };
                Mena m2_1 = new Mena(uow) { Kod = "EUR", Nazev = "Euro" };
                Mena m3_1 = new Mena(uow) { Kod = "USD", Nazev = "Americký dolar" };
                #endregion

                #region Účty
                // Each stock account is looked up by code first and created only when missing.
                // Rerunning the method therefore does not add a second 132000, 112000 or 123000
                // account, unlike most lists in this method.
                Ucet ucet1;
                ucet1 = Ucet.DejUcetPodleKodu("132000", uow);
                if (ucet1 == null)
                {
                    ucet1 = new Ucet(uow);
                    ucet1.Kod = "132000";
                    // When this runs before NaplnUctoveTridySkupiny, as in the complete wrapper,
                    // the group lookup can come back empty. The relink loop there later sets the
                    // group from the first two characters of the code: "132000" gives "13".
                    ucet1.Skupina = UctovaSkupina.DejSkupinuPodleKodu("13", uow);
                    ucet1.Nazev = "Zboží na skladě";
                }

                Ucet ucet2;
                ucet2 = Ucet.DejUcetPodleKodu("112000", uow);
                if (ucet2 == null)
                {
                    ucet2 = new Ucet(uow);
                    ucet2.Kod = "112000";
                    ucet2.Skupina = UctovaSkupina.DejSkupinuPodleKodu("11", uow);
                    ucet2.Nazev = "Materiál na skladě";
                }
                Ucet ucet3;
                ucet3 = Ucet.DejUcetPodleKodu("123000", uow);
                if (ucet3 == null)
                {
                    ucet3 = new Ucet(uow);
                    ucet3.Kod = "123000";
                    ucet3.Skupina = UctovaSkupina.DejSkupinuPodleKodu("12", uow);
                    ucet3.Nazev = "Výrobky na skladě";
                }


                // Material groups tie a product kind to a stock account. Goods use 132000,
                // material 112000 and products 123000, all through the account objects found or
                // created above.
                MaterialovaSkupina mssZbozi = new MaterialovaSkupina(uow) { Kod = "1", Nazev = "Zboží", SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka, Ucet = ucet1 };
                MaterialovaSkupina mssMaterial = new MaterialovaSkupina(uow) { Kod = "2", Nazev = "Materiál", SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka, Ucet = ucet2 };
                MaterialovaSkupina mssVyrobek = new MaterialovaSkupina(uow) { Kod = "3", Nazev = "Výrobky", SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka, Ucet = ucet3 };
                // The services group is linked to the same account object as the products group,
                // ucet3, while its product kind is Služba.
                MaterialovaSkupina mssSluzba = new MaterialovaSkupina(uow) { Kod = "8", Nazev = "Služby", SystemovyDruhProduktu = DruhProduktuEnum.Služba, Ucet = ucet3 };


                // This Save writes everything created so far in the session. If it fails, the bank
                // movement types below are never created.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
                #endregion

                #region Druh pohybu banky
                // The same six bank movement types as in DoplneniCiselnikuYpsilon, with identical
                // codes, sides and JeUhradaSalda flags.
                DruhPohybuBanky druhbanky21 = new DruhPohybuBanky(uow) { Kod = "21", Nazev = "Úhrada pohledávky", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = true };
                DruhPohybuBanky druhbanky41 = new DruhPohybuBanky(uow) { Kod = "41", Nazev = "Úroky", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = false };
                DruhPohybuBanky druhbanky49 = new DruhPohybuBanky(uow) { Kod = "49", Nazev = "Jiný příjem", Strana = StranaBankovniTransakceEnum.Příjem, JeUhradaSalda = false };

                DruhPohybuBanky druhbanky61 = new DruhPohybuBanky(uow) { Kod = "61", Nazev = "Úhrada závazku", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = true };
                DruhPohybuBanky druhbanky81 = new DruhPohybuBanky(uow) { Kod = "81", Nazev = "Poplatky", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = false };
                DruhPohybuBanky druhbanky89 = new DruhPohybuBanky(uow) { Kod = "89", Nazev = "Jiný výdej", Strana = StranaBankovniTransakceEnum.Výdej, JeUhradaSalda = false };
                #endregion

                // The second Save writes only what was added since the first, here the movement
                // types.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
            }
        }

        /// <summary>
        /// Builds the VAT groups: purchase groups first, then sale groups, each batch written by
        /// its own Save. Two local variables, ucetOdpocet and ucetPovinnost, hold the deduction and
        /// liability accounts. Each pair is set before a run of groups and reused by every group in
        /// that run until the next reassignment. Groups that never set these properties keep both
        /// accounts empty.
        /// </summary>
        [GodFunction]
        public static void DoplnCiselnikDPH()
        {
            // The session is declared as DatovyProstor, not AXSpace, because dejUcetDPH needs a
            // Session argument and receives this object.
            using (DatovyProstor uow = new DatovyProstor())
            {
                UctovaSkupina skdph1 = UctovaSkupina.DejSkupinuPodleKodu("34", uow);
                Ucet ucetOdpocet, ucetPovinnost;
                // Keyed by account code, this dictionary caches the 343xxx accounts so that
                // dejUcetDPH returns one object per code within a run. For example, "343112" is
                // requested for the domestic purchase groups and again for the reverse-charge
                // groups, and both get the same Ucet.
                Dictionary<string, Ucet> ucty = new Dictionary<string, Ucet>();
                // The StartsWith filter loads every existing account whose code begins with "343".
                // Dictionary.Add throws if two stored accounts share a code, so duplicate account
                // codes stop the method before any VAT group is created.
                foreach (var item in uow.Query<Ucet>().Where(x => x.Kod.StartsWith("343")))
                {
                    ucty.Add(item.Kod, item);
                }

                //Nákup

                ucetOdpocet = dejUcetDPH(uow, ucty, "343112", "Odpočet DPH tuzemsko základní");
                // Domestic purchase groups carry only a deduction account. The liability account
                // stays null until the reverse-charge block reassigns it.
                ucetPovinnost = null;

                // A VAT group combines an identifying Kod, texts, a display Poradi, and a validity
                // interval of PlatnaOd to PlatnaDo. It also carries the offer flags for purchase
                // and sale, the place of supply, the rate kind, the rate percent, and the
                // deduction and liability flags. The row and DanSkupWinklasik numbers are fixed
                // constants copied per group, and the two accounts come from the current pair.
                SkupinaDPH skNT21 = new SkupinaDPH(uow);
                skNT21.Kod = "NT21";
                skNT21.Text = "Nákup v tuzemsku - základní sazba";
                skNT21.Zkratka = "TUZ 21%";
                skNT21.Poradi = 1;
                skNT21.PlatnaOd = new DateTime(2013, 1, 1);
                // DateTime.MaxValue as PlatnaDo leaves the current-rate group open-ended. Closed
                // groups use a real end date instead.
                skNT21.PlatnaDo = DateTime.MaxValue;
                // Only groups with NabizetProNakup true are offered on purchases. This one is,
                // while the closed-rate variants below have both flags false.
                skNT21.NabizetProNakup = true;
                skNT21.NabizetProProdej = false;
                skNT21.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNT21.Sazba = 21;
                skNT21.JeOdpocet = true;
                skNT21.JePovinnost = false;
                skNT21.RadekPovinost = 0;
                skNT21.RadekOdpocet = 40;
                skNT21.DanSkupWinklasik = 6;
                skNT21.UcetPovinnost = ucetPovinnost;
                skNT21.UcetOdpocet = ucetOdpocet;

                // The closed earlier-rate variant of the same group keeps its own Kod and rate,
                // but shares the accounts and return-row numbers. Both offer flags are false and
                // its interval ends, so documents dated inside that interval can still resolve to
                // it.
                SkupinaDPH skNT20 = new SkupinaDPH(uow);
                skNT20.Kod = "NT20";
                skNT20.Text = "Nákup v tuzemsku - základní sazba";
                skNT20.Zkratka = "TUZ 20%";
                skNT20.Poradi = 1;
                skNT20.PlatnaOd = new DateTime(2010, 1, 1);
                skNT20.PlatnaDo = new DateTime(2012, 12, 31);
                skNT20.NabizetProNakup = false;
                skNT20.NabizetProProdej = false;
                skNT20.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNT20.Sazba = 20;
                skNT20.JeOdpocet = true;
                skNT20.JePovinnost = false;
                skNT20.RadekPovinost = 0;
                skNT20.RadekOdpocet = 40;
                skNT20.DanSkupWinklasik = 6;
                skNT20.UcetPovinnost = ucetPovinnost;
                skNT20.UcetOdpocet = ucetOdpocet;

                // Switches the deduction account to the reduced-rate one before the reduced-rate
                // groups. The liability account is reset to null, so these groups again have only
                // a deduction account.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343111", "Odpočet DPH tuzemsko snížená");
                ucetPovinnost = null;

                SkupinaDPH skNT15 = new SkupinaDPH(uow);
                skNT15.Kod = "NT15";
                skNT15.Text = "Nákup v tuzemsku - snížená sazba";
                skNT15.Zkratka = "TUZ 15%";
                skNT15.Poradi = 2;
                skNT15.PlatnaOd = new DateTime(2013, 1, 1);
                skNT15.PlatnaDo = DateTime.MaxValue;
                skNT15.NabizetProNakup = true;
                skNT15.NabizetProProdej = false;
                skNT15.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNT15.Sazba = 15;
                skNT15.JeOdpocet = true;
                skNT15.JePovinnost = false;
                skNT15.RadekPovinost = 0;
                skNT15.RadekOdpocet = 41;
                skNT15.DanSkupWinklasik = 1;
                skNT15.UcetPovinnost = ucetPovinnost;
                skNT15.UcetOdpocet = ucetOdpocet;

                // A closed reduced-rate variant: its offer flags are false and it shares the
                // current pair of accounts and its row numbers with the group above.
                SkupinaDPH skNT14 = new SkupinaDPH(uow);
                skNT14.Kod = "NT14";
                skNT14.Text = "Nákup v tuzemsku - snížená sazba";
                skNT14.Zkratka = "TUZ 14%";
                skNT14.Poradi = 2;
                skNT14.PlatnaOd = new DateTime(2012, 1, 1);
                skNT14.PlatnaDo = new DateTime(2012, 12, 31);
                skNT14.NabizetProNakup = false;
                skNT14.NabizetProProdej = false;
                skNT14.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNT14.Sazba = 14;
                skNT14.JeOdpocet = true;
                skNT14.JePovinnost = false;
                skNT14.RadekPovinost = 0;
                skNT14.RadekOdpocet = 41;
                skNT14.DanSkupWinklasik = 1;
                skNT14.UcetPovinnost = ucetPovinnost;
                skNT14.UcetOdpocet = ucetOdpocet;

                // The "OLD" suffix in Kod separates this closed 10 % group from the later
                // second-reduced-rate group that also uses 10 %. Without the suffix, both would
                // share the Kod "NT10".
                SkupinaDPH skNT10OLD = new SkupinaDPH(uow);
                skNT10OLD.Kod = "NT10OLD";
                skNT10OLD.Text = "Nákup v tuzemsku - snížená sazba";
                skNT10OLD.Zkratka = "TUZ 10%";
                skNT10OLD.Poradi = 2;
                skNT10OLD.PlatnaOd = new DateTime(2010, 1, 1);
                skNT10OLD.PlatnaDo = new DateTime(2011, 12, 31);
                skNT10OLD.NabizetProNakup = false;
                skNT10OLD.NabizetProProdej = false;
                skNT10OLD.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT10OLD.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNT10OLD.Sazba = 10;
                skNT10OLD.JeOdpocet = true;
                skNT10OLD.JePovinnost = false;
                skNT10OLD.RadekPovinost = 0;
                skNT10OLD.RadekOdpocet = 41;
                skNT10OLD.DanSkupWinklasik = 1;
                skNT10OLD.UcetPovinnost = ucetPovinnost;
                skNT10OLD.UcetOdpocet = ucetOdpocet;

                // The second reduced rate has its own DruhSazby value and Poradi 3, but still
                // books to the reduced deduction account set above.
                SkupinaDPH skNT10 = new SkupinaDPH(uow);
                skNT10.Kod = "NT10";
                skNT10.Text = "Nákup v tuzemsku - 2.snížená sazba";
                skNT10.Zkratka = "TUZ 10%";
                skNT10.Poradi = 3;
                skNT10.PlatnaOd = new DateTime(2015, 1, 1);
                skNT10.PlatnaDo = DateTime.MaxValue;
                skNT10.NabizetProNakup = true;
                skNT10.NabizetProProdej = false;
                skNT10.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNT10.DruhSazby = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                skNT10.Sazba = 10;
                skNT10.JeOdpocet = true;
                skNT10.JePovinnost = false;
                skNT10.RadekPovinost = 0;
                skNT10.RadekOdpocet = 41;
                skNT10.DanSkupWinklasik = 71;
                skNT10.UcetPovinnost = ucetPovinnost;
                skNT10.UcetOdpocet = ucetOdpocet;

                // Reverse-charge purchases set both accounts: the deduction and the liability for
                // the standard rate. Calling dejUcetDPH again for "343112" returns the cached
                // object rather than creating a second one.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343112", "Odpočet DPH tuzemsko základní");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343212", "Povinnost DPH tuzemsko základní");

                // JePrenesenaDanovaPovinnost marks the reverse-charge groups. Both JeOdpocet and
                // JePovinnost are true, so one purchase produces a liability and a deduction of
                // the same tax.
                SkupinaDPH skNP21 = new SkupinaDPH(uow);
                skNP21.Kod = "NP21";
                skNP21.Text = "Nákup zboží PDP - základní sazba";
                skNP21.Zkratka = "PDP 21%";
                skNP21.Poradi = 4;
                skNP21.PlatnaOd = new DateTime(2013, 1, 1);
                skNP21.PlatnaDo = DateTime.MaxValue;
                skNP21.NabizetProNakup = true;
                skNP21.NabizetProProdej = false;
                skNP21.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNP21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNP21.JePrenesenaDanovaPovinnost = true;
                skNP21.Sazba = 21;
                skNP21.JeOdpocet = true;
                skNP21.JePovinnost = true;
                skNP21.RadekPovinost = 10;
                skNP21.RadekOdpocet = 43;
                skNP21.DanSkupWinklasik = 56;
                skNP21.UcetPovinnost = ucetPovinnost;
                skNP21.UcetOdpocet = ucetOdpocet;

                // Poradi is not set on this closed variant or on several later ones. They keep
                // whatever default SkupinaDPH gives that property.
                SkupinaDPH skNP20 = new SkupinaDPH(uow);
                skNP20.Kod = "NP20";
                skNP20.Text = "Nákup zboží PDP - základní sazba";
                skNP20.Zkratka = "PDP 20%";
                skNP20.PlatnaOd = new DateTime(2011, 1, 1);
                skNP20.PlatnaDo = new DateTime(2012, 12, 31);
                skNP20.NabizetProNakup = false;
                skNP20.NabizetProProdej = false;
                skNP20.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNP20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNP20.JePrenesenaDanovaPovinnost = true;
                skNP20.Sazba = 20;
                skNP20.JeOdpocet = true;
                skNP20.JePovinnost = true;
                skNP20.RadekPovinost = 10;
                skNP20.RadekOdpocet = 43;
                skNP20.DanSkupWinklasik = 56;
                skNP20.UcetPovinnost = ucetPovinnost;
                skNP20.UcetOdpocet = ucetOdpocet;

                // Reduced-rate reverse charge gets its own pair of deduction and liability
                // accounts.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343111", "Odpočet DPH tuzemsko snížená");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343211", "Povinnost DPH tuzemsko snížená");

                SkupinaDPH skNP15 = new SkupinaDPH(uow);
                skNP15.Kod = "NP15";
                skNP15.Text = "Nákup zboží PDP - snížená sazba";
                skNP15.Zkratka = "PDP 15%";
                skNP15.Poradi = 5;
                skNP15.PlatnaOd = new DateTime(2013, 1, 1);
                skNP15.PlatnaDo = DateTime.MaxValue;
                skNP15.NabizetProNakup = true;
                skNP15.NabizetProProdej = false;
                skNP15.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skNP15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNP15.JePrenesenaDanovaPovinnost = true;
                skNP15.Sazba = 15;
                skNP15.JeOdpocet = true;
                skNP15.JePovinnost = true;
                skNP15.RadekPovinost = 11;
                skNP15.RadekOdpocet = 44;
                skNP15.DanSkupWinklasik = 55;
                skNP15.UcetPovinnost = ucetPovinnost;
                skNP15.UcetOdpocet = ucetOdpocet;

                // Purchases of goods from the EU switch to their own standard-rate pair of
                // accounts, with MistoPlneni EU.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343132", "Odpočet DPH nákup zboží EU základní");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343232", "Povinnost DPH nákup zboží EU základní");

                SkupinaDPH skNEZ21 = new SkupinaDPH(uow);
                skNEZ21.Kod = "NEZ21";
                skNEZ21.Text = "Nákup zboží v EU - základní sazba";
                skNEZ21.Zkratka = "EUZ 21%";
                skNEZ21.Poradi = 11;
                skNEZ21.PlatnaOd = new DateTime(2013, 1, 1);
                skNEZ21.PlatnaDo = DateTime.MaxValue;
                skNEZ21.NabizetProNakup = true;
                skNEZ21.NabizetProProdej = false;
                skNEZ21.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNEZ21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNEZ21.Sazba = 21;
                skNEZ21.JeOdpocet = true;
                skNEZ21.JePovinnost = true;
                skNEZ21.RadekPovinost = 3;
                skNEZ21.RadekOdpocet = 43;
                skNEZ21.DanSkupWinklasik = 22;
                skNEZ21.UcetPovinnost = ucetPovinnost;
                skNEZ21.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNEZ20 = new SkupinaDPH(uow);
                skNEZ20.Kod = "NEZ20";
                skNEZ20.Text = "Nákup zboží v EU - základní sazba";
                skNEZ20.Zkratka = "EUZ 20%";
                skNEZ20.PlatnaOd = new DateTime(2010, 1, 1);
                skNEZ20.PlatnaDo = new DateTime(2012, 12, 31);
                skNEZ20.NabizetProNakup = false;
                skNEZ20.NabizetProProdej = false;
                skNEZ20.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNEZ20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNEZ20.Sazba = 20;
                skNEZ20.JeOdpocet = false;
                skNEZ20.JePovinnost = true;
                skNEZ20.RadekPovinost = 3;
                skNEZ20.RadekOdpocet = 43;
                skNEZ20.DanSkupWinklasik = 22;
                skNEZ20.UcetPovinnost = ucetPovinnost;
                skNEZ20.UcetOdpocet = ucetOdpocet;

                // The reduced-rate pair for EU goods is assigned here. It stays current until the
                // EU services pair replaces it.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343131", "Odpočet DPH nákup zboží EU snížená");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343231", "Povinnost DPH nákup zboží EU snížená");

                SkupinaDPH skNEZ15 = new SkupinaDPH(uow);
                skNEZ15.Kod = "NEZ15";
                skNEZ15.Text = "Nákup zboží v EU - snížená sazba";
                skNEZ15.Zkratka = "EUZ 15%";
                skNEZ15.Poradi = 12;
                skNEZ15.PlatnaOd = new DateTime(2013, 1, 1);
                skNEZ15.PlatnaDo = DateTime.MaxValue;
                skNEZ15.NabizetProNakup = true;
                skNEZ15.NabizetProProdej = false;
                skNEZ15.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNEZ15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNEZ15.Sazba = 15;
                skNEZ15.JeOdpocet = true;
                skNEZ15.JePovinnost = true;
                skNEZ15.RadekPovinost = 4;
                skNEZ15.RadekOdpocet = 44;
                skNEZ15.DanSkupWinklasik = 21;
                skNEZ15.UcetPovinnost = ucetPovinnost;
                skNEZ15.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNEZ14 = new SkupinaDPH(uow);
                skNEZ14.Kod = "NEZ14";
                skNEZ14.Text = "Nákup zboží v EU - snížená sazba";
                skNEZ14.Zkratka = "EUZ 14%";
                skNEZ14.PlatnaOd = new DateTime(2012, 1, 1);
                skNEZ14.PlatnaDo = new DateTime(2012, 12, 31);
                skNEZ14.NabizetProNakup = false;
                skNEZ14.NabizetProProdej = false;
                skNEZ14.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNEZ14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNEZ14.Sazba = 14;
                skNEZ14.JeOdpocet = true;
                skNEZ14.JePovinnost = true;
                skNEZ14.RadekPovinost = 4;
                skNEZ14.RadekOdpocet = 44;
                skNEZ14.DanSkupWinklasik = 21;
                skNEZ14.UcetPovinnost = ucetPovinnost;
                skNEZ14.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNEZ10OLD = new SkupinaDPH(uow);
                skNEZ10OLD.Kod = "NEZ10OLD";
                skNEZ10OLD.Text = "Nákup zboží v EU - snížená sazba";
                skNEZ10OLD.Zkratka = "EUZ 10%";
                skNEZ10OLD.PlatnaOd = new DateTime(2010, 1, 1);
                skNEZ10OLD.PlatnaDo = new DateTime(2011, 12, 31);
                skNEZ10OLD.NabizetProNakup = false;
                skNEZ10OLD.NabizetProProdej = false;
                skNEZ10OLD.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNEZ10OLD.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNEZ10OLD.Sazba = 10;
                skNEZ10OLD.JeOdpocet = true;
                skNEZ10OLD.JePovinnost = true;
                skNEZ10OLD.RadekPovinost = 4;
                skNEZ10OLD.RadekOdpocet = 44;
                skNEZ10OLD.DanSkupWinklasik = 21;
                skNEZ10OLD.UcetPovinnost = ucetPovinnost;
                skNEZ10OLD.UcetOdpocet = ucetOdpocet;

                // This group is created while the reduced EU goods accounts are still current. It
                // therefore receives 343131 and 343231, although its Text speaks of EU goods at
                // the second reduced rate and its Kod starts like the service groups.
                SkupinaDPH skNES10 = new SkupinaDPH(uow);
                skNES10.Kod = "NES10";
                skNES10.Text = "Nákup zboží v EU - 2.snížená sazba";
                skNES10.Zkratka = "EUZ 10%";
                skNES10.Poradi = 13;
                skNES10.PlatnaOd = new DateTime(2015, 1, 1);
                skNES10.PlatnaDo = DateTime.MaxValue;
                skNES10.NabizetProNakup = true;
                skNES10.NabizetProProdej = false;
                skNES10.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES10.DruhSazby = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                skNES10.Sazba = 10;
                skNES10.JeOdpocet = true;
                skNES10.JePovinnost = true;
                skNES10.RadekPovinost = 4;
                skNES10.RadekOdpocet = 44;
                skNES10.UcetPovinnost = ucetPovinnost;
                skNES10.UcetOdpocet = ucetOdpocet;

                // EU services get their own standard-rate pair, used by the current group and its
                // closed variant.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343134", "Odpočet DPH nákup služeb EU základní");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343234", "Povinnost DPH nákup služeb EU základní");

                SkupinaDPH skNES21 = new SkupinaDPH(uow);
                skNES21.Kod = "NES21";
                skNES21.Text = "Nákup služby v EU - základní sazba";
                skNES21.Zkratka = "EUS 21%";
                skNES21.Poradi = 14;
                skNES21.PlatnaOd = new DateTime(2013, 1, 1);
                skNES21.PlatnaDo = DateTime.MaxValue;
                skNES21.NabizetProNakup = true;
                skNES21.NabizetProProdej = false;
                skNES21.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNES21.Sazba = 21;
                skNES21.JeOdpocet = true;
                skNES21.JePovinnost = true;
                skNES21.RadekPovinost = 5;
                skNES21.RadekOdpocet = 43;
                skNES21.DanSkupWinklasik = 24;
                skNES21.UcetPovinnost = ucetPovinnost;
                skNES21.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNES20 = new SkupinaDPH(uow);
                skNES20.Kod = "NES20";
                skNES20.Text = "Nákup služby v EU - základní sazba";
                skNES20.Zkratka = "EUS 20%";
                skNES20.PlatnaOd = new DateTime(2010, 1, 1);
                skNES20.PlatnaDo = new DateTime(2012, 12, 31);
                skNES20.NabizetProNakup = false;
                skNES20.NabizetProProdej = false;
                skNES20.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNES20.Sazba = 20;
                skNES20.JeOdpocet = false;
                skNES20.JePovinnost = true;
                skNES20.RadekPovinost = 5;
                skNES20.RadekOdpocet = 43;
                skNES20.DanSkupWinklasik = 24;
                skNES20.UcetPovinnost = ucetPovinnost;
                skNES20.UcetOdpocet = ucetOdpocet;

                // Reduced-rate EU services switch to a further pair. It covers the current group
                // and both closed variants that follow.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343133", "Odpočet DPH nákup služeb EU snížená");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343233", "Povinnost DPH nákup služeb EU snížená");

                SkupinaDPH skNES15 = new SkupinaDPH(uow);
                skNES15.Kod = "NES15";
                skNES15.Text = "Nákup služby v EU - snížená sazba";
                skNES15.Zkratka = "EUS 15% služba";
                skNES15.Poradi = 15;
                skNES15.PlatnaOd = new DateTime(2013, 1, 1);
                skNES15.PlatnaDo = DateTime.MaxValue;
                skNES15.NabizetProNakup = true;
                skNES15.NabizetProProdej = false;
                skNES15.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNES15.Sazba = 15;
                skNES15.JeOdpocet = true;
                skNES15.JePovinnost = true;
                skNES15.RadekPovinost = 6;
                skNES15.RadekOdpocet = 44;
                skNES15.DanSkupWinklasik = 23;
                skNES15.UcetPovinnost = ucetPovinnost;
                skNES15.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNES14 = new SkupinaDPH(uow);
                skNES14.Kod = "NES14";
                skNES14.Text = "Nákup služby v EU - snížená sazba";
                skNES14.Zkratka = "EUS 14% služba";
                skNES14.PlatnaOd = new DateTime(2012, 1, 1);
                skNES14.PlatnaDo = new DateTime(2012, 12, 31);
                skNES14.NabizetProNakup = false;
                skNES14.NabizetProProdej = false;
                skNES14.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNES14.Sazba = 14;
                skNES14.JeOdpocet = true;
                skNES14.JePovinnost = true;
                skNES14.RadekPovinost = 6;
                skNES14.RadekOdpocet = 44;
                skNES14.DanSkupWinklasik = 23;
                skNES14.UcetPovinnost = ucetPovinnost;
                skNES14.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNES10OLD = new SkupinaDPH(uow);
                skNES10OLD.Kod = "NES10OLD";
                skNES10OLD.Text = "Nákup služby v EU - snížená sazba";
                skNES10OLD.Zkratka = "EUS 10% služba";
                skNES10OLD.PlatnaOd = new DateTime(2010, 1, 1);
                skNES10OLD.PlatnaDo = new DateTime(2011, 12, 31);
                skNES10OLD.NabizetProNakup = false;
                skNES10OLD.NabizetProProdej = false;
                skNES10OLD.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNES10OLD.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNES10OLD.Sazba = 10;
                skNES10OLD.JeOdpocet = true;
                skNES10OLD.JePovinnost = true;
                skNES10OLD.RadekPovinost = 6;
                skNES10OLD.RadekOdpocet = 44;
                skNES10OLD.DanSkupWinklasik = 23;
                skNES10OLD.UcetPovinnost = ucetPovinnost;
                skNES10OLD.UcetOdpocet = ucetOdpocet;

                // The triangular-trade purchase group has rate 0 and kind Osvobozeno. No account
                // line follows, so its UcetOdpocet and UcetPovinnost stay unset.
                SkupinaDPH skNE3 = new SkupinaDPH(uow);
                skNE3.Kod = "NE3";
                skNE3.Text = "Pořízení zboží třístranný obchod";
                skNE3.Zkratka = "EU 3SO";
                skNE3.Poradi = 16;
                skNE3.PlatnaOd = new DateTime(2004, 1, 1);
                skNE3.PlatnaDo = DateTime.MaxValue;
                skNE3.NabizetProNakup = true;
                skNE3.NabizetProProdej = false;
                skNE3.MistoPlneni = MistoPlneniDPHEnum.EU;
                skNE3.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skNE3.Sazba = 0;
                skNE3.JeOdpocet = true;
                skNE3.JePovinnost = false;
                skNE3.RadekPovinost = 0;
                skNE3.RadekOdpocet = 30;
                skNE3.DanSkupWinklasik = 52;

                // Non-EU goods purchases use the accounts whose names mention 3Z. Note that the
                // liability code ends in 26 while the deduction code ends in 22, so the two codes
                // do not share a suffix.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343122", "Odpočet DPH nákup zboží 3Z základní");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343226", "Povinnost DPH nákup zboží 3Z základní");

                SkupinaDPH skNZZ21 = new SkupinaDPH(uow);
                skNZZ21.Kod = "NZZ21";
                skNZZ21.Text = "Nákup zboží mimo EU - základní sazba";
                skNZZ21.Zkratka = "ZAZ 21%";
                skNZZ21.Poradi = 21;
                skNZZ21.PlatnaOd = new DateTime(2013, 1, 1);
                skNZZ21.PlatnaDo = DateTime.MaxValue;
                skNZZ21.NabizetProNakup = true;
                skNZZ21.NabizetProProdej = false;
                skNZZ21.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNZZ21.Sazba = 21;
                skNZZ21.JeOdpocet = true;
                skNZZ21.JePovinnost = true;
                skNZZ21.RadekPovinost = 7;
                skNZZ21.RadekOdpocet = 43;
                skNZZ21.DanSkupWinklasik = 8;
                skNZZ21.UcetPovinnost = ucetPovinnost;
                skNZZ21.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZZ20 = new SkupinaDPH(uow);
                skNZZ20.Kod = "NZZ20";
                skNZZ20.Text = "Nákup zboží mimo EU - základní sazba";
                skNZZ20.Zkratka = "ZAZ 20%";
                skNZZ20.PlatnaOd = new DateTime(2010, 1, 1);
                skNZZ20.PlatnaDo = new DateTime(2012, 12, 31);
                skNZZ20.NabizetProNakup = false;
                skNZZ20.NabizetProProdej = false;
                skNZZ20.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNZZ20.Sazba = 20;
                skNZZ20.JeOdpocet = true;
                skNZZ20.JePovinnost = true;
                skNZZ20.RadekPovinost = 7;
                skNZZ20.RadekOdpocet = 43;
                skNZZ20.DanSkupWinklasik = 8;
                skNZZ20.UcetPovinnost = ucetPovinnost;
                skNZZ20.UcetOdpocet = ucetOdpocet;

                // Reduced-rate non-EU goods switch to their pair, which the current, closed and
                // second-reduced groups below all share.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343121", "Odpočet DPH nákup zboží 3Z snížená");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343225", "Povinnost DPH nákup zboží 3Z snížená");

                SkupinaDPH skNZZ15 = new SkupinaDPH(uow);
                skNZZ15.Kod = "NZZ15";
                skNZZ15.Text = "Nákup zboží mimo EU - snížená sazba";
                skNZZ15.Zkratka = "ZAZ 15%";
                skNZZ15.Poradi = 22;
                skNZZ15.PlatnaOd = new DateTime(2013, 1, 1);
                skNZZ15.PlatnaDo = DateTime.MaxValue;
                skNZZ15.NabizetProNakup = true;
                skNZZ15.NabizetProProdej = false;
                skNZZ15.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZZ15.Sazba = 15;
                skNZZ15.JeOdpocet = true;
                skNZZ15.JePovinnost = true;
                skNZZ15.RadekPovinost = 8;
                skNZZ15.RadekOdpocet = 44;
                skNZZ15.DanSkupWinklasik = 3;
                skNZZ15.UcetPovinnost = ucetPovinnost;
                skNZZ15.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZZ14 = new SkupinaDPH(uow);
                skNZZ14.Kod = "NZZ14";
                skNZZ14.Text = "Nákup zboží mimo EU - snížená sazba";
                skNZZ14.Zkratka = "ZAZ 14%";
                skNZZ14.PlatnaOd = new DateTime(2012, 1, 1);
                skNZZ14.PlatnaDo = new DateTime(2012, 12, 31);
                skNZZ14.NabizetProNakup = false;
                skNZZ14.NabizetProProdej = false;
                skNZZ14.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZZ14.Sazba = 14;
                skNZZ14.JeOdpocet = true;
                skNZZ14.JePovinnost = true;
                skNZZ14.RadekPovinost = 8;
                skNZZ14.RadekOdpocet = 44;
                skNZZ14.DanSkupWinklasik = 3;
                skNZZ14.UcetPovinnost = ucetPovinnost;
                skNZZ14.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZZ10OLD = new SkupinaDPH(uow);
                skNZZ10OLD.Kod = "NZZ10OLD";
                skNZZ10OLD.Text = "Nákup zboží mimo EU - snížená sazba";
                skNZZ10OLD.Zkratka = "ZAZ 10%";
                skNZZ10OLD.PlatnaOd = new DateTime(2010, 1, 1);
                skNZZ10OLD.PlatnaDo = new DateTime(2011, 12, 31);
                skNZZ10OLD.NabizetProNakup = false;
                skNZZ10OLD.NabizetProProdej = false;
                skNZZ10OLD.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ10OLD.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZZ10OLD.Sazba = 10;
                skNZZ10OLD.JeOdpocet = true;
                skNZZ10OLD.JePovinnost = true;
                skNZZ10OLD.RadekPovinost = 8;
                skNZZ10OLD.RadekOdpocet = 44;
                skNZZ10OLD.DanSkupWinklasik = 3;
                skNZZ10OLD.UcetPovinnost = ucetPovinnost;
                skNZZ10OLD.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZZ10 = new SkupinaDPH(uow);
                skNZZ10.Kod = "NZZ10";
                skNZZ10.Text = "Nákup zboží mimo EU - 2.snížená sazba";
                skNZZ10.Zkratka = "ZAZ 10%";
                skNZZ10.Poradi = 23;
                skNZZ10.PlatnaOd = new DateTime(2015, 1, 1);
                skNZZ10.PlatnaDo = DateTime.MaxValue;
                skNZZ10.NabizetProNakup = true;
                skNZZ10.NabizetProProdej = false;
                skNZZ10.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZZ10.DruhSazby = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                skNZZ10.Sazba = 10;
                skNZZ10.JeOdpocet = true;
                skNZZ10.JePovinnost = true;
                skNZZ10.RadekPovinost = 8;
                skNZZ10.RadekOdpocet = 44;
                skNZZ10.UcetPovinnost = ucetPovinnost;
                skNZZ10.UcetOdpocet = ucetOdpocet;

                // Non-EU services at the standard rate get their own account pair, shared with the
                // closed variant.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343124", "Odpočet DPH nákup služby 3Z základní");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343224", "Povinnost DPH nákup služby 3Z základní");

                SkupinaDPH skNZS21 = new SkupinaDPH(uow);
                skNZS21.Kod = "NZS21";
                skNZS21.Text = "Nákup služby mimo EU - základní sazba";
                skNZS21.Zkratka = "ZAS 21%";
                skNZS21.Poradi = 24;
                skNZS21.PlatnaOd = new DateTime(2013, 1, 1);
                skNZS21.PlatnaDo = DateTime.MaxValue;
                skNZS21.NabizetProNakup = true;
                skNZS21.NabizetProProdej = false;
                skNZS21.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZS21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNZS21.Sazba = 21;
                skNZS21.JeOdpocet = true;
                skNZS21.JePovinnost = true;
                skNZS21.RadekPovinost = 12;
                skNZS21.RadekOdpocet = 43;
                skNZS21.DanSkupWinklasik = 28;
                skNZS21.UcetPovinnost = ucetPovinnost;
                skNZS21.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZS20 = new SkupinaDPH(uow);
                skNZS20.Kod = "NZS20";
                skNZS20.Text = "Nákup služby mimo EU - základní sazba";
                skNZS20.Zkratka = "ZAS 20%";
                skNZS20.PlatnaOd = new DateTime(2010, 1, 1);
                skNZS20.PlatnaDo = new DateTime(2012, 12, 31);
                skNZS20.NabizetProNakup = false;
                skNZS20.NabizetProProdej = false;
                skNZS20.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZS20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skNZS20.Sazba = 20;
                skNZS20.JeOdpocet = true;
                skNZS20.JePovinnost = true;
                skNZS20.RadekPovinost = 12;
                skNZS20.RadekOdpocet = 43;
                skNZS20.DanSkupWinklasik = 28;
                skNZS20.UcetPovinnost = ucetPovinnost;
                skNZS20.UcetOdpocet = ucetOdpocet;

                // This reduced-rate pair for non-EU services stays current for the three groups
                // that follow.
                ucetOdpocet = dejUcetDPH(uow, ucty, "343123", "Odpočet DPH nákup služby 3Z snížená");
                ucetPovinnost = dejUcetDPH(uow, ucty, "343223", "Povinnost DPH nákup služby 3Z snížená");

                SkupinaDPH skNZS15 = new SkupinaDPH(uow);
                skNZS15.Kod = "NZS15";
                skNZS15.Text = "Nákup služby mimo EU - snížená sazba";
                skNZS15.Zkratka = "ZAS 15%";
                skNZS15.Poradi = 25;
                skNZS15.PlatnaOd = new DateTime(2013, 1, 1);
                skNZS15.PlatnaDo = DateTime.MaxValue;
                skNZS15.NabizetProNakup = true;
                skNZS15.NabizetProProdej = false;
                skNZS15.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZS15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZS15.Sazba = 15;
                skNZS15.JeOdpocet = true;
                skNZS15.JePovinnost = true;
                skNZS15.RadekPovinost = 13;
                skNZS15.RadekOdpocet = 44;
                skNZS15.DanSkupWinklasik = 27;
                skNZS15.UcetPovinnost = ucetPovinnost;
                skNZS15.UcetOdpocet = ucetOdpocet;

                // This closed 14 % group is stored with the Kod "NZS10OLD", and the group after it
                // uses "NZS10". Code that looks groups up by Kod will find the 14 % group under
                // the OLD code.
                SkupinaDPH skNZS14 = new SkupinaDPH(uow);
                skNZS14.Kod = "NZS10OLD";
                skNZS14.Text = "Nákup služby mimo EU - snížená sazba";
                skNZS14.Zkratka = "ZAS 14%";
                skNZS14.PlatnaOd = new DateTime(2012, 1, 1);
                skNZS14.PlatnaDo = new DateTime(2012, 12, 31);
                skNZS14.NabizetProNakup = false;
                skNZS14.NabizetProProdej = false;
                skNZS14.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZS14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZS14.Sazba = 14;
                skNZS14.JeOdpocet = true;
                skNZS14.JePovinnost = true;
                skNZS14.RadekPovinost = 13;
                skNZS14.RadekOdpocet = 44;
                skNZS14.DanSkupWinklasik = 27;
                skNZS14.UcetPovinnost = ucetPovinnost;
                skNZS14.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skNZS10 = new SkupinaDPH(uow);
                skNZS10.Kod = "NZS10";
                skNZS10.Text = "Nákup služby mimo EU - snížená sazba";
                skNZS10.Zkratka = "ZAS 10%";
                skNZS10.PlatnaOd = new DateTime(2010, 1, 1);
                skNZS10.PlatnaDo = new DateTime(2011, 12, 31);
                skNZS10.NabizetProNakup = false;
                skNZS10.NabizetProProdej = false;
                skNZS10.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skNZS10.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skNZS10.Sazba = 10;
                skNZS10.JeOdpocet = true;
                skNZS10.JePovinnost = true;
                skNZS10.RadekPovinost = 13;
                skNZS10.RadekOdpocet = 44;
                skNZS10.DanSkupWinklasik = 27;
                skNZS10.UcetPovinnost = ucetPovinnost;
                skNZS10.UcetOdpocet = ucetOdpocet;

                // The group for purchases outside VAT has a zero rate, both flags false and no
                // accounts. Poradi 99 places it after the other purchase groups.
                SkupinaDPH skNBEZ = new SkupinaDPH(uow);
                skNBEZ.Kod = "NBEZ";
                skNBEZ.Text = "Není předmětem DPH";
                skNBEZ.Zkratka = "BEZ DPH";
                skNBEZ.Poradi = 99;
                skNBEZ.PlatnaOd = new DateTime(2004, 1, 1);
                skNBEZ.PlatnaDo = DateTime.MaxValue;
                skNBEZ.NabizetProNakup = true;
                skNBEZ.NabizetProProdej = false;
                skNBEZ.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                skNBEZ.DruhSazby = DruhSazbyDPHEnum.Není_předmětem_DPH;
                skNBEZ.Sazba = 0;
                skNBEZ.JeOdpocet = false;
                skNBEZ.JePovinnost = false;
                skNBEZ.RadekPovinost = 0;
                skNBEZ.RadekOdpocet = 0;
                skNBEZ.DanSkupWinklasik = 18;

                // Saving here writes all purchase groups and any new 343xxx accounts before the
                // sale groups are built. A failure throws before a single sale group exists.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }

                //Prodej

                ucetOdpocet = null;
                // Sale groups reverse the pattern: the deduction account is null and only a
                // liability account is set. The cached objects are reused, so "343212" here is the
                // same Ucet the purchase groups got.
                ucetPovinnost = dejUcetDPH(uow, ucty, "343212", "Povinnost DPH tuzemsko základní");

                SkupinaDPH skPT21 = new SkupinaDPH(uow);
                skPT21.Kod = "PT21";
                skPT21.Text = "Prodej v tuzemsku - základní sazba";
                skPT21.Zkratka = "TUZ 21%";
                skPT21.Poradi = 1;
                skPT21.PlatnaOd = new DateTime(2013, 1, 1);
                skPT21.PlatnaDo = DateTime.MaxValue;
                skPT21.NabizetProNakup = false;
                skPT21.NabizetProProdej = true;
                skPT21.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skPT21.Sazba = 21;
                skPT21.JeOdpocet = false;
                skPT21.JePovinnost = true;
                skPT21.RadekPovinost = 1;
                skPT21.RadekOdpocet = 0;
                skPT21.DanSkupWinklasik = 7;
                skPT21.UcetPovinnost = ucetPovinnost;
                skPT21.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skPT20 = new SkupinaDPH(uow);
                skPT20.Kod = "PT20";
                skPT20.Text = "Prodej v tuzemsku - základní sazba";
                skPT20.Zkratka = "TUZ 20%";
                skPT20.Poradi = 1;
                skPT20.PlatnaOd = new DateTime(2010, 1, 1);
                skPT20.PlatnaDo = new DateTime(2012, 12, 31);
                skPT20.NabizetProNakup = false;
                skPT20.NabizetProProdej = false;
                skPT20.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT20.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skPT20.Sazba = 20;
                skPT20.JeOdpocet = false;
                skPT20.JePovinnost = true;
                skPT20.RadekPovinost = 1;
                skPT20.RadekOdpocet = 0;
                skPT20.DanSkupWinklasik = 7;
                skPT20.UcetPovinnost = ucetPovinnost;
                skPT20.UcetOdpocet = ucetOdpocet;

                ucetOdpocet = null;
                ucetPovinnost = dejUcetDPH(uow, ucty, "343211", "Povinnost DPH tuzemsko snížená");

                SkupinaDPH skPT15 = new SkupinaDPH(uow);
                skPT15.Kod = "PT15";
                skPT15.Text = "Prodej v tuzemsku - snížená sazba";
                skPT15.Zkratka = "TUZ 15%";
                skPT15.Poradi = 2;
                skPT15.PlatnaOd = new DateTime(2013, 1, 1);
                skPT15.PlatnaDo = DateTime.MaxValue;
                skPT15.NabizetProNakup = false;
                skPT15.NabizetProProdej = true;
                skPT15.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skPT15.Sazba = 15;
                skPT15.JeOdpocet = false;
                skPT15.JePovinnost = true;
                skPT15.RadekPovinost = 2;
                skPT15.RadekOdpocet = 0;
                skPT15.DanSkupWinklasik = 2;
                skPT15.UcetPovinnost = ucetPovinnost;
                skPT15.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skPT14 = new SkupinaDPH(uow);
                skPT14.Kod = "PT14";
                skPT14.Text = "Prodej v tuzemsku - snížená sazba";
                skPT14.Zkratka = "TUZ 14%";
                skPT14.Poradi = 2;
                skPT14.PlatnaOd = new DateTime(2012, 1, 1);
                skPT14.PlatnaDo = new DateTime(2012, 12, 31);
                skPT14.NabizetProNakup = false;
                skPT14.NabizetProProdej = false;
                skPT14.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT14.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skPT14.Sazba = 14;
                skPT14.JeOdpocet = false;
                skPT14.JePovinnost = true;
                skPT14.RadekPovinost = 2;
                skPT14.RadekOdpocet = 0;
                skPT14.DanSkupWinklasik = 2;
                skPT14.UcetPovinnost = ucetPovinnost;
                skPT14.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skPT10OLD = new SkupinaDPH(uow);
                skPT10OLD.Kod = "PT10OLD";
                skPT10OLD.Text = "Prodej v tuzemsku - snížená sazba";
                skPT10OLD.Zkratka = "TUZ 10%";
                skPT10OLD.Poradi = 2;
                skPT10OLD.PlatnaOd = new DateTime(2010, 1, 1);
                skPT10OLD.PlatnaDo = new DateTime(2011, 12, 31);
                skPT10OLD.NabizetProNakup = false;
                skPT10OLD.NabizetProProdej = false;
                skPT10OLD.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT10OLD.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skPT10OLD.Sazba = 10;
                skPT10OLD.JeOdpocet = false;
                skPT10OLD.JePovinnost = true;
                skPT10OLD.RadekPovinost = 2;
                skPT10OLD.RadekOdpocet = 0;
                skPT10OLD.DanSkupWinklasik = 2;
                skPT10OLD.UcetPovinnost = ucetPovinnost;
                skPT10OLD.UcetOdpocet = ucetOdpocet;

                SkupinaDPH skPT10 = new SkupinaDPH(uow);
                skPT10.Kod = "PT10";
                skPT10.Text = "Prodej v tuzemsku - 2.snížená sazba";
                skPT10.Zkratka = "TUZ 10%";
                skPT10.Poradi = 3;
                skPT10.PlatnaOd = new DateTime(2015, 1, 1);
                skPT10.PlatnaDo = DateTime.MaxValue;
                skPT10.NabizetProNakup = false;
                skPT10.NabizetProProdej = true;
                skPT10.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPT10.DruhSazby = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                skPT10.Sazba = 10;
                skPT10.JeOdpocet = false;
                skPT10.JePovinnost = true;
                skPT10.RadekPovinost = 2;
                skPT10.RadekOdpocet = 0;
                skPT10.DanSkupWinklasik = 72;
                skPT10.UcetPovinnost = ucetPovinnost;
                skPT10.UcetOdpocet = ucetOdpocet;

                // Reverse-charge sale groups have Sazba 0, a liability flag and no account lines.
                // Their UcetOdpocet and UcetPovinnost are left unset.
                SkupinaDPH skPP21 = new SkupinaDPH(uow);
                skPP21.Kod = "PP21";
                skPP21.Text = "Prodej zboží PDP - základní sazba";
                skPP21.Zkratka = "PDP základní";
                skPP21.Poradi = 21;
                skPP21.PlatnaOd = new DateTime(2011, 1, 1);
                skPP21.PlatnaDo = DateTime.MaxValue;
                skPP21.NabizetProNakup = false;
                skPP21.NabizetProProdej = true;
                skPP21.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPP21.DruhSazby = DruhSazbyDPHEnum.Základní_sazba;
                skPP21.JePrenesenaDanovaPovinnost = true;
                skPP21.Sazba = 0;
                skPP21.JeOdpocet = false;
                skPP21.JePovinnost = true;
                skPP21.RadekPovinost = 25;
                skPP21.RadekOdpocet = 0;
                skPP21.DanSkupWinklasik = 57;

                // The reduced reverse-charge sale group also omits DanSkupWinklasik, so it keeps
                // that property's default.
                SkupinaDPH skPP15 = new SkupinaDPH(uow);
                skPP15.Kod = "PP15";
                skPP15.Text = "Prodej zboží PDP - snížená sazba";
                skPP15.Zkratka = "PDP snížená";
                skPP15.Poradi = 22;
                skPP15.PlatnaOd = new DateTime(2011, 1, 1);
                skPP15.PlatnaDo = DateTime.MaxValue;
                skPP15.NabizetProNakup = false;
                skPP15.NabizetProProdej = true;
                skPP15.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                skPP15.DruhSazby = DruhSazbyDPHEnum.Snížená_sazba;
                skPP15.JePrenesenaDanovaPovinnost = true;
                skPP15.Sazba = 0;
                skPP15.JeOdpocet = false;
                skPP15.JePovinnost = true;
                skPP15.RadekPovinost = 25;
                skPP15.RadekOdpocet = 0;

                ucetOdpocet = null;
                // EU goods sales are exempt with rate 0, but still carry a liability account taken
                // from the cache or newly created.
                ucetPovinnost = dejUcetDPH(uow, ucty, "343214", "Povinnost DPH EU zboží");

                SkupinaDPH skPEZ = new SkupinaDPH(uow);
                skPEZ.Kod = "PEZ";
                skPEZ.Text = "Prodej zboží do EU";
                skPEZ.Zkratka = "EU zboží";
                skPEZ.Poradi = 31;
                skPEZ.PlatnaOd = new DateTime(2004, 1, 1);
                skPEZ.PlatnaDo = DateTime.MaxValue;
                skPEZ.NabizetProNakup = false;
                skPEZ.NabizetProProdej = true;
                skPEZ.MistoPlneni = MistoPlneniDPHEnum.EU;
                skPEZ.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPEZ.Sazba = 0;
                skPEZ.JeOdpocet = false;
                skPEZ.JePovinnost = true;
                skPEZ.RadekPovinost = 20;
                skPEZ.RadekOdpocet = 0;
                skPEZ.DanSkupWinklasik = 29;
                skPEZ.UcetPovinnost = ucetPovinnost;
                skPEZ.UcetOdpocet = ucetOdpocet;

                ucetOdpocet = null;
                // EU service sales get account 343217. The nazev passed here is used only if
                // dejUcetDPH creates the account, and it is the same text as for 343214.
                ucetPovinnost = dejUcetDPH(uow, ucty, "343217", "Povinnost DPH EU zboží");

                SkupinaDPH skPES = new SkupinaDPH(uow);
                skPES.Kod = "PES";
                skPES.Text = "Dodání služby do EU";
                skPES.Zkratka = "EU služba";
                skPES.Poradi = 32;
                skPES.PlatnaOd = new DateTime(2004, 1, 1);
                skPES.PlatnaDo = DateTime.MaxValue;
                skPES.NabizetProNakup = false;
                skPES.NabizetProProdej = true;
                skPES.MistoPlneni = MistoPlneniDPHEnum.EU;
                skPES.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPES.Sazba = 0;
                skPES.JeOdpocet = false;
                skPES.JePovinnost = true;
                skPES.RadekPovinost = 21;
                skPES.RadekOdpocet = 0;
                skPES.DanSkupWinklasik = 51;
                skPES.UcetPovinnost = ucetPovinnost;
                skPES.UcetOdpocet = ucetOdpocet;

                // The groups from here to the end have no account lines and keep empty accounts.
                // They differ in MistoPlneni, Poradi, row numbers and DanSkupWinklasik; two of
                // them, POS and PBEZ, also leave Poradi unset.
                SkupinaDPH skPE3 = new SkupinaDPH(uow);
                skPE3.Kod = "PE3";
                skPE3.Text = "Dodání zboží třístranný obchod";
                skPE3.Zkratka = "EU 3SO";
                skPE3.Poradi = 33;
                skPE3.PlatnaOd = new DateTime(2004, 1, 1);
                skPE3.PlatnaDo = DateTime.MaxValue;
                skPE3.NabizetProNakup = false;
                skPE3.NabizetProProdej = true;
                skPE3.MistoPlneni = MistoPlneniDPHEnum.EU;
                skPE3.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPE3.Sazba = 0;
                skPE3.JeOdpocet = false;
                skPE3.JePovinnost = true;
                skPE3.RadekPovinost = 31;
                skPE3.RadekOdpocet = 0;
                skPE3.DanSkupWinklasik = 53;

                SkupinaDPH skPZZ = new SkupinaDPH(uow);
                skPZZ.Kod = "PZZ";
                skPZZ.Text = "Prodej zboží mimo EU";
                skPZZ.Zkratka = "ZA zboží";
                skPZZ.Poradi = 41;
                skPZZ.PlatnaOd = new DateTime(2004, 1, 1);
                skPZZ.PlatnaDo = DateTime.MaxValue;
                skPZZ.NabizetProNakup = false;
                skPZZ.NabizetProProdej = true;
                skPZZ.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skPZZ.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPZZ.Sazba = 0;
                skPZZ.JeOdpocet = false;
                skPZZ.JePovinnost = true;
                skPZZ.RadekPovinost = 22;
                skPZZ.RadekOdpocet = 0;
                skPZZ.DanSkupWinklasik = 4;

                SkupinaDPH skPZS = new SkupinaDPH(uow);
                skPZS.Kod = "PZS";
                skPZS.Text = "Dodání služby do zahraničí (mimo EU)";
                skPZS.Zkratka = "ZA služba";
                skPZS.Poradi = 42;
                skPZS.PlatnaOd = new DateTime(2004, 1, 1);
                skPZS.PlatnaDo = DateTime.MaxValue;
                skPZS.NabizetProNakup = false;
                skPZS.NabizetProProdej = true;
                skPZS.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                skPZS.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPZS.Sazba = 0;
                skPZS.JeOdpocet = false;
                skPZS.JePovinnost = true;
                skPZS.RadekPovinost = 26;
                skPZS.RadekOdpocet = 0;
                skPZS.DanSkupWinklasik = 9;

                SkupinaDPH skPOB = new SkupinaDPH(uow);
                skPOB.Kod = "POB";
                skPOB.Text = "Dodání osvobozeno od DPH (bez nároku na odpočet)";
                skPOB.Zkratka = "OSV 0% BEZ";
                skPOB.Poradi = 91;
                skPOB.PlatnaOd = new DateTime(2004, 1, 1);
                skPOB.PlatnaDo = DateTime.MaxValue;
                skPOB.NabizetProNakup = false;
                skPOB.NabizetProProdej = true;
                skPOB.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                skPOB.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPOB.Sazba = 0;
                skPOB.JeOdpocet = false;
                skPOB.JePovinnost = true;
                skPOB.RadekPovinost = 50;
                skPOB.RadekOdpocet = 0;
                skPOB.DanSkupWinklasik = 11;

                SkupinaDPH skPOS = new SkupinaDPH(uow);
                skPOS.Kod = "POS";
                skPOS.Text = "Dodání osvobozeno od DPH (s nárokem na odpočet)";
                skPOS.Zkratka = "OSV 0% S";
                skPOS.PlatnaOd = new DateTime(2004, 1, 1);
                skPOS.PlatnaDo = DateTime.MaxValue;
                skPOS.NabizetProNakup = false;
                skPOS.NabizetProProdej = true;
                skPOS.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                skPOS.DruhSazby = DruhSazbyDPHEnum.Osvobozeno;
                skPOS.Sazba = 0;
                skPOS.JeOdpocet = false;
                skPOS.JePovinnost = true;
                skPOS.RadekPovinost = 26;
                skPOS.RadekOdpocet = 0;
                skPOS.DanSkupWinklasik = 12;

                SkupinaDPH skPBEZ = new SkupinaDPH(uow);
                skPBEZ.Kod = "PBEZ";
                skPBEZ.Text = "Dodání není předmětem DPH";
                skPBEZ.Zkratka = "BEZDPH";
                skPBEZ.PlatnaOd = new DateTime(2004, 1, 1);
                skPBEZ.PlatnaDo = DateTime.MaxValue;
                skPBEZ.NabizetProNakup = false;
                skPBEZ.NabizetProProdej = true;
                skPBEZ.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                skPBEZ.DruhSazby = DruhSazbyDPHEnum.Není_předmětem_DPH;
                skPBEZ.Sazba = 0;
                skPBEZ.JeOdpocet = false;
                skPBEZ.JePovinnost = true;
                skPBEZ.RadekPovinost = 0;
                skPBEZ.RadekOdpocet = 0;
                skPBEZ.DanSkupWinklasik = 17;

                // The second Save writes the sale groups and any liability accounts first created
                // in this half.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
            }
        }

        /// <summary>
        /// Returns the account for a code from the cache, creating it on a miss. A new account is
        /// placed in group "34" and added to the dictionary, so later calls with the same code
        /// reuse it. nazev matters only when the account is created: an existing account keeps its
        /// stored name.
        /// </summary>
        private static Ucet dejUcetDPH(Session session, Dictionary<string, Ucet> dictionary, string kod, string nazev)
        {
            // Find is an extension on the dictionary. The code treats a null result as a missing
            // code.
            var ucet = dictionary.Find(kod);
            if (ucet == null)
            {
                ucet = new Ucet(session);
                ucet.Kod = kod;
                // The group is looked up each time an account is created. If group "34" is
                // missing, the account is created with whatever this lookup returns, so the
                // classes must be seeded first.
                ucet.Skupina = UctovaSkupina.DejSkupinuPodleKodu("34", session);
                ucet.Nazev = nazev;
                // Adding the new account to the cache here is what prevents a second Ucet with the
                // same code from being created later in the same run.
                dictionary.Add(kod, ucet);    
            }

            return ucet;
        }

        /// <summary>
        /// Builds districts and regions from the embedded XML resource "obce". Each district is
        /// created once by name, and its region is found or created the first time the district
        /// lacks one. Everything is written by one Save at the end.
        /// </summary>
        public static void NaplnCiselnikOkresu()
        {
            using (AXSpace uow = new DatovyProstor())
            {
                // Both collections are bound to this session. Setting Filter narrows what Count
                // and the indexer see, and adding objects puts them into the collection for later
                // iterations.
                XPCollection<Okres> okresy = new XPCollection<Okres>(uow);
                XPCollection<Kraj> kraje = new XPCollection<Kraj>(uow);

                // XElement.Parse reads the whole resource string. Only the direct child elements
                // named "oblast" are processed, and other elements are ignored.
                foreach (var item in XElement.Parse(Properties.Resources.obce).Elements("oblast"))
                {
                    var attributOkres = item.Attribute("okres");
                    string nazev = "";
                    string nazevKraj = "";
                    // When an okres attribute is present, the district and region come from the
                    // okres and kraj attributes. If okres is present but kraj is missing, .Value
                    // on the null attribute throws and the whole method fails before saving.
                    if (attributOkres != null)
                    {
                        nazev = attributOkres.Value;
                        nazevKraj = item.Attribute("kraj").Value;
                    }
                    else
                    {
                        // Elements without okres supply a single nazev value, used as both the
                        // district name and the region name.
                        var hodnota = item.Attribute("nazev").Value;
                        // Comparing the upper-cased value matches "PRAHA" in any letter case. The
                        // replacement text then becomes both the district and the region name.
                        if (hodnota.ToUpper() == "PRAHA")
                            hodnota = "Hlavní město Praha";

                        nazev = hodnota;
                        nazevKraj = hodnota;
                    }

                    // Both names pass through ToFirstUpper before comparison. Names from different
                    // elements that differ only in what this call changes end up as the same
                    // district or region.
                    nazev = nazev.ToFirstUpper();
                    nazevKraj = nazevKraj.ToFirstUpper();


                    // BinaryOperator("Nazev", nazev) is an equality criterion, so only a district
                    // with exactly this name passes the filter.
                    okresy.Filter = new BinaryOperator("Nazev", nazev);

                    // A missing district is created and added to the filtered collection. The next
                    // line then reads it back as okresy[0].
                    if (okresy.Count == 0)
                    {
                        okresy.Add(new Okres(uow) { Nazev = nazev });
                    }

                    Okres o = okresy[0];

                    // The region is assigned only while the district has none. For a district seen
                    // twice, the second element cannot change the region set by the first.
                    if (o.Kraj == null)
                    {
                        kraje.Filter = new BinaryOperator("Nazev", nazevKraj);
                        if (kraje.Count == 0)
                        {
                            kraje.Add(new Kraj(uow) { Nazev = nazevKraj });
                        }

                        o.Kraj = kraje[0];
                    }


                    // Clearing both filters returns the collections to their unfiltered state
                    // before the next element sets a new filter.
                    okresy.Filter = null;
                    kraje.Filter = null;
                }

                // A single Save covers all districts and regions. A failure throws and nothing
                // from this method is written by it.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
            }
        }

        /// <summary>
        /// Builds post-code rows from the tab-separated resource "psc", linking each to a district
        /// by name. It writes in batches of 2000 rows so the session does not hold the whole file
        /// at once.
        /// </summary>
        public static void NaplnCiselnikPost()
        {
            using (AXSpace uow = new DatovyProstor())
            {
                // This collection loads the districts already stored, which is why
                // NaplnCiselnikOkresu has to run first.
                XPCollection<Okres> okresy = new XPCollection<Okres>(uow);

                // Lines are split on Environment.NewLine with empty entries removed. The
                // resource's line breaks must match that separator, or the file arrives as one
                // long line.
                var source = Properties.Resources.psc.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                // prubeh counts rows created since the last Save, not rows read. Skipped lines do
                // not advance it.
                int prubeh = 0;
                foreach (var item in source)
                {
                    // StringSplitOptions.None keeps empty columns, so column positions stay fixed
                    // even when a field is blank. A line with fewer than six columns throws
                    // IndexOutOfRangeException on the index reads below.
                    var prvky = item.Split(new[] { "\t" }, StringSplitOptions.None);
                    // Lines whose first column contains "x)" are skipped entirely and produce no
                    // PSC row.
                    if (!prvky[0].Contains("x)"))
                    {
                        PSC p = new PSC(uow);
                        // The text "(část)" is removed and the remainder trimmed before storing
                        // the part of the municipality. For example, "Centrum (část)" becomes
                        // "Centrum".
                        p.CastObce = prvky[0].Replace("(část)", "").Trim();
                        p.Psc = prvky[1];
                        p.Posta = prvky[2];
                        p.Obec = prvky[5];

                        // Column 4 must match a district Nazev exactly. A post code with no match
                        // keeps Okres unset instead of failing.
                        okresy.Filter = new BinaryOperator("Nazev", prvky[4]);
                        if (okresy.Count >= 1)
                        {
                            p.Okres = okresy[0];
                        }

                        okresy.Filter = null;

                        prubeh++;
                        // For example, 4500 stored rows trigger Saves after rows 2000 and 4000.
                        // The counter resets each time, and the final Save below writes the last
                        // 500.
                        if (prubeh >= 2000)
                        {
                            if (!uow.Save())
                            {
                                SupervisorCore.LogException(uow.Exception);
                                throw uow.Exception;
                            }
                            prubeh = 0;
                        }
                    }
                }


                // This final Save writes the remainder below 2000 rows. With an empty resource it
                // still runs and writes nothing new.
                if (!uow.Save())
                {
                    SupervisorCore.LogException(uow.Exception);
                    throw uow.Exception;
                }
            }
        }

        /// <summary>
        /// Fills the in-memory dictionary PostovniAdresaRules.gpsdata from the semicolon-separated
        /// resource "skpsc", mapping post code to latitude and longitude. Nothing is stored in the
        /// database, so the data lasts only for the running process.
        /// </summary>
        [GodFunction]
        public static void NaplnGPSPost()
        {
            // The pipeline splits lines and fields, skips the first line, and keeps only lines
            // with exactly four fields. It removes spaces from the post code, so "123 45" becomes
            // the key "12345".
            var skgps = Properties.Resources.skpsc.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { ";" }, StringSplitOptions.None)).Skip(1).Where(x => x.Count() == 4)
                .Select(x => new { @object = x[0], psc = x[1].Replace(" ", ""), latitue = x[2], longtitue = x[3] });

            // ToList runs the whole pipeline once before the loop starts.
            foreach (var item in skgps.ToList())
            {
                try
                {
                    if (!PostovniAdresaRules.gpsdata.ContainsKey(item.psc))
                        PostovniAdresaRules.gpsdata.Add(item.psc, new Tuple<double, double>(Convert.ToDouble(item.latitue), Convert.ToDouble(item.longtitue)));
                }
                catch (Exception ex)
                {
                    // A row that fails to parse is logged and skipped, and the loop continues with
                    // the next row.
                    SupervisorCore.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Creates the account classes and their two-digit groups, then relinks every existing
        /// account to its group. Each group is attached to its class through Trida, and the group
        /// codes start with the class digit.
        /// </summary>
        [GodFunction]
        public static void NaplnUctoveTridySkupiny()
        {
            using (DatovyProstor uow = new DatovyProstor())
            {
                #region 1. Dlouhodobý majetek
                // Class codes are one character and group codes two. DejSkupinuPodleKodu in the
                // relink loop below looks groups up by these two-character codes.
                UctovaTrida trida0 = new UctovaTrida(uow) { Kod = "0", Nazev = "Dlouhodobý majetek" };

                UctovaSkupina usNem = new UctovaSkupina(uow) { Kod = "01", Nazev = "Dlouhodobý nehmotný majetek", Trida = trida0 };
                UctovaSkupina usHmOdepisovany = new UctovaSkupina(uow) { Kod = "02", Nazev = "Dlouhodobý hmotný majetek odepisovaný", Trida = trida0 };
                UctovaSkupina usHmNeodepisovany = new UctovaSkupina(uow) { Kod = "03", Nazev = "Dlouhodobý hmotný majetek neodepisovaný", Trida = trida0 };
                UctovaSkupina usHmNedokonceny = new UctovaSkupina(uow) { Kod = "04", Nazev = "Nedokončený dlouhodobý majetek", Trida = trida0 };
                UctovaSkupina usZalohyHmot = new UctovaSkupina(uow) { Kod = "05", Nazev = "Poskytnuté zálohy na dlouhodobý hmotný majetek", Trida = trida0 };
                UctovaSkupina usDFM = new UctovaSkupina(uow) { Kod = "06", Nazev = "Dlouhodobý finanční majetek", Trida = trida0 };
                UctovaSkupina usOpravkyNem = new UctovaSkupina(uow) { Kod = "07", Nazev = "Oprávky k dlouhodobému nehmotnému majetku", Trida = trida0 };
                UctovaSkupina usOpravkyHm = new UctovaSkupina(uow) { Kod = "08", Nazev = "Oprávky k dlouhodobému hmotnému majetku", Trida = trida0 };
                UctovaSkupina usOpravkyMajetek = new UctovaSkupina(uow) { Kod = "09", Nazev = "Opravné položky k dlouhodobému majetku", Trida = trida0 };
                #endregion

                #region 2. Zásoby
                UctovaTrida trida1 = new UctovaTrida(uow) { Kod = "1", Nazev = "Zásoby" };

                UctovaSkupina usMaterial = new UctovaSkupina(uow) { Kod = "11", Nazev = "Materiál", Trida = trida1 };
                UctovaSkupina usVyrvlastni = new UctovaSkupina(uow) { Kod = "12", Nazev = "Zásoby vlastní výroby", Trida = trida1 };
                UctovaSkupina usZbozi = new UctovaSkupina(uow) { Kod = "13", Nazev = "Zboží", Trida = trida1 };
                UctovaSkupina usZalohyZas = new UctovaSkupina(uow) { Kod = "15", Nazev = "Poskytnuté zálohy na zásoby", Trida = trida1 };
                UctovaSkupina usOpRez = new UctovaSkupina(uow) { Kod = "19", Nazev = "Opravné položky k zásobám", Trida = trida1 };
                #endregion

                #region 3. Krátkodobý finanční majetek
                UctovaTrida trida2 = new UctovaTrida(uow) { Kod = "2", Nazev = "Krátkodobý fianační majetek" };

                UctovaSkupina usPenize = new UctovaSkupina(uow) { Kod = "21", Nazev = "Peníze", Trida = trida2 };
                UctovaSkupina usUcty = new UctovaSkupina(uow) { Kod = "22", Nazev = "Účty v bankách", Trida = trida2 };
                UctovaSkupina usUvery = new UctovaSkupina(uow) { Kod = "23", Nazev = "Krátkodobé bankovní úvěry", Trida = trida2 };
                UctovaSkupina usVypomoci = new UctovaSkupina(uow) { Kod = "24", Nazev = "Krátkodobé finanční výpomoci", Trida = trida2 };
                UctovaSkupina usCP = new UctovaSkupina(uow) { Kod = "25", Nazev = "Krátkodobé cenné papíry a podíly a pořízovaný krátkodobý finanční majetek", Trida = trida2 };
                UctovaSkupina usPrevody = new UctovaSkupina(uow) { Kod = "26", Nazev = "Převod mezi finančními účty", Trida = trida2 };
                UctovaSkupina usOpRez2 = new UctovaSkupina(uow) { Kod = "29", Nazev = "Opravné položky ke krátkodobému finančnímu majetku", Trida = trida2 };
                #endregion

                #region  4. Zuctovaci vztahy

                UctovaTrida trida3 = new UctovaTrida(uow) { Kod = "3", Nazev = "Zúčtovací vztahy" };

                UctovaSkupina usPohN3 = new UctovaSkupina(uow) { Kod = "31", Nazev = "Pohledávky", Trida = trida3 };
                UctovaSkupina usZavN3 = new UctovaSkupina(uow) { Kod = "32", Nazev = "Závazky krátkodobé", Trida = trida3 };
                UctovaSkupina usUcStatPM = new UctovaSkupina(uow) { Kod = "33", Nazev = "Zúčtování se zaměstnanci a institucemi", Trida = trida3 };
                // Group "34" is the one DoplnCiselnikDPH and dejUcetDPH look up for the VAT
                // accounts.
                UctovaSkupina usUcDane = new UctovaSkupina(uow) { Kod = "34", Nazev = "Zúčtování daní a dotací", Trida = trida3 };
                UctovaSkupina usOstatPoh = new UctovaSkupina(uow) { Kod = "35", Nazev = "Pohledávky za společníky, za účastníky sdružení a za členy družstva", Trida = trida3 };
                UctovaSkupina usUcSDruzstvy = new UctovaSkupina(uow) { Kod = "36", Nazev = "Závazky ke společníkům, k účastníkům sdružení a ke členům družstva", Trida = trida3 };
                UctovaSkupina usJinePohZav = new UctovaSkupina(uow) { Kod = "37", Nazev = "Jiné pohledávky a závazky", Trida = trida3 };
                UctovaSkupina usPrecUcty = new UctovaSkupina(uow) { Kod = "38", Nazev = "Přechodné účty aktiv a pasiv", Trida = trida3 };
                UctovaSkupina usOpVnitrZuctovani = new UctovaSkupina(uow) { Kod = "39", Nazev = "Opravná položka k zúčtovacím vztahům a vnitřní zúčtování ", Trida = trida3 };

                #endregion

                #region 5. Kapitalove ucty
                UctovaTrida trida4 = new UctovaTrida(uow) { Kod = "4", Nazev = "Kapitálové účty a dlouhodobé závazky" };

                UctovaSkupina usZK = new UctovaSkupina(uow) { Kod = "41", Nazev = "Základní kapitál a kapitálové fondy", Trida = trida4 };
                UctovaSkupina usFondyZisk = new UctovaSkupina(uow) { Kod = "42", Nazev = "Fondy ze zisku a převedené výsledky hospodaření ", Trida = trida4 };
                UctovaSkupina usVysledekHos = new UctovaSkupina(uow) { Kod = "43", Nazev = "Výsledek hospodaření", Trida = trida4 };
                UctovaSkupina usRez = new UctovaSkupina(uow) { Kod = "45", Nazev = "Rezervy", Trida = trida4 };
                UctovaSkupina usDlouhPoh = new UctovaSkupina(uow) { Kod = "46", Nazev = "Dlouhodobé závazky k úvěrovým institucím", Trida = trida4 };
                UctovaSkupina usDlouhUvery = new UctovaSkupina(uow) { Kod = "47", Nazev = "Dlouhodobé závazky ", Trida = trida4 };
                UctovaSkupina usOdlDanovyZavazek = new UctovaSkupina(uow) { Kod = "48", Nazev = "Odložený daňový závazek a pohledávka", Trida = trida4 };
                UctovaSkupina usIndividualniPod = new UctovaSkupina(uow) { Kod = "49", Nazev = "Individuální podnikatel", Trida = trida4 };
                #endregion

                #region 6. Náklady
                UctovaTrida trida5 = new UctovaTrida(uow) { Kod = "5", Nazev = "Náklady" };

                UctovaSkupina usSpotrebaNakupu = new UctovaSkupina(uow) { Kod = "50", Nazev = "Spotřebované nákupy", Trida = trida5 };
                UctovaSkupina usSluzby = new UctovaSkupina(uow) { Kod = "51", Nazev = "Služby", Trida = trida5 };
                UctovaSkupina usOsobniNaklady = new UctovaSkupina(uow) { Kod = "52", Nazev = "Osobní náklady", Trida = trida5 };
                UctovaSkupina usDanePoplatky = new UctovaSkupina(uow) { Kod = "53", Nazev = "Daně a poplatky", Trida = trida5 };
                UctovaSkupina usInePNaklady = new UctovaSkupina(uow) { Kod = "54", Nazev = "Jiné provozní náklady", Trida = trida5 };
                UctovaSkupina usOdpisyRezervyPN = new UctovaSkupina(uow) { Kod = "55", Nazev = "Odpisy, rezervy, komplexní náklady příštích období a opravné položky v provozní oblasti", Trida = trida5 };
                UctovaSkupina usFinancniNaklady = new UctovaSkupina(uow) { Kod = "56", Nazev = "Finanční náklady", Trida = trida5 };
                UctovaSkupina usRezervyOpravkyFO = new UctovaSkupina(uow) { Kod = "57", Nazev = "Rezervy a opravné položky ve finanční oblasti", Trida = trida5 };
                UctovaSkupina usZmenaStavuZasoba = new UctovaSkupina(uow) { Kod = "58", Nazev = "Změna stavu zásob vlastní činnosti a aktivace", Trida = trida5 };
                UctovaSkupina usDanePrijmu = new UctovaSkupina(uow) { Kod = "59", Nazev = "Daně z příjmů, převodové účty a rezerva na daň z příjmů", Trida = trida5 };
                #endregion

                #region 7. Vynosy
                UctovaTrida trida6 = new UctovaTrida(uow) { Kod = "6", Nazev = "Výnosy" };

                UctovaSkupina usTrzby = new UctovaSkupina(uow) { Kod = "60", Nazev = "Tržby za vlastní výkony a zboží", Trida = trida6 };
                UctovaSkupina usZmeny = new UctovaSkupina(uow) { Kod = "61", Nazev = "Změny stavu zásob vlastní činnosti - zrušeno", Trida = trida6 };
                UctovaSkupina usAktivace = new UctovaSkupina(uow) { Kod = "62", Nazev = "Aktivace - zrušeno", Trida = trida6 };
                UctovaSkupina usSou63 = new UctovaSkupina(uow) { Kod = "63", Nazev = "Zrušeno", Trida = trida6 };
                UctovaSkupina usInePVynosy = new UctovaSkupina(uow) { Kod = "64", Nazev = "Jiné provozní výnosy", Trida = trida6 };
                UctovaSkupina usTrzbyPripad = new UctovaSkupina(uow) { Kod = "65", Nazev = "Tržby z prodeje majetku, ... Zrušeno", Trida = trida6 };
                UctovaSkupina usFinancniVynosy = new UctovaSkupina(uow) { Kod = "66", Nazev = "Finanční výnosy", Trida = trida6 };
                UctovaSkupina usSou67 = new UctovaSkupina(uow) { Kod = "67", Nazev = "Zrušeno", Trida = trida6 };
                UctovaSkupina usMimoradneVynosy = new UctovaSkupina(uow) { Kod = "68", Nazev = "Mimořádné výnosy - zrušeno", Trida = trida6 };
                UctovaSkupina usPrevodoveUcty = new UctovaSkupina(uow) { Kod = "69", Nazev = "Převodové účty", Trida = trida6 };

                #endregion

                #region 8. Uzavirkove ucty
                UctovaTrida trida7 = new UctovaTrida(uow) { Kod = "7", Nazev = "Závěrkové a podrozvahové účty" };

                UctovaSkupina usUctyRozvazne = new UctovaSkupina(uow) { Kod = "70", Nazev = "Účty rozvažné", Trida = trida7 };
                UctovaSkupina usUctyZisky = new UctovaSkupina(uow) { Kod = "71", Nazev = "Účet zisků a ztrát", Trida = trida7 };
                UctovaSkupina usZaverkoveUcty = new UctovaSkupina(uow) { Kod = "75", Nazev = "Podrozvahové účty", Trida = trida7 };
                UctovaSkupina usPodrozvahouPASS = new UctovaSkupina(uow) { Kod = "76", Nazev = "Podrozvahové účty", Trida = trida7 };
                UctovaSkupina usPodrovahUcty = new UctovaSkupina(uow) { Kod = "77", Nazev = "Podrozvahové účty", Trida = trida7 };
                UctovaSkupina usPodrozvahouUP = new UctovaSkupina(uow) { Kod = "78", Nazev = "Podrozvahové účty", Trida = trida7 };
                UctovaSkupina usPodrovahUcty2 = new UctovaSkupina(uow) { Kod = "79", Nazev = "Podrozvahové účty", Trida = trida7 };
                #endregion

                #region 9. Vnitropodnikove ucty
                // Classes 8 and 9 are created without any groups, so an account whose code starts
                // with 8 or 9 finds no group in the relink loop.
                UctovaTrida trida8 = new UctovaTrida(uow) { Kod = "8", Nazev = "Vnitropodnikové náklady" };

                UctovaTrida trida9 = new UctovaTrida(uow) { Kod = "9", Nazev = "Vnitropodnikové výnosy" };
                #endregion

                // The classes and groups are committed first. The relink loop then runs, and its
                // changes are committed by the second CommitChanges.
                uow.CommitChanges();

                // Each account's group comes from the first two characters of its Kod: "343112"
                // gives group "34". A Kod shorter than two characters throws
                // ArgumentOutOfRangeException, and a null Kod throws NullReferenceException.
                foreach (var item in uow.Query<Ucet>())
                {
                    item.Skupina = UctovaSkupina.DejSkupinuPodleKodu(item.Kod.Substring(0, 2), uow);
                }

                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Sets TypUctu on groups that already exist and never creates a group. It then relinks
        /// every account to its group, like NaplnUctoveTridySkupiny.
        /// </summary>
        [GodFunction]
        public static void DoplnUctoveSkupiny()
        {
            using (DatovyProstor uow = new DatovyProstor())
            {
                // The depreciation and provision groups 07, 08 and 09 are marked passive, while
                // the other groups of class 0 are active.
                DoplnSkupinu(uow, "01", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "02", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "03", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "04", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "05", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "06", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "07", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "08", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "09", TypUctuEnum.Pasivní);

                DoplnSkupinu(uow, "11", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "12", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "13", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "15", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "19", TypUctuEnum.Aktivní);

                DoplnSkupinu(uow, "21", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "22", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "23", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "24", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "25", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "26", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "29", TypUctuEnum.Aktivní);

                DoplnSkupinu(uow, "31", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "32", TypUctuEnum.Pasivní);
                // Groups 33, 34, 37 and 38 get the combined active-and-passive type.
                DoplnSkupinu(uow, "33", TypUctuEnum.AktivníIPasivní);
                DoplnSkupinu(uow, "34", TypUctuEnum.AktivníIPasivní);
                DoplnSkupinu(uow, "35", TypUctuEnum.Aktivní);
                DoplnSkupinu(uow, "36", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "37", TypUctuEnum.AktivníIPasivní);
                DoplnSkupinu(uow, "38", TypUctuEnum.AktivníIPasivní);
                DoplnSkupinu(uow, "39", TypUctuEnum.Aktivní);

                DoplnSkupinu(uow, "41", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "42", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "43", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "45", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "46", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "47", TypUctuEnum.Pasivní);
                DoplnSkupinu(uow, "48", TypUctuEnum.AktivníIPasivní);
                DoplnSkupinu(uow, "49", TypUctuEnum.Pasivní);

                DoplnSkupinu(uow, "50", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "51", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "52", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "53", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "54", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "55", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "56", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "57", TypUctuEnum.NákladovýDaňový);
                DoplnSkupinu(uow, "58", TypUctuEnum.NákladovýDaňový);
                // Group 59 is given TypUctuEnum.NákladovyNedaňový, unlike the other cost groups.
                DoplnSkupinu(uow, "59", TypUctuEnum.NákladovyNedaňový);

                // In class 6, only groups 60, 64, 66 and 69 get a type. The groups
                // NaplnUctoveTridySkupiny names as cancelled keep whatever TypUctu they already
                // had.
                DoplnSkupinu(uow, "60", TypUctuEnum.VýnosovýDaňový);
                DoplnSkupinu(uow, "64", TypUctuEnum.VýnosovýDaňový);
                DoplnSkupinu(uow, "66", TypUctuEnum.VýnosovýDaňový);
                DoplnSkupinu(uow, "69", TypUctuEnum.VýnosovýDaňový);

                // Only 70 and 71 are typed in class 7. The off-balance groups 75 to 79 keep their
                // current TypUctu.
                DoplnSkupinu(uow, "70", TypUctuEnum.Uzávěrkový);
                DoplnSkupinu(uow, "71", TypUctuEnum.Uzávěrkový);

                // The group types are committed before the relink loop, which works the same way
                // as the loop in NaplnUctoveTridySkupiny.
                uow.CommitChanges();
                foreach (var item in uow.Query<Ucet>())
                {
                    item.Skupina = UctovaSkupina.DejSkupinuPodleKodu(item.Kod.Substring(0, 2), uow);
                }

                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Doplní skupinu účtu. Pokud neexistuje, nevytvoří ji.
        /// </summary>
        private static void DoplnSkupinu(DatovyProstor uow, string kodUctu, TypUctuEnum typ, string nazev = null)
        {
            // The lookup returns the first group with this exact code, or null when none exists.
            var skupinaUctu = uow.Query<UctovaSkupina>().FirstOrDefault(x => x.Kod == kodUctu);


            if (skupinaUctu != null)
            {
                // The name is replaced only when a non-blank nazev is passed. No caller in this
                // class passes one, so here only TypUctu changes.
                if (!string.IsNullOrWhiteSpace(nazev))
                    skupinaUctu.Nazev = nazev;

                skupinaUctu.TypUctu = typ;
            }
        }


        /// <summary>
        /// Creates the bank code list: a four-character code, a Nazev and a BIC for each bank.
        /// Nothing checks for existing banks, and the rows are written by one CommitChanges without
        /// the Save-and-log pattern.
        /// </summary>
        [GodFunction]
        public static void NaplnCiselnikBank()
        {
            using (DatovyProstor uow = new DatovyProstor())
            {
                // Codes are strings, not numbers, so the leading zero of "0100" is kept, and code
                // lookups must use the four-character form.
                Banka b100 = new Banka(uow) { Kod = "0100", Nazev = "Komerční banka, a.s.", BIC = "KOMBCZPP" };
                Banka b300 = new Banka(uow) { Kod = "0300", Nazev = "Československá obchodní banka, a.s.", BIC = "CEKOCZPP" };
                Banka b600 = new Banka(uow) { Kod = "0600", Nazev = "GE Money Bank, a.s.", BIC = "AGBACZPP" };
                Banka b710 = new Banka(uow) { Kod = "0710", Nazev = "Česká národní banka", BIC = "CNBACZPP" };
                Banka b800 = new Banka(uow) { Kod = "0800", Nazev = "Česká spořitelna, a.s.", BIC = "GIBACZPX" };
                Banka b2010 = new Banka(uow) { Kod = "2010", Nazev = "Fio banka, a.s.", BIC = "FIOBCZPP" };
                Banka b2020 = new Banka(uow) { Kod = "2020", Nazev = "Bank of Tokyo-Mitsubishi UFJ (Holland) N.V. Prague Branch, organizační složka", BIC = "BOTKCZPP" };
                // Several banks have an empty BIC string rather than null. Code reading BIC should
                // test for an empty string.
                Banka b2030 = new Banka(uow) { Kod = "2030", Nazev = "AKCENTA, spořitelní a úvěrní družstvo", BIC = "" };
                Banka b2060 = new Banka(uow) { Kod = "2060", Nazev = "Citfin, spořitelní družstvo", BIC = "CITFCZPP" };
                Banka b2070 = new Banka(uow) { Kod = "2070", Nazev = "Moravský Peněžní Ústav – spořitelní družstvo", BIC = "MPUBCZPP" };
                Banka b2100 = new Banka(uow) { Kod = "2100", Nazev = "Hypoteční banka, a.s.", BIC = "" };
                Banka b2200 = new Banka(uow) { Kod = "2200", Nazev = "Peněžní dům, spořitelní družstvo", BIC = "" };
                Banka b2210 = new Banka(uow) { Kod = "2210", Nazev = "Evropsko-ruská banka, a.s.", BIC = "FICHCZPP" };
                Banka b2220 = new Banka(uow) { Kod = "2220", Nazev = "Artesa, spořitelní družstvo", BIC = "ARTTCZPP" };
                Banka b2240 = new Banka(uow) { Kod = "2240", Nazev = "Poštová banka, a.s., pobočka Česká republika", BIC = "POBNCZPP" };
                Banka b2250 = new Banka(uow) { Kod = "2250", Nazev = "Záložna CREDITAS, spořitelní družstvo", BIC = "CTASCZ22" };
                Banka b2260 = new Banka(uow) { Kod = "2260", Nazev = "ANO spořitelní družstvo", BIC = "" };
                Banka b2310 = new Banka(uow) { Kod = "2310", Nazev = "ZUNO BANK AG, organizační složka", BIC = "ZUNOCZPP" };
                Banka b2600 = new Banka(uow) { Kod = "2600", Nazev = "Citibank Europe plc, organizační složka", BIC = "CITICZPX" };
                Banka b2700 = new Banka(uow) { Kod = "2700", Nazev = "UniCredit Bank Czech Republic and Slovakia, a.s.", BIC = "BACXCZPP" };
                Banka b3020 = new Banka(uow) { Kod = "3020", Nazev = "MEINL BANK Aktiengesellschaft,pobočka Praha", BIC = "" };
                Banka b3030 = new Banka(uow) { Kod = "3030", Nazev = "Air Bank a.s.", BIC = "AIRACZPP" };
                Banka b3500 = new Banka(uow) { Kod = "3500", Nazev = "ING Bank N.V.", BIC = "INGBCZPP" };
                Banka b4000 = new Banka(uow) { Kod = "4000", Nazev = "Expobank CZ a.s.", BIC = "SOLACZPP" };
                Banka b4300 = new Banka(uow) { Kod = "4300", Nazev = "Českomoravská záruční a rozvojová banka, a.s.", BIC = "CMZRCZP1" };
                Banka b5400 = new Banka(uow) { Kod = "5400", Nazev = "The Royal Bank of Scotland plc, organizační složka", BIC = "ABNACZPP" };
                Banka b5500 = new Banka(uow) { Kod = "5500", Nazev = "Raiffeisenbank a.s.", BIC = "RZBCCZPP" };
                Banka b5800 = new Banka(uow) { Kod = "5800", Nazev = "J & T Banka, a.s.", BIC = "JTBPCZPP" };
                Banka b6000 = new Banka(uow) { Kod = "6000", Nazev = "PPF banka a.s.", BIC = "PMBPCZPP" };
                Banka b6100 = new Banka(uow) { Kod = "6100", Nazev = "Equa bank a.s.", BIC = "EQBKCZPP" };
                Banka b6200 = new Banka(uow) { Kod = "6200", Nazev = "COMMERZBANK Aktiengesellschaft, pobočka Praha", BIC = "COBACZPX" };
                Banka b6210 = new Banka(uow) { Kod = "6210", Nazev = "mBank S.A., organizační složka", BIC = "BREXCZPP" };
                Banka b6300 = new Banka(uow) { Kod = "6300", Nazev = "BNP Paribas Fortis SA/NV, pobočka Česká republika", BIC = "GEBACZPP" };
                Banka b6700 = new Banka(uow) { Kod = "6700", Nazev = "Všeobecná úverová banka a.s., pobočka Praha", BIC = "SUBACZPP" };
                Banka b6800 = new Banka(uow) { Kod = "6800", Nazev = "Sberbank CZ, a.s.", BIC = "VBOECZ2X" };
                Banka b7910 = new Banka(uow) { Kod = "7910", Nazev = "Deutsche Bank A.G. Filiale Prag", BIC = "DEUTCZPX" };
                Banka b7940 = new Banka(uow) { Kod = "7940", Nazev = "Waldviertler Sparkasse Bank AG", BIC = "SPWTCZ21" };
                Banka b7950 = new Banka(uow) { Kod = "7950", Nazev = "Raiffeisen stavební spořitelna a.s.", BIC = "" };
                Banka b7960 = new Banka(uow) { Kod = "7960", Nazev = "Českomoravská stavební spořitelna, a.s.", BIC = "" };
                Banka b7970 = new Banka(uow) { Kod = "7970", Nazev = "Wüstenrot-stavební spořitelna a.s.", BIC = "" };
                Banka b7980 = new Banka(uow) { Kod = "7980", Nazev = "Wüstenrot hypoteční banka a.s.", BIC = "" };
                Banka b7990 = new Banka(uow) { Kod = "7990", Nazev = "Modrá pyramida stavební spořitelna, a.s.", BIC = "" };
                Banka b8030 = new Banka(uow) { Kod = "8030", Nazev = "Raiffeisenbank im Stiftland eG pobočka Cheb, odštěpný závod", BIC = "GENOCZ21" };
                Banka b8040 = new Banka(uow) { Kod = "8040", Nazev = "Oberbank AG pobočka Česká republika", BIC = "OBKLCZ2X" };
                Banka b8060 = new Banka(uow) { Kod = "8060", Nazev = "Stavební spořitelna České spořitelny, a.s.", BIC = "" };
                Banka b8090 = new Banka(uow) { Kod = "8090", Nazev = "Česká exportní banka, a.s.", BIC = "CZEECZPP" };
                Banka b8150 = new Banka(uow) { Kod = "8150", Nazev = "HSBC Bank plc - pobočka Praha", BIC = "MIDLCZPP" };
                Banka b8200 = new Banka(uow) { Kod = "8200", Nazev = "PRIVAT BANK AG der Raiffeisenlandesbank Oberösterreich v\u00A0České republice", BIC = "" };
                Banka b8220 = new Banka(uow) { Kod = "8220", Nazev = "Payment Execution s.r.o.", BIC = "PAERCZP1" };
                Banka b8230 = new Banka(uow) { Kod = "8230", Nazev = "EEPAYS s.r.o.", BIC = "EEPSCZPP" };
                Banka b8240 = new Banka(uow) { Kod = "8240", Nazev = "Družstevní záložna Kredit", BIC = "" };

                // An error during CommitChanges propagates as an exception straight to the caller.
                // It is not logged here first.
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Creates three countries, each with a place-of-supply type. It then relinks all accounts
        /// to their groups and commits again.
        /// </summary>
        [GodFunction]
        public static void NaplnZakladniZeme()
        {
            using (DatovyProstor uow = new DatovyProstor())
            {
                Zeme z1 = new Zeme(uow) { Kod = "CZ", Nazev = "Česká republika", Typ = MistoPlneniDPHEnum.Tuzemsko };
                // This row has an empty Kod and Nazev and type Tuzemsko.
                Zeme z2 = new Zeme(uow) { Kod = "", Nazev = "", Typ = MistoPlneniDPHEnum.Tuzemsko };
                Zeme z3 = new Zeme(uow) { Kod = "SK", Nazev = "Slovensko", Typ = MistoPlneniDPHEnum.EU };

                uow.CommitChanges();

                // The same prefix relink as in NaplnUctoveTridySkupiny. It throws on an account
                // whose Kod is null or shorter than two characters.
                foreach (var item in uow.Query<Ucet>())
                {
                    item.Skupina = UctovaSkupina.DejSkupinuPodleKodu(item.Kod.Substring(0, 2), uow);
                }

                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Adds the subject-of-supply items for VAT, creating only codes not already stored.
        /// Rerunning it adds no duplicates, unlike the other fill routines. Units are looked up by
        /// code and may be null, so some items can end up with no unit.
        /// </summary>
        [GodFunction]
        public static void NaplnPredmetyPlneniDPH()
        {
            using (DatovyProstor uow = new DatovyProstor())
            {
                // Each lookup upper-cases the code, so "g" and "G" both match. The variable kg
                // receives the unit with code G and jg the one with KG; the Kod != null test keeps
                // ToUpper from being called on null.
                Jednotka kg = uow.Query<Jednotka>().Where(x => x.Kod != null && x.Kod.ToUpper() == "G").FirstOrDefault();
                Jednotka jg = uow.Query<Jednotka>().Where(x => x.Kod != null && x.Kod.ToUpper() == "KG").FirstOrDefault();
                Jednotka ks = uow.Query<Jednotka>().Where(x => x.Kod != null && x.Kod.ToUpper() == "KS").FirstOrDefault();
                Jednotka t = uow.Query<Jednotka>().Where(x => x.Kod != null && x.Kod.ToUpper() == "T").FirstOrDefault();
                // A tonne unit is created only when no unit with code T exists. The cereals item
                // below uses it.
                if (t == null)
                {
                    t = new Jednotka(uow) { Kod = "t", Nazev = "Tuna", Typ = Jednotka.TypJednotkyEnum.Váha};
                }

                // Each item is guarded by counting stored rows with its Kod. A code that already
                // exists is left untouched, including its text, date and unit.
                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "1"))== 0)
                {
                    // The gold item gets the unit found under code G. If that unit is missing,
                    // Jednotka is null.
                    PredmetPlneniDPH ppd1 = new PredmetPlneniDPH(uow) { Kod = "1", Text = "Zlato", PlatnyOd = new DateTime(2011, 4, 1), Jednotka = kg};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "1a"))== 0)
                {
                    // Some items, such as this one, set no Jednotka at all.
                    PredmetPlneniDPH ppd1a = new PredmetPlneniDPH(uow) { Kod = "1a", Text = "Zlato - zprostředkování dodání investičního zlata", PlatnyOd = new DateTime(2017, 7, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "3")) == 0)
                {
                    PredmetPlneniDPH ppd3 = new PredmetPlneniDPH(uow) { Kod = "3", Text = "Dodání nemovité věci, pokud se při tomto dodání uplatní daň", PlatnyOd = new DateTime(2016, 1, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "4")) == 0)
                {
                    PredmetPlneniDPH ppd4 = new PredmetPlneniDPH(uow) { Kod = "4", Text = "Stavební a montážní práce", PlatnyOd = new DateTime(2012, 1, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "5")) == 0)
                {
                    // This item and the metals item use the unit found under code KG.
                    PredmetPlneniDPH ppd5 = new PredmetPlneniDPH(uow) { Kod = "5", Text = "Zboží uvedené v příloze č.5", PlatnyOd = new DateTime(2012, 1, 1), Jednotka = jg };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "11")) == 0)
                {
                    // The piece unit found under KS is shared by all the piece-counted items, such
                    // as phones, chips and consoles.
                    PredmetPlneniDPH ppd11 = new PredmetPlneniDPH(uow) { Kod = "11", Text = "Povolenky na emise podle § 92f zákona o DPH", PlatnyOd = new DateTime(2015, 1, 1), Jednotka = ks };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "12")) == 0)
                {
                    PredmetPlneniDPH ppd12 = new PredmetPlneniDPH(uow) { Kod = "12", Text = "Obiloviny a technické plodiny", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = t };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "13")) == 0)
                {
                    PredmetPlneniDPH ppd13 = new PredmetPlneniDPH(uow) { Kod = "13", Text = "Kovy", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = jg };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "14")) == 0)
                {
                    PredmetPlneniDPH ppd14 = new PredmetPlneniDPH(uow) { Kod = "14", Text = "Mobilní telefony", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = ks};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "15")) == 0)
                {
                    PredmetPlneniDPH ppd15 = new PredmetPlneniDPH(uow) { Kod = "15", Text = "Integrované obvody", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = ks };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "16")) == 0)
                {
                    PredmetPlneniDPH ppd16 = new PredmetPlneniDPH(uow) { Kod = "16", Text = "Přenosná zařízení pro automatizované zpracování dat", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = ks };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "17")) == 0)
                {
                    PredmetPlneniDPH ppd17 = new PredmetPlneniDPH(uow) { Kod = "17", Text = "Videoherní konzole", PlatnyOd = new DateTime(2015, 4, 1), Jednotka = ks };
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "18")) == 0)
                {
                    PredmetPlneniDPH ppd18 = new PredmetPlneniDPH(uow) { Kod = "18", Text = "Dodání certifikátů elektřiny", PlatnyOd = new DateTime(2016, 2, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "19")) == 0)
                {
                    PredmetPlneniDPH ppd19 = new PredmetPlneniDPH(uow) { Kod = "19", Text = "Dodání elektřiny soustavami nebo sítěmi obchodníkovi", PlatnyOd = new DateTime(2016, 2, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "20")) == 0)
                {
                    PredmetPlneniDPH ppd20 = new PredmetPlneniDPH(uow) { Kod = "20", Text = "Dodání plynu soustavami nebo sítěmi obchodníkovi", PlatnyOd = new DateTime(2016, 2, 1)};
                }

                if ((uow.Query<PredmetPlneniDPH>().Count(x => x.Kod == "21")) == 0)
                {
                    PredmetPlneniDPH ppd21 = new PredmetPlneniDPH(uow) { Kod = "21", Text = "Poskytnutí vymezených služeb elektronických komunikací", PlatnyOd = new DateTime(2016, 10, 1)};
                }

                // New items and a possibly new tonne unit are written together in one commit.
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Aktualizace číselníku druhů mezd
        /// </summary>
        [GodFunction]
        public static void NactiCDMzXML()
        {
            // Asks the user for an XML file and updates the wage-type list from it: existing types
            // are renamed and unknown codes are added. Cancelling the dialog or choosing no file
            // leaves the data unchanged.
            string path = null;
            // The dialog is disposed as soon as the path has been read, before any data work
            // starts.
            using (System.Windows.Forms.OpenFileDialog of = new System.Windows.Forms.OpenFileDialog())
            {
                if (of.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = of.FileName;
                }
            }

            // An empty or whitespace path means the user cancelled, and the method returns without
            // opening a session.
            if (string.IsNullOrWhiteSpace(path))
                return;

            using (DatovyProstor uow = new DatovyProstor())
            {
                // The existing wage types are keyed by Kod, with null codes excluded. ToDictionary
                // throws ArgumentException if two stored types share a code.
                Dictionary<string, DruhMzdy> dictionaryCDM = uow.Query<DruhMzdy>().Where(x => x.Kod != null).ToDictionary(x => x.Kod);

                // XElement.Load reads the whole file at once. A missing or malformed file throws
                // before anything is changed.
                var xdoc = XElement.Load(path);

                // Matching on LocalName finds every cur1 element at any depth, whatever its XML
                // namespace.
                foreach (var rowcur1 in xdoc.Descendants().Where(x => x.Name.LocalName == "cur1"))
                {
                    // The null-conditional reads return null when the cdm or nazev child element
                    // is missing.
                    var rcdm = rowcur1.Element("cdm")?.Value;
                    var rnazev = rowcur1.Element("nazev")?.Value;

                    DruhMzdy dm;
                    // TryGetValue throws ArgumentNullException when rcdm is null, that is, when a
                    // cur1 element lacks a cdm child. The import then stops without committing
                    // anything.
                    if (!dictionaryCDM.TryGetValue(rcdm, out dm))
                    {
                        // A new wage type is not added to the dictionary. If the file lists the
                        // same unknown code twice, two separate rows are created, one per element.
                        dm = new DruhMzdy(uow) { Kod = rcdm };
                    }

                    if (dm != null)
                        dm.Nazev = rnazev;
                }

                // A single commit writes the renamed and the new wage types together at the end.
                uow.CommitChanges();
            }
        }
    }
}
