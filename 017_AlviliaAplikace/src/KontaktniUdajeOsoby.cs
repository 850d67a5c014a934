using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Shared;

namespace Alvilia.Aplikace
{
    /// <summary>
    ///   Kontaktní údaje osoby vzhledem k odběrateli.
    ///   Soukromá vazba se preferuje, když je osoba sama odběratelem; jinak se bere VychoziVazba, nebo Soukromá, pokud Výchozí chybí.
    ///   Pokud zvolená vazba nemá telefon nebo email, bere se daný údaj z druhé vazby jako záloha.
    /// </summary>
    internal static class KontaktniUdajeOsoby
    {
        public static (string Telefon, string Email) Nacti(Osoba osoba, Subjekt odberatel)
        {
            // This is a reference comparison, so it only holds when the person is the very same
            // object as the customer.
            Boolean preferujSoukromou = osoba == odberatel;

            // When the preferred link is missing, the other one becomes primary. In that case the
            // fallback can be null or the same link.
            VazbaOsoby primarni = preferujSoukromou ? osoba.SoukromaVazba ?? osoba.VychoziVazba : osoba.VychoziVazba ?? osoba.SoukromaVazba;
            VazbaOsoby zaloha = preferujSoukromou ? osoba.VychoziVazba : osoba.SoukromaVazba;

            // Each value falls back on its own, so the phone can come from one link and the email
            // from the other.
            String tel = PrvniVyplneny(primarni?.Telefon1?.Cislo, zaloha?.Telefon1?.Cislo);
            String email = PrvniVyplneny(primarni?.Email?.Email, zaloha?.Email?.Email);

            return (tel, email);
        }

        static String PrvniVyplneny(String prvni, String druhy)
        {
            // A blank or whitespace first value gives the second value, which itself may be null.
            return String.IsNullOrWhiteSpace(prvni) ? druhy : prvni;
        }
    }
}
