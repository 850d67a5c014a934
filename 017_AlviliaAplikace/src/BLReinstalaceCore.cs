/*
 * Seeds the catalogue of asset change kinds and brings the accounting mode of every RadekZapujcky
 * with a Produkt to its default, through static methods that share no state. NaplnDruhyZmenMajetku
 * builds 34 DruhZmenyMajetku objects inside one DatovyProstor and persists them with a single Save
 * call. If that save reports failure, it logs the exception held by the space and rethrows it. The
 * parameterless DoplnZpusobUctovaniRadkuZapujcky opens a session from SupervisorCore and hands it
 * to the overload with progress display switched on, so the overload never takes its early return.
 * The overload walks every RadekZapujcky that has a Produkt and resets any row whose
 * ZpusobUctovaniRadku differs from that row's default, committing in batches of 1000 changed rows
 * and rolling back only the open batch on failure.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{

    /// <summary>
    /// Skriptovani c# provadene pri reinstalaci/aktualizaci KU (klasik.up)
    /// </summary>
    public class BLReinstalaceCore
    {

        /// <summary>
        /// Se pridava i u FW azura ze 08/2020, kde nejdrive inic KM plnil cislovnik zmen a vazbu (vcetne DruhuZmenZpusobuLikvidace)
        /// </summary>
        [GodFunction]
        public static void NaplnDruhyZmenMajetku()
        {
            // Every record below is created against this one DatovyProstor and none is saved on
            // its own, so the change kinds reach storage only through the prostor.Save call at the
            // end. The using block disposes prostor both after a successful save and when the
            // failure path throws. Nothing here reads existing records or looks up a Kod before
            // creating it, so each call constructs all 34 objects anew.
            using (DatovyProstor prostor = new DatovyProstor())
            {
                // Entries 01 to 19 are the only ones with JeZarazeni true, and each of them has
                // JeVyrazeni false. Entry 01 pairs Neuctovat = true with Žádná_modifikace on both
                // the MD and Dal sides, the same combination every Neuctovat = true entry in this
                // method uses, while still recording Pořízení as both the accounting and the tax
                // amount kind.
                DruhZmenyMajetku d1 = new DruhZmenyMajetku(prostor);
                // Every Kod here is a two-character string with a leading zero where needed, so
                // ordering by the string matches the numeric order of these codes, for example
                // "03" before "10".
                d1.Kod = "01";
                d1.Nazev = "Počáteční stav pořízení";
                d1.OznaceniCastka = "Cena pořízení";
                d1.OznaceniDatum = "Datum zařazení";
                d1.JeZarazeni = true;
                d1.JeVyrazeni = false;
                d1.JeZmenaUmisteni = true;
                d1.Neuctovat = true;
                d1.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d1.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d1.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d1.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                // Entry 02 differs from 01 only in its name and in DruhZmenyUcetni, which is Žádné
                // while DruhZmenyDanovy stays Pořízení, so its amount counts on the tax side
                // alone.
                DruhZmenyMajetku d2 = new DruhZmenyMajetku(prostor);
                d2.Kod = "02";
                d2.Nazev = "Poč.stav - korekce daňové ceny";
                d2.OznaceniCastka = "Cena pořízení";
                d2.OznaceniDatum = "Datum zařazení";
                d2.JeZarazeni = true;
                d2.JeVyrazeni = false;
                d2.JeZmenaUmisteni = true;
                d2.Neuctovat = true;
                d2.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d2.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d2.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d2.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                // Entry 03 matches 01 except for its name and for OznaceniDatum, which is "Datum
                // oddělení"; Oddělení entries recur at 33, 83 and 93 for the improvement, tax
                // depreciation and accounting depreciation amount kinds.
                DruhZmenyMajetku d3 = new DruhZmenyMajetku(prostor);
                d3.Kod = "03";
                d3.Nazev = "Oddělení - cena pořízení";
                d3.OznaceniCastka = "Cena pořízení";
                d3.OznaceniDatum = "Datum oddělení";
                d3.JeZarazeni = true;
                d3.JeVyrazeni = false;
                d3.JeZmenaUmisteni = true;
                d3.Neuctovat = true;
                d3.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d3.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d3.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d3.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                // Entries 10 to 17 and 19 share one template: Neuctovat false, Účet_majetku on the
                // MD side, Účet_pořízení on the Dal side, JeZmenaUmisteni true, and Pořízení for
                // both amount kinds. Only Kod and Nazev vary among them, so a change to that
                // template has to be repeated in each of those nine blocks.
                DruhZmenyMajetku d10 = new DruhZmenyMajetku(prostor);
                d10.Kod = "10";
                d10.Nazev = "Nákup nového majetku";
                d10.OznaceniCastka = "Cena pořízení";
                d10.OznaceniDatum = "Datum zařazení";
                d10.JeZarazeni = true;
                d10.JeVyrazeni = false;
                d10.JeZmenaUmisteni = true;
                d10.Neuctovat = false;
                d10.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d10.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d10.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d10.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d11 = new DruhZmenyMajetku(prostor);
                d11.Kod = "11";
                d11.Nazev = "Nákup staršího majetku";
                d11.OznaceniCastka = "Cena pořízení";
                d11.OznaceniDatum = "Datum zařazení";
                d11.JeZarazeni = true;
                d11.JeVyrazeni = false;
                d11.JeZmenaUmisteni = true;
                d11.Neuctovat = false;
                d11.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d11.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d11.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d11.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d12 = new DruhZmenyMajetku(prostor);
                d12.Kod = "12";
                d12.Nazev = "Výroba ve vlastní režii";
                d12.OznaceniCastka = "Cena pořízení";
                d12.OznaceniDatum = "Datum zařazení";
                d12.JeZarazeni = true;
                d12.JeVyrazeni = false;
                d12.JeZmenaUmisteni = true;
                d12.Neuctovat = false;
                d12.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d12.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d12.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d12.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d13 = new DruhZmenyMajetku(prostor);
                d13.Kod = "13";
                d13.Nazev = "Zařazení zvířat do stáda";
                d13.OznaceniCastka = "Cena pořízení";
                d13.OznaceniDatum = "Datum zařazení";
                d13.JeZarazeni = true;
                d13.JeVyrazeni = false;
                d13.JeZmenaUmisteni = true;
                d13.Neuctovat = false;
                d13.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d13.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d13.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d13.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d14 = new DruhZmenyMajetku(prostor);
                d14.Kod = "14";
                d14.Nazev = "Nájem, finanční leasing";
                d14.OznaceniCastka = "Cena pořízení";
                d14.OznaceniDatum = "Datum zařazení";
                d14.JeZarazeni = true;
                d14.JeVyrazeni = false;
                d14.JeZmenaUmisteni = true;
                d14.Neuctovat = false;
                d14.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d14.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d14.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d14.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d15 = new DruhZmenyMajetku(prostor);
                d15.Kod = "15";
                d15.Nazev = "Bezúplatné nabytí";
                d15.OznaceniCastka = "Cena pořízení";
                d15.OznaceniDatum = "Datum zařazení";
                d15.JeZarazeni = true;
                d15.JeVyrazeni = false;
                d15.JeZmenaUmisteni = true;
                d15.Neuctovat = false;
                d15.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d15.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d15.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d15.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d16 = new DruhZmenyMajetku(prostor);
                d16.Kod = "16";
                d16.Nazev = "Převod z osobního užívání";
                d16.OznaceniCastka = "Cena pořízení";
                d16.OznaceniDatum = "Datum zařazení";
                d16.JeZarazeni = true;
                d16.JeVyrazeni = false;
                d16.JeZmenaUmisteni = true;
                d16.Neuctovat = false;
                d16.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d16.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d16.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d16.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d17 = new DruhZmenyMajetku(prostor);
                d17.Kod = "17";
                d17.Nazev = "Korekce pořizovací ceny v 1.roce";
                d17.OznaceniCastka = "Cena pořízení";
                d17.OznaceniDatum = "Datum zařazení";
                d17.JeZarazeni = true;
                d17.JeVyrazeni = false;
                d17.JeZmenaUmisteni = true;
                d17.Neuctovat = false;
                d17.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d17.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d17.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d17.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                // Entry 18 is the one entry with JeZarazeni true whose JeZmenaUmisteni is false;
                // otherwise it mirrors 02, with Neuctovat true, no account modification, and
                // Pořízení only as DruhZmenyDanovy.
                DruhZmenyMajetku d18 = new DruhZmenyMajetku(prostor);
                d18.Kod = "18";
                d18.Nazev = "Korekce daňové ceny pořízení";
                d18.OznaceniCastka = "Cena pořízení";
                d18.OznaceniDatum = "Datum zařazení";
                d18.JeZarazeni = true;
                d18.JeVyrazeni = false;
                d18.JeZmenaUmisteni = false;
                d18.Neuctovat = true;
                d18.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d18.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d18.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d18.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                DruhZmenyMajetku d19 = new DruhZmenyMajetku(prostor);
                d19.Kod = "19";
                d19.Nazev = "Jiné pořízení";
                d19.OznaceniCastka = "Cena pořízení";
                d19.OznaceniDatum = "Datum zařazení";
                d19.JeZarazeni = true;
                d19.JeVyrazeni = false;
                d19.JeZmenaUmisteni = true;
                d19.Neuctovat = false;
                d19.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d19.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d19.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení;
                d19.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení;

                // Entries 30 to 33 switch OznaceniCastka and OznaceniDatum to the improvement
                // labels, set JeZarazeni, JeVyrazeni and JeZmenaUmisteni all to false, and use
                // Technické_zhodnocení for both amount kinds. Entries 30 and 32 take the same MD
                // and Dal accounts as entries 10 to 19.
                DruhZmenyMajetku d30 = new DruhZmenyMajetku(prostor);
                d30.Kod = "30";
                d30.Nazev = "Technické zhodnocení";
                d30.OznaceniCastka = "Cena zhodnocení";
                d30.OznaceniDatum = "Datum zhodnocení";
                d30.JeZarazeni = false;
                d30.JeVyrazeni = false;
                d30.JeZmenaUmisteni = false;
                d30.Neuctovat = false;
                d30.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d30.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d30.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Technické_zhodnocení;
                d30.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Technické_zhodnocení;

                // Entries 31 and 33 are the Neuctovat = true variants of the improvement group:
                // neither side gets an account modification, while both amount kinds stay
                // Technické_zhodnocení.
                DruhZmenyMajetku d31 = new DruhZmenyMajetku(prostor);
                d31.Kod = "31";
                d31.Nazev = "Počáteční stav tech. zhodnocení";
                d31.OznaceniCastka = "Cena zhodnocení";
                d31.OznaceniDatum = "Datum zhodnocení";
                d31.JeZarazeni = false;
                d31.JeVyrazeni = false;
                d31.JeZmenaUmisteni = false;
                d31.Neuctovat = true;
                d31.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d31.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d31.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Technické_zhodnocení;
                d31.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Technické_zhodnocení;

                DruhZmenyMajetku d32 = new DruhZmenyMajetku(prostor);
                d32.Kod = "32";
                d32.Nazev = "Technické zhodnocení při pořízení";
                d32.OznaceniCastka = "Cena zhodnocení";
                d32.OznaceniDatum = "Datum zhodnocení";
                d32.JeZarazeni = false;
                d32.JeVyrazeni = false;
                d32.JeZmenaUmisteni = false;
                d32.Neuctovat = false;
                d32.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_majetku;
                d32.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_pořízení;
                d32.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Technické_zhodnocení;
                d32.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Technické_zhodnocení;

                DruhZmenyMajetku d33 = new DruhZmenyMajetku(prostor);
                d33.Kod = "33";
                d33.Nazev = "Oddělení - tech. zhodnocení";
                d33.OznaceniCastka = "Cena zhodnocení";
                d33.OznaceniDatum = "Datum zhodnocení";
                d33.JeZarazeni = false;
                d33.JeVyrazeni = false;
                d33.JeZmenaUmisteni = false;
                d33.Neuctovat = true;
                d33.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d33.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d33.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Technické_zhodnocení;
                d33.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Technické_zhodnocení;

                // Entry 49 is the only one whose JeZmenaUmisteni is true while JeZarazeni and
                // JeVyrazeni are both false. It is also the only one with Žádné as both the
                // accounting and the tax amount kind.
                DruhZmenyMajetku d49 = new DruhZmenyMajetku(prostor);
                d49.Kod = "49";
                d49.Nazev = "Změna umístění";
                d49.OznaceniCastka = "";
                d49.OznaceniDatum = "Datum změny";
                d49.JeZarazeni = false;
                d49.JeVyrazeni = false;
                d49.JeZmenaUmisteni = true;
                d49.Neuctovat = true;
                d49.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d49.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d49.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d49.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                // Entries 50 to 53, 55, 56 and 59 share one template: JeVyrazeni true, Neuctovat
                // false, no MD modification, Účet_opravky on the Dal side, Vyřazení_cena_zůstatku
                // as the accounting amount kind and Žádné as the tax kind. No entry with code 54
                // is created.
                DruhZmenyMajetku d50 = new DruhZmenyMajetku(prostor);
                d50.Kod = "50";
                d50.Nazev = "Prodej";
                d50.OznaceniCastka = "Zůstatková cena účetní";
                d50.OznaceniDatum = "Datum vyřazení";
                d50.JeZarazeni = false;
                d50.JeVyrazeni = true;
                d50.JeZmenaUmisteni = false;
                d50.Neuctovat = false;
                d50.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d50.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d50.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d50.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d51 = new DruhZmenyMajetku(prostor);
                d51.Kod = "51";
                d51.Nazev = "Likvidace";
                d51.OznaceniCastka = "Zůstatková cena účetní";
                d51.OznaceniDatum = "Datum vyřazení";
                d51.JeZarazeni = false;
                d51.JeVyrazeni = true;
                d51.JeZmenaUmisteni = false;
                d51.Neuctovat = false;
                d51.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d51.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d51.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d51.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d52 = new DruhZmenyMajetku(prostor);
                d52.Kod = "52";
                d52.Nazev = "Manko, škoda";
                d52.OznaceniCastka = "Zůstatková cena účetní";
                d52.OznaceniDatum = "Datum vyřazení";
                d52.JeZarazeni = false;
                d52.JeVyrazeni = true;
                d52.JeZmenaUmisteni = false;
                d52.Neuctovat = false;
                d52.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d52.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d52.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d52.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d53 = new DruhZmenyMajetku(prostor);
                d53.Kod = "53";
                d53.Nazev = "Darování";
                d53.OznaceniCastka = "Zůstatková cena účetní";
                d53.OznaceniDatum = "Datum vyřazení";
                d53.JeZarazeni = false;
                d53.JeVyrazeni = true;
                d53.JeZmenaUmisteni = false;
                d53.Neuctovat = false;
                d53.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d53.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d53.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d53.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d55 = new DruhZmenyMajetku(prostor);
                d55.Kod = "55";
                d55.Nazev = "Bezúplatný převod";
                d55.OznaceniCastka = "Zůstatková cena účetní";
                d55.OznaceniDatum = "Datum vyřazení";
                d55.JeZarazeni = false;
                d55.JeVyrazeni = true;
                d55.JeZmenaUmisteni = false;
                d55.Neuctovat = false;
                d55.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d55.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d55.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d55.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d56 = new DruhZmenyMajetku(prostor);
                d56.Kod = "56";
                d56.Nazev = "Převod do osobního užívání";
                d56.OznaceniCastka = "Zůstatková cena účetní";
                d56.OznaceniDatum = "Datum vyřazení";
                d56.JeZarazeni = false;
                d56.JeVyrazeni = true;
                d56.JeZmenaUmisteni = false;
                d56.Neuctovat = false;
                d56.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d56.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d56.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d56.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                //neobsazeno od aplexu	d57
                //neobsazeno od aplexu	d58
                DruhZmenyMajetku d59 = new DruhZmenyMajetku(prostor);
                d59.Kod = "59";
                d59.Nazev = "Jiné vyřazení";
                d59.OznaceniCastka = "Zůstatková cena účetní";
                d59.OznaceniDatum = "Datum vyřazení";
                d59.JeZarazeni = false;
                d59.JeVyrazeni = true;
                d59.JeZmenaUmisteni = false;
                d59.Neuctovat = false;
                d59.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d59.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d59.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;
                d59.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                // Entry 69 is the only one with Účet_opravky as its MD modification and the only
                // one with Účet_majetku as its Dal modification. It carries Vyřazení_vstupní_cena
                // as both amount kinds.
                DruhZmenyMajetku d69 = new DruhZmenyMajetku(prostor);
                d69.Kod = "69";
                d69.Nazev = "Vyřazení - vstupní cena";
                d69.OznaceniCastka = "Vstupní cena";
                d69.OznaceniDatum = "Datum vyřazení";
                d69.JeZarazeni = false;
                d69.JeVyrazeni = true;
                d69.JeZmenaUmisteni = false;
                d69.Neuctovat = false;
                d69.ModifikaceMD = ModifikaceUctuMajetekEnum.Účet_opravky;
                d69.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_majetku;
                d69.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Vyřazení_vstupní_cena;
                d69.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Vyřazení_vstupní_cena;

                // Entry 70 reverses the amount kinds of the 50 to 59 template, with Žádné as the
                // accounting kind and Vyřazení_cena_zůstatku as the tax kind. Like every other
                // Neuctovat = true entry, it has no account modification.
                DruhZmenyMajetku d70 = new DruhZmenyMajetku(prostor);
                d70.Kod = "70";
                d70.Nazev = "Vyřazení - daňové";
                d70.OznaceniCastka = "Zůstatková cena daňová";
                d70.OznaceniDatum = "Datum vyřazení";
                d70.JeZarazeni = false;
                d70.JeVyrazeni = true;
                d70.JeZmenaUmisteni = false;
                d70.Neuctovat = true;
                d70.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d70.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d70.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d70.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku;

                // Entries 81, 82, 83 and 89 record Odpis only as DruhZmenyDanovy, with Neuctovat
                // true. Entries 91 and 93 mirror them with Odpis only as DruhZmenyUcetni.
                DruhZmenyMajetku d81 = new DruhZmenyMajetku(prostor);
                d81.Kod = "81";
                d81.Nazev = "Počáteční stav daň. odpis";
                d81.OznaceniCastka = "Odpis daňový";
                d81.OznaceniDatum = "Datum posl. odpisu";
                d81.JeZarazeni = false;
                d81.JeVyrazeni = false;
                d81.JeZmenaUmisteni = false;
                d81.Neuctovat = true;
                d81.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d81.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d81.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d81.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Odpis;

                DruhZmenyMajetku d82 = new DruhZmenyMajetku(prostor);
                d82.Kod = "82";
                d82.Nazev = "Daňový odpis při pořízení";
                d82.OznaceniCastka = "Odpis daňový";
                d82.OznaceniDatum = "Datum posl. odpisu";
                d82.JeZarazeni = false;
                d82.JeVyrazeni = false;
                d82.JeZmenaUmisteni = false;
                d82.Neuctovat = true;
                d82.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d82.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d82.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d82.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Odpis;

                DruhZmenyMajetku d83 = new DruhZmenyMajetku(prostor);
                d83.Kod = "83";
                d83.Nazev = "Oddělení - daňový odpis";
                d83.OznaceniCastka = "Odpis daňový";
                d83.OznaceniDatum = "Datum oddělení";
                d83.JeZarazeni = false;
                d83.JeVyrazeni = false;
                d83.JeZmenaUmisteni = false;
                d83.Neuctovat = true;
                d83.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d83.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d83.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d83.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Odpis;

                DruhZmenyMajetku d89 = new DruhZmenyMajetku(prostor);
                d89.Kod = "89";
                d89.Nazev = "Daňový odpis";
                d89.OznaceniCastka = "Odpis daňový";
                d89.OznaceniDatum = "Datum odpisu";
                d89.JeZarazeni = false;
                d89.JeVyrazeni = false;
                d89.JeZmenaUmisteni = false;
                d89.Neuctovat = true;
                d89.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d89.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d89.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné;
                d89.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Odpis;

                DruhZmenyMajetku d91 = new DruhZmenyMajetku(prostor);
                d91.Kod = "91";
                d91.Nazev = "Počáteční stav účetní odpis";
                d91.OznaceniCastka = "Odpis účetní celkem";
                d91.OznaceniDatum = "Datum posl. odpisu";
                d91.JeZarazeni = false;
                d91.JeVyrazeni = false;
                d91.JeZmenaUmisteni = false;
                d91.Neuctovat = true;
                d91.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d91.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d91.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Odpis;
                d91.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                DruhZmenyMajetku d93 = new DruhZmenyMajetku(prostor);
                d93.Kod = "93";
                d93.Nazev = "Oddělení - účetní odpis";
                d93.OznaceniCastka = "Odpis účetní";
                d93.OznaceniDatum = "Datum posl. odpisu";
                d93.JeZarazeni = false;
                d93.JeVyrazeni = false;
                d93.JeZmenaUmisteni = false;
                d93.Neuctovat = true;
                d93.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d93.ModifikaceDal = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d93.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Odpis;
                d93.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                // Entry 99 is the only one from 81 upward with Neuctovat false. It modifies only
                // the Dal side, to Účet_opravky, the same Dal setting that entries 50 to 59 use.
                DruhZmenyMajetku d99 = new DruhZmenyMajetku(prostor);
                d99.Kod = "99";
                d99.Nazev = "Účetní odpis";
                d99.OznaceniCastka = "Účetní odpis";
                d99.OznaceniDatum = "Datum odpisu";
                d99.JeZarazeni = false;
                d99.JeVyrazeni = false;
                d99.JeZmenaUmisteni = false;
                d99.Neuctovat = false;
                d99.ModifikaceMD = ModifikaceUctuMajetekEnum.Žádná_modifikace;
                d99.ModifikaceDal = ModifikaceUctuMajetekEnum.Účet_opravky;
                d99.DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Odpis;
                d99.DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Žádné;

                // This path treats a false return from Save as failure and reads the cause from
                // prostor.Exception afterwards. All 34 objects go through this one call, so this
                // is the only point where storage of the catalogue is attempted.
                if (!prostor.Save(true))
                {
                    // The failure is logged with severity Chyba before the throw, so it is
                    // recorded even if a caller catches and ignores the exception.
                    SupervisorCore.LogException(prostor.Exception, LogSeverityEnum.Chyba);
                    // Throwing the stored exception object with throw starts its stack trace at
                    // this line. The using block still disposes prostor on the way out.
                    throw prostor.Exception;
                }
            }
        }

        /// <summary>
        /// Doplni zpusob uctovani radku zapujcky na "dny" pro radky u kterech je prazdna hodnota (typicky po zadani 24/06)
        /// </summary>
        [GodFunction()]
        public static int DoplnZpusobUctovaniRadkuZapujcky()
        {
            // The session comes from SupervisorCore and is disposed as soon as the overload
            // returns or throws. Passing tichy = false turns on the wait window and makes the
            // early-return condition in the overload false, so this entry point always goes on to
            // scan the rows. Its return value is the overload's row count unchanged.
            using (Session session = SupervisorCore.GetSession())
            {
                return DoplnZpusobUctovaniRadkuZapujcky(session, false);
            }
        }

        /// <summary>
        /// Doplni zpusob uctovani radku zapujcky na "dny" pro radky u kterych je prazdna hodnota (stary zaznam z doby kdy "dny" nebylo k dispozici).
        /// Vrati počet zaznamu ktere doplnil, pokud je tichy = false doplneni se zobrazi v okne wait.
        /// </summary>
        public static int DoplnZpusobUctovaniRadkuZapujcky(Session session, bool tichy = true)
        {
            // count is incremented for every loaded row, whether or not the row changes. It is the
            // value returned, and with tichy false it is the first number in the progress text.
            int count = 0;
            // countCommit counts only rows actually changed since the last commit, and it alone
            // decides when a batch is committed.
            int countCommit = 0;
            // jeRozpracDatDilek tracks whether a transaction begun here is open, so the catch
            // block rolls back only when there is one.
            bool jeRozpracDatDilek = false;
            try
            {
                //pokud jiz doslo k doplneni, nemusime doplnovat - i pro rychlost
                if (session.Query<RadekZapujcky>().Where(x => x.ZpusobUctovaniRadku != ZpusobUctovaniRadkuZapujckyEnum.Dny).Any() && tichy)
                    return 0;

                // The early return above happens only when tichy is true and at least one row has
                // a ZpusobUctovaniRadku other than Dny. It returns 0 before any transaction is
                // opened and without touching the wait window. Because Any() is the left operand
                // of &&, that query runs even when tichy is false.
                session.BeginTransaction(); //start transakce
                jeRozpracDatDilek = true;

                // Rows without a Produkt are not loaded, so they are neither changed nor counted.
                // ToList fills the whole list before the loop, so saving rows inside the loop
                // cannot disturb the enumeration, and pocRadky stays fixed for the progress text.
                var radky = session.Query<RadekZapujcky>().Where(x => x.Produkt != null).ToList();
                int pocRadky = radky.Count;
                foreach (RadekZapujcky radek in radky)
                {
                    count++;
                    // DejVychoziZpusobUctovaniRadku supplies the row's own default. Any value that
                    // differs from it is overwritten, not only an empty one, and rows already at
                    // the default are skipped without a Save.
                    var vychoziZpusob = radek.DejVychoziZpusobUctovaniRadku();
                    if (radek.ZpusobUctovaniRadku != vychoziZpusob)
                    {
                        radek.ZpusobUctovaniRadku = vychoziZpusob;
                        // The change joins the currently open transaction and is committed with
                        // its batch, either at the next 1000-row commit or at the final commit
                        // after the loop.
                        radek.Save();
                        countCommit++;

                        //commitujeme pro potencialne velky pocet - pro rychlost a potencialne max/v RDBMS (kvuli datum a cas v transakci -> radek.Save())
                        if (countCommit >= 1000)
                        {
                            // Batches close after 1000 changed rows. For example, with 2500
                            // changed rows, commits happen after the 1000th and 2000th change, and
                            // the remaining 500 are committed after the loop. A failure later in
                            // the run rolls back only the open batch, and earlier batches stay
                            // committed.
                            session.CommitTransaction();
                            // The flag is cleared between the commit and the next
                            // BeginTransaction, so if starting the new transaction throws, the
                            // catch does not try to roll back a transaction that is not open.
                            jeRozpracDatDilek = false;
                            countCommit = 0;

                            session.BeginTransaction(); //start transakce
                            jeRozpracDatDilek = true;
                        }
                    }

                    if (!tichy)
                    {
                        // Progress is shown as count over pocRadky, for example 37/1200, once for
                        // each loaded row, including rows that needed no change.
                        SupervisorCore.ShowWaitWindow($"{count}/{pocRadky}", null);
                    }
                }

                // The final commit covers whatever changed since the last batch commit, which may
                // be no rows at all when the total of changed rows is a multiple of 1000 or zero.
                session.CommitTransaction();
                jeRozpracDatDilek = false;
            }
            catch
            {
                // The rollback runs only while a transaction is open. A failure in the Any query
                // before the first BeginTransaction, or between a commit and the next begin, is
                // rethrown without a rollback.
                if (jeRozpracDatDilek)
                {
                    session.RollbackTransaction();
                }
                // The bare throw rethrows the caught exception with its original stack trace. The
                // HideWaitForm call below is therefore skipped on any failure.
                throw;
            }

            // This line is reached only when the loop and the final commit complete. It also runs
            // when tichy is true, when this method has shown no window.
            SupervisorCore.HideWaitForm();

            // The result is the number of rows with a Produkt that were examined, not the number
            // changed. For example, with 1200 loaded rows of which 300 differed from their
            // default, it returns 1200, and the early return gives 0.
            return count;
        }

    }
}
