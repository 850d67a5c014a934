using System.Collections.ObjectModel;
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[AXProxy(typeof(ZalohaDosla))]
public partial class ZalohaDoslaValidace : DokladValidace<ZalohaDosla> {
	public ZalohaDoslaValidace(AXSpace dataSpace) : base(dataSpace) {
		dataSpace.SavingExceptionOccured += dataSpace_SavingExceptionOccured;
	}

	public override void OnChanged(ZalohaDosla data, IAXObjectChangedEventArgs e) {
		base.OnChanged(data, e);
		//zpracovat prebrani editace dokladu
		if(e.BecomeEditable) {
			if(!data.IsNew) {
				// The VAT template rows are refilled on edit only for book-entered, approved tax
				// documents that are being edited from their own data space with write access.
				if(data.DatovyProstor.UrcujiciTypDatLogiky == typeof(ZalohaDosla) && !DataSpace.ReadOnly &&
				   data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH && data.Schvaleno && data.JeDanovyDoklad) {
					data.DoplnSablonuRadkuDPH();
					data.ForceObjectValidation();
				}
			}
			else {
				// A new document gets its own empty bank account, which the Subjekt handler later
				// fills in.
				data.BankovniUcet = new BankovniUcet(data.Session);
				data.DatumVystaveni = DateTime.Today;
			}
		}

		//reagovat na zmeny hodnot
		if(e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted) {
			if(e.PropertyName == "Subjekt" && data.Subjekt != null && data.BankovniUcet != null) {
				// Only the partner's first bank account is copied, and nothing is copied when the
				// partner has none. The document keeps its own BankovniUcet instance, and only its
				// fields are overwritten.
				var bankovniUcetPartnera = data.Subjekt.BankovniUcty.FirstOrDefault();
				if(bankovniUcetPartnera is not null) {
					data.BankovniUcet.Cislo = bankovniUcetPartnera.Cislo;
					data.BankovniUcet.KodBanky = bankovniUcetPartnera.KodBanky;
					data.BankovniUcet.Banka = bankovniUcetPartnera.Banka;
					data.BankovniUcet.IBAN = bankovniUcetPartnera.IBAN;
					data.BankovniUcet.BIC = bankovniUcetPartnera.BIC;
					data.BankovniUcet.ZverejnenVRegistruPlatcuDPH = bankovniUcetPartnera.ZverejnenVRegistruPlatcuDPH;
					// Reassigning the same account instance through null forces a change
					// notification for BankovniUcet, so bindings and validation see the copied
					// fields; setting it to itself directly would not raise a change.
					var tempBankovniUcet = data.BankovniUcet;
					data.BankovniUcet = null;
					data.BankovniUcet = tempBankovniUcet;
				}
			}

			if(e.PropertyName == "MistoPlneni") {
				if(data.Schvaleno) {
					if(data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH) {
						data.DoplnSablonuRadkuDPH();
						nastavMesicDPH(data);
					}
				}
			}

			if(e.PropertyName == "Schvaleno") {
				NastavSaldokonto(data, data.Schvaleno);
			}

			if(e.PropertyName == "Schvaleno" || e.PropertyName == "JeDanovyDoklad") {
				if(data.Schvaleno && data.JeDanovyDoklad)
					data.DoplnSablonuRadkuDPH();
				else {
					// Smazat všechny stávající řádky DPH.
					foreach(var radek in data.RadkyDPH.ToList())
						radek.Delete();
				}

				// The VAT rate is reset to the currency rate before recalculation. This change
				// also fires KurzDPH handling, which can recalculate the rows in national
				// currency.
				data.KurzDPH = data.KurzMeny;
				data.PrepoctiDPH();

				// Aktualizace DUZP podle stavu úhrady.
				if(data.PolozkaSalda == null || !data.PolozkaSalda.DatumUhrady.HasValue)
					data.DUZP = data.DatumPorizeni;
				else
					data.DUZP = data.PolozkaSalda.DatumUhrady.Value;
			}

			if(e.PropertyName == "VariabilniSymbol") {
				data.EvidencniCisloDD = data.VariabilniSymbol;
				if(data.PolozkaSalda != null) {
					data.PolozkaSalda.VariabilniSymbol = data.VariabilniSymbol;
				}
			}

			if(e.PropertyName == "DatumVystaveni") {
				// The due date is always set to 10 days after the issue date. For example, an
				// issue date of 1.3. gives a due date of 11.3.
				data.DatumSplatnosti = data.DatumVystaveni.AddDays(10);
				nastavMesicDPH(data);
			}

			if(e.PropertyName == "DUZP") {
				// Validations are suspended so that copying DUZP into Datum does not start a
				// separate validation pass in the middle of this change.
				SuspendValidations();
				data.Datum = data.DUZP;
				ResumeValidations();
				nastavMesicDPH(data);
			}

			if(e.PropertyName == "DatumPorizeni") {
				// The acquisition date overwrites both the issue date and DUZP. Each of those
				// changes fires its own handlers, including the due date.
				data.DatumVystaveni = data.DatumPorizeni;
				data.DUZP = data.DatumPorizeni;
				nastavMesicDPH(data);
			}

			if(e.PropertyName == "KurzDPH") {
				// Automaticky přepočítat kurz v m.j. daňových dokladů při změně kurzu DPH.
				// Kurz v m.j./CM u dokladů se nepřepočítává, k tomu má sloužit DUZP.
				if(!data.ManualniKorekceDPH) {
					foreach(RadekDPH radek in data.RadkyDPH) {
						radek.prepoctiNaNarodniMenu();
					}
				}
			}
		}

		// Validace a uložení dokladu do databáze.
		if(e.Reason == IAXObjectChangedReasonEnum.SaveProcessedOk && !data.IsDeleted) {
			if(e.PropertyName == null) {
				if(e.Error != null) return;

				// This runs on every successful save, not only when Schvaleno changes, so
				// documents loaded or copied already approved still get their ledger entry.
				NastavSaldokonto(data, data.Schvaleno);

				data.PrepoctiDPH();

				if(data.Schvaleno && data.JeDanovyDoklad) {
					// The save fails with an error when the VAT-derived total differs from the
					// document amount. This check runs only for approved tax documents.
					if(data.CastkaPredpis != data.Castka) {
						e.Error = "Nesouhlasí částky";
						return;
					}

					// ToList is needed because rows are deleted while iterating. A row with zero
					// base and zero total is removed, and each remaining row takes the VAT month,
					// tax ID, date and number from the document.
					foreach(RadekDPH radek in data.RadkyDPH.ToList()) {
						if(radek.ZakladCM == 0 && radek.CelkemCM == 0)
							radek.Delete();
						else {
							radek.MesicDPH = data.MesicDPH;
							radek.DIC = data.DIC;
							radek.Datum = data.DUZP;
							radek.EvidencniCisloDD = data.EvidencniCisloDD;
							radek.CekaNaSchvaleni = false;
						}
					}
				}
			}
		}
	}


	/// <summary>
	///  Nastavuje vlastnosti položky salda podle aktuálních hodnot na dokladu.
	///  Pokud existuje, pouze ji aktualizuje.
	///  Pokud ne a doklad je schválen, položku salda vytvoří.
	///  Pokud ne a doklad není schválen, žádná položka se nevytvoří.
	/// </summary>
	/// <remarks>
	///  Volá se z metody propertyChanged
	/// *************************************
	///  Pokud se vytvoří nová položka salda, je uložena už k volajícímu dokladu.
	/// *************************************
	///  Pokud se doklad mění a položku salda už má, tak se jen aktualizují její výchozí properties.
	///  Při uložení pak budou automaticky uloženy.
	/// *************************************
	///  Při smazání, nebo navrácení dokladu k dopracování je položka salda odstraněna, pokud byla nová.
	///  Pokud byla připojena k existující, je zde jen nastavena na null.
	///  V tom případě se odpojí od dokladu, ale nesmaže se. Ostatně by to stejně ani nešlo.
	///  Už je v databázi někde uložena a nemohla by se znovu odstranit.
	/// </remarks>
	private void NastavSaldokonto(ZalohaDosla fd, bool schvaleno) {
		// The ledger entry is never dropped and recreated while approved. A deleted entry that is
		// already stored stays linked to this document in the database.
		if(schvaleno) {
			if(fd.PolozkaSalda == null) {
				// Hledání saldokonta je potřeba zkusit vždy, když nemám připojené.

				// Doklady mohou
				// 1) -být nově zapisovány z kopie / ze šablony /
				// 2) -být načítány již v okamžiku změny na jinou hodnotu, než je výchozí pro property.
				//    Proto následující hledání nemůže testovat na IsDirty a vyžaduje tento IF

				// Toto je stejné80 pro všechny typy dokladů. Napřed se pokusí najít položku dokladu,
				// která je s dokladem spojená.
				if(!fd.IsNew)
					fd.PolozkaSalda = fd.Session.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Doklad.Oid == fd.Oid);

				// Pokud nebyla nalezena, vytvořím novou.
				// Vytvoří se vždy, protože je oblíbenou možností uživatele změnit původní doklad,
				// takže znovu zapsat doklad na potvrzenou předpisovou položku.
				// NENAVAZUJ vytvoření smazáním položky nebo jejím odpojením. Pokud ji zruším, zůstane mi
				// v paměti konkrétní instance, ale v databázi se zachová položka, která je stále nravážaná
				// právě na smazaný doklad a způsobí problémy při další editaci položky.
				if(fd.PolozkaSalda == null) fd.PolozkaSalda = new PolozkaSaldokonta(fd.Session) { Druh = DruhPolozkySaldaEnum.Poskytnuta_záloha };
			}

			// Navázání nebo aktualizace odpárované dvojice dokladu a položky saldokonta.

			var saldo = fd.PolozkaSalda;
			saldo.Doklad = fd;
			// The entry key is "O", then the accounting year, a dash and the document number. For
			// example, year 2024 and number 15 give "O2024-15".
			saldo.Polozka = String.Format("O{0}-{1}", fd.Rada.UcetniRok.Rok, fd.Cislo);
			saldo.Ucet = fd.UcetPohledavky;
			saldo.VariabilniSymbol = fd.VariabilniSymbol;
			saldo.KonstantniSymbol = fd.KonstantniSymbol;
			saldo.SpecifickySymbol = fd.SpecifickySymbol;
			saldo.DatumZapisu = fd.Datum;
			saldo.DatumSplatnosti = fd.DatumSplatnosti;
			saldo.Subjekt = fd.PravniSubjekt;
			saldo.NazevSubjektu = fd.PravniSubjektJmeno;
			saldo.CastkaPredpis = fd.CastkaPredpis;
			saldo.Mena = fd.Mena;
			// Dokud nebyla započtena uháda ani část zálohy, je v zápise kurz ze zálohy.
			// Následná schválení druhu potvrzeno neřešit, protože už pak bude vždy vyplněno.
			if(saldo.CastkaUhrazeno == 0)
				saldo.KurzMeny = fd.KurzMeny;
			saldo.ZpusobUhrady = fd.ZpusobUhrady;
			saldo.CisloBU = fd.BankovniUcet?.CisloBUKomplet;
			// A new account is created only when the entry has none, so the null check that
			// follows always passes.
			if(saldo.BankovniUcet == null) saldo.BankovniUcet = new BankovniUcet(saldo.Session);
			if(saldo.BankovniUcet != null) {
				saldo.BankovniUcet.IBAN = fd.BankovniUcet?.IBAN;
				saldo.BankovniUcet.BIC = fd.BankovniUcet?.BIC;
			}
			saldo.Text = fd.Popis;
		} else {
			// Mazání existující je důležité, nelze nechat "visící", ale neměla by se
			// archivovat. Například, když doklad ještě nebyl schválen, nedá se schválit,
			// protože nad ním, třeba na detailu saldokonta, už může vzniknout položka
			// a ta pak může zůstat nezústatována.
			if(fd.PolozkaSalda != null) {
				// Only an entry that was never saved is deleted. A stored entry is just detached
				// from the document, and its database row stays.
				if(fd.PolozkaSalda.IsNew)
					fd.PolozkaSalda.Delete();
				fd.PolozkaSalda = null;
			}
		}
	}

	private void nastavMesicDPH(ZalohaDosla zd) {
		if(zd.JeDanovyDoklad) {
			int mesic = 0;
			int rok = 0;

			//mesic a rok odvodit od DUZP
			mesic = zd.DUZP.Month;
			rok = zd.DUZP.Year;

			// The VAT month is looked up only when it differs from DUZP's month and year. If no
			// matching record exists, MesicDPH becomes null.
			if(zd.MesicDPH == null || zd.MesicDPH.Mesic != mesic || zd.MesicDPH.Rok != rok)
				zd.MesicDPH = zd.Session.Query<MesicDPH>().FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
		} else {
			zd.MesicDPH = null;
		}
	}



	public override void NastavHodnotyPodleSablony(ZalohaDosla data) {
		base.NastavHodnotyPodleSablony(data);

		// Speciální nastavení podle šablony.
		// Podmiňujeme přetypováním šablony na přesný typ, protože u některých logik šablony nemusí být nastavené
		// - V takových případech se přihoďte do výjimky, které moc nepomůže. Provoz to ale nenaruší.
		if(!(data.Sablona is SablonaZalohaDosla)) return;
		SablonaZalohaDosla sablona = (SablonaZalohaDosla)data.Sablona;

		if(sablona != null) {
			ZalohaDosla predchozi = (ZalohaDosla)data.PredchazejiciDoklad;

			if(sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
				data.Popis = sablona.PopisHodnota;
			else if(sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
				data.Popis = predchozi.Popis;

			if(sablona.KSVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
				data.KonstantniSymbol = sablona.KSHodnota;
			else if(sablona.KSVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
				data.KonstantniSymbol = predchozi.KonstantniSymbol;

			if(sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
				data.Mena = sablona.MenaHodnota;
			else if(sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
				data.Mena = predchozi.Mena;

			data.UcetPohledavky = sablona.UcetHodnota;

			// Setting Schvaleno here fires its change handler, which creates or removes the ledger
			// entry and the VAT rows.
			data.Schvaleno = sablona.SchvalenoHodnota;
		}
	}

	/// <summary>
	/// Properties added here are validated in addition to the base set.
	/// </summary>
	public override Collection<string> PropertiesToValidate {
		get {
			var propertiesToValidate = base.PropertiesToValidate;
			propertiesToValidate.Add("Schvaleno");
			propertiesToValidate.Add("JeDanovyDoklad");
			propertiesToValidate.Add("DUZP");
			propertiesToValidate.Add("CastkaPredpis");
			propertiesToValidate.Add("VariabilniSymbol");
			propertiesToValidate.Add("DatumVystaveni");
			propertiesToValidate.Add("DatumPorizeni");
			propertiesToValidate.Add("MistoPlneni");
			return propertiesToValidate;
		}
	}
}
