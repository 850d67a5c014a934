/*
 * Maps tasks to the forms that display them. The first overload switches on the task's Name and
 * builds the matching card, book, code-list or document form, usually passing the task to its
 * constructor. A null task or an unlisted name yields null. The second overload chooses by a data
 * type's simple name and the task kind, and covers only Ucet and ObjednavkaDosla.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class FormyAplikaceHelper 
	{
        /// <summary>
        /// The name must match one of the listed strings exactly, including case; for example, a
        /// task named "ciselnikZeme" gets FormCiselnik&lt;Zeme&gt;. Several names share one form
        /// class: knihaElektronickaAdresa, knihaKontakBase, knihaPostovniAdresa, knihaTelefon and
        /// knihaWebovaStranka all get KnihaKontaktuForm, and only the task passed in tells them
        /// apart.
        /// </summary>
        public static AXForm DejFormUlohy(Uloha uloha)
		{
			// The null-conditional operator sends a null task to the default branch, which returns
			// null instead of throwing.
			switch (uloha?.Name)
			{
				case "knihaAktivita": return new KnihaAktivitBaseForm<Aktivita>(uloha);
				case "kartaAXGUID": return new FormInformaceOObjektu(uloha);
				case "ciselnikBankovniUcet": return new FormCiselnik<BankovniUcet>(uloha);
				case "dokladDodaciList": return new FormDokladDodListu(uloha);
				case "knihaDodaciList": return new FormKnihaDodacichListu(uloha);
				case "knihaElektronickaAdresa": return new KnihaKontaktuForm(uloha);
				case "kartaEmailovaZprava": return new KartaAktivityForm<EmailovaZprava>(uloha);
				case "knihaEmailovaZprava": return new KnihaAktivityForm<EmailovaZprava>(uloha);
				case "dokladFakturaDosla": return new FormDokladFakturaDosla(uloha);
				case "knihaFakturaDosla": return new FormKnihaFakturDoslych(uloha);
				case "dokladFakturaVystavena": return new FormDokladFakturaVystavena(uloha);
				case "knihaFakturaVystavena": return new FormKnihaFakturVystavenych(uloha);
				case "kartaFirma": return new FormKartaFirmy(uloha);
				case "knihaFirma": return new AdresarSubjektuForm<Firma>(uloha);
				case "dokladInventuraZasob": return new FormDokladInventuraZasob(uloha);
				case "ciselnikJednotka": return new FormCiselnik<Jednotka>(uloha);
				case "ciselnikKategorieAktivity": return new FormCiselnik<KategorieAktivity>(uloha);
				case "knihaKontakBase": return new KnihaKontaktuForm(uloha);
				case "ciselnikMenu": return new FormCiselnik<Menu>(uloha);
				case "dokladNabidka": return new FormDokladNabidka(uloha);
				case "knihaNabidka": return new FormKnihaNabidek(uloha);
				case "ciselnikObchodniZastupce": return new FormCiselnik<ObchodniZastupce>(uloha);
				case "dokladObjednavkaVystavena": return new FormDokladObjednavkyVystavene(uloha);
				case "knihaOsoba": return new AdresarSubjektuForm<Osoba>(uloha);
				case "kartaOutlookSchemaSynchronizace": return new KartaOutlookSchematuSynchronizaceForm(uloha);
				case "knihaPobocka": return new AdresarSubjektuForm<Pobocka>(uloha);
				case "knihaPolozkaSaldokonta": return new KnihaSaldokontaForm(uloha);
				case "knihaPostovniAdresa": return new KnihaKontaktuForm(uloha);
				case "kartaPostovniZprava": return new KartaSynchronizovatelneAktivityvKalendariForm<PostovniZprava>(uloha);
				case "knihaPostovniZprava": return new KnihaAktivityForm<PostovniZprava>(uloha);
				case "kartaPoznamka": return new KartaAktivityForm<Poznamka>(uloha);
				case "kartaPracovniSmena": return new KartaSmeny(uloha);
				case "dokladPrevodka": return new FormDokladPrevodka(uloha);
				case "dokladPrijemka": return new FormDokladPrijemka(uloha);
				case "kartaProdukt": return new FormKartaProduktu(uloha);
				case "knihaProdukt": return new FormKatalogProduktu(uloha);
				case "kartaSchuzka": return new KartaSynchronizovatelneAktivityvKalendariForm<Schuzka>(uloha);
				case "knihaSchuzka": return new KnihaAktivitBaseForm<Schuzka>(uloha);
				case "ciselnikSklad": return new FormCiselnik<Sklad>(uloha);
				case "ciselnikSkupinaDPH": return new FormCiselnik<SkupinaDPH>(uloha);
				case "ciselnikSkupinaSlevy": return new FormCiselnik<SkupinaSlevy>(uloha);
				case "ciselnikStavZakazky": return new FormCiselnik<StavZakazky>(uloha);
				case "ciselnikStredisko": return new FormCiselnik<Stredisko>(uloha);
				case "knihaSubjekt": return new AdresarSubjektuForm<Subjekt>(uloha);
				case "knihaTelefon": return new KnihaKontaktuForm(uloha);
				case "kartaTelefonniHovor": return new KartaSynchronizovatelneAktivityvKalendariForm<TelefonniHovor>(uloha);
				case "knihaTelefonniHovor": return new KnihaAktivityForm<TelefonniHovor>(uloha);
				case "ciselnikTypSubjektu": return new FormCiselnik<TypSubjektu>(uloha);
				case "ciselnikTypZakazky": return new FormCiselnik<TypZakazky>(uloha);
				case "kartaUdalost": return new KartaSynchronizovatelneAktivityvKalendariForm<Udalost>(uloha);
				case "knihaUdalost": return new KnihaAktivityForm<Udalost>(uloha);
				case "kartaUkol": return new KartaAktivityForm<Ukol>(uloha);
				case "knihaUkol": return new KnihaAktivityForm<Ukol>(uloha);
				case "ciselnikUzivatel": return new FormCiselnik<Uzivatel>(uloha);
				case "dokladVydejka": return new FormDokladVydejka(uloha);
				case "knihaWebovaStranka": return new KnihaKontaktuForm(uloha);
				case "kartaZakazka": return new KartaZakazkyForm(uloha);
				case "dokladZalohaDosla": return new FormDokladZalohaDosla(uloha);
				case "dokladZalohaVystavena": return new FormDokladZalohaVystavena(uloha);
				case "ciselnikZeme": return new FormCiselnik<Zeme>(uloha);
				case "dokladBankovniDoklad": return new FormDokladBankovniDoklad(uloha);
				case "dokladPokladniDoklad": return new FormDokladPokladniDoklad(uloha);
				case "dokladPrikazKUhrade": return new FormDokladPrikazKUhrade(uloha);
				case "dokladVzajemnyZapocet": return new FormVzajemnyZapocet(uloha);
				case "dokladObecnyUcetniDoklad": return new FormObecnyDoklad(uloha);
				// These two DPH forms are built without the task, unlike every other case in this
				// switch.
				case "kartaPriznaniKDPH": return new FormKartaPriznaniDPH();
				case "kartaKontrolniHlaseniDPH": return new FormKartaKontrolniHlaseni();
                // Callers must expect null for any task whose name is not listed above.
                default: return null;
			}
		}

        /// <summary>
        /// The choice depends only on dataType.Name, the simple type name, so a type with the same
        /// name in another namespace also matches. A null dataType throws NullReferenceException at
        /// the switch.
        /// </summary>
        public static AXForm DejFormUlohy(TypUlohyEnum typ, Type dataType, Uloha uloha)
        {
	        switch (dataType.Name)
	        {
		        // Ucet has a form only as a book (Kniha); every other task kind returns null.
		        case nameof(Ucet):
			        if (typ == TypUlohyEnum.Kniha)
				        return new CiselnikUctuForm(uloha);
			        return null;
                // For ObjednavkaDosla, Kniha gets the book of received orders, and any other kind
                // gets the single-order document form. For example, typ Kniha gives
                // FormKnihaObjednavekDoslych.
                case nameof(ObjednavkaDosla):
                    if (typ == TypUlohyEnum.Kniha)
                        return new FormKnihaObjednavekDoslych(uloha);
                    return new FormDokladObjednavkyDosle(uloha);
	        }
	        // Data types other than Ucet and ObjednavkaDosla fall through to null.
	        return null;
        }
    }
}
