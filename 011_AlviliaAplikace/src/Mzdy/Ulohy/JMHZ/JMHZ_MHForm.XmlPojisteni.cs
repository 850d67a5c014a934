/*
 * Builds XML elements, in the JmhzFormNamespace, for the insurance section ("pojisteni"), the job
 * position and the employment progress of one month's form, reading the values from a
 * BezPriznakuDto. Each Vytvor method returns an XElement, or null when there is nothing to report;
 * LINQ to XML skips null content, so a null return leaves that element out of its parent.
 * VytvorPojisteniElement serves a regular month, taking its default period from the rok and mesic
 * fields, while VytvorPojisteniOdlozenyPrijemElement puts together the same pieces around a single
 * eldpObdobi block. ELDP records are chosen by DejEldpZaznamy, their assessment base is adjusted
 * by UpravVymerovaciZakladEldpPodleKontrol, and VytvorEldpElement writes each one. The methods
 * read the form and the rok/mesic fields and change no shared state.
 */
using System.Xml.Linq;
using Forms = Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Alvilia.Aplikace.Core;
using Font = System.Drawing.Font;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;

public partial class JMHZ_MHForm : Forms.FormSestavaTyp2<ZamestnanecMesic>
{
	private XElement VytvorPojisteniElement(BezPriznakuDto? formular, Boolean vcetneVymerovacihoZakladuParagraf5, Boolean vcetneSlevyZamestnavatele)
	{
		// The default period is the whole month. For mesic 2 of a leap year, AddMonths(1) gives
		// day 1 of month 3, and AddDays(-1) steps back to day 29 of month 2.
		DateTime vychoziPojisteniOd = new DateTime(rok, mesic, 1);
		DateTime vychoziPojisteniDo = vychoziPojisteniOd.AddMonths(1).AddDays(-1);
		// Each bound falls back on its own. If only PojisteniOd is filled in, the form's start
		// date is paired with the default month end.
		DateTime pojisteniOd = formular?.Pojisteni?.Trvani?.PojisteniOd ?? vychoziPojisteniOd;
		DateTime pojisteniDo = formular?.Pojisteni?.Trvani?.PojisteniDo ?? vychoziPojisteniDo;

		// Children are written in a fixed order. The two flags decide whether the paragraph 5 base
		// and the employer discount appear at all, and any optional builder that returns null is
		// simply omitted.
		return new XElement(JmhzFormNamespace + "pojisteni",
			new XElement(JmhzFormNamespace + "trvani",
				new XElement(JmhzFormNamespace + "pojisteniOd", NaDatum(pojisteniOd)),
				new XElement(JmhzFormNamespace + "pojisteniDo", NaDatum(pojisteniDo))),
			VytvorVymerovaciZakladElement(formular),
			vcetneVymerovacihoZakladuParagraf5 ? VytvorVymerovaciZakladParagraf5Element(formular) : null,
			new XElement(JmhzFormNamespace + "eldpSeznam", VytvorEldpElementy(formular, pojisteniOd, pojisteniDo)),
			VytvorPojisteniZamestnanecElement(formular),
			VytvorPojisteniZamestnavatelElement(formular),
			VytvorSlevaZamestnanceElement(formular),
			vcetneSlevyZamestnavatele ? VytvorSlevaZamestnavateleElement(formular) : null);
	}

	/// <summary>
	/// The element exists only when CastkaOdvodPojistneho has a value. Without it the whole
	/// vymerovaciZaklad block is dropped from pojisteni.
	/// </summary>
	private XElement? VytvorVymerovaciZakladElement(BezPriznakuDto? formular)
	{
		if (formular?.Pojisteni?.VymerovaciZaklad?.CastkaOdvodPojistneho == null)
			return null;

		return new XElement(JmhzFormNamespace + "vymerovaciZaklad",
			new XElement(JmhzFormNamespace + "castkaOdvodPojistneho", NaCeleKoruny(formular.Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho)));
	}

	/// <summary>
	/// Uses the same guard and the same amount as VytvorVymerovaciZakladElement. The base is
	/// repeated here under pismenoA instead of being computed separately.
	/// </summary>
	private XElement? VytvorVymerovaciZakladParagraf5Element(BezPriznakuDto? formular)
	{
		if (formular?.Pojisteni?.VymerovaciZaklad?.CastkaOdvodPojistneho == null)
			return null;

		// The null check above ensures that Value can be read here.
		Decimal castkaA = formular.Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho.Value;
		return new XElement(JmhzFormNamespace + "vymerovaciZakladParagraf5",
			new XElement(JmhzFormNamespace + "pismenoA", NaCeleKoruny(castkaA)));
	}

	/// <summary>
	/// Lazy iterator, so nothing runs until the parent XElement enumerates it. The day count and
	/// the base come from methods on the list, not on the record, so every record gets the same
	/// pair; both calls run again for each record. With no list, the count is 0 and the base is
	/// null.
	/// </summary>
	private IEnumerable<XElement> VytvorEldpElementy(BezPriznakuDto? formular, DateTime pojisteniOd, DateTime pojisteniDo)
	{
		foreach (EldpBezPriznakuDto eldp in DejEldpZaznamy(formular?.Pojisteni?.EldpSeznam))
			yield return VytvorEldpElement(eldp, formular?.Pojisteni?.EldpSeznam?.VytvorPocetDnu(pojisteniOd, pojisteniDo) ?? 0, formular?.Pojisteni?.EldpSeznam?.VytvorVymerovaciZaklad());
	}

	/// <summary>
	/// Priority order: a non-empty Eldp list with its null entries filtered out, then AktualniEldp
	/// on its own, then nothing. In the last case eldpSeznam is written empty.
	/// </summary>
	private IEnumerable<EldpBezPriznakuDto> DejEldpZaznamy(EldpSeznamBezPriznakuDto? seznam)
	{
		if (seznam?.Eldp != null && seznam.Eldp.Count > 0)
			return seznam.Eldp.Where(x => x != null)!;

		if (seznam?.AktualniEldp != null)
			return [seznam.AktualniEldp];

		return Enumerable.Empty<EldpBezPriznakuDto>();
	}

	private XElement VytvorEldpElement(EldpBezPriznakuDto? eldp, Int32 pocetDnuEldp, decimal? vymerovaciZakladEldp)
	{
		// The base is adjusted before any output is written, so a zeroed base still produces a
		// vymerovaciZaklad element with zero rather than omitting it.
		vymerovaciZakladEldp = UpravVymerovaciZakladEldpPodleKontrol(eldp, pocetDnuEldp, vymerovaciZakladEldp);

		var result = new XElement(JmhzFormNamespace + "eldp");

		// kod and the two validity dates are optional and are added only when present. pocetDnu is
		// always written, even when it is 0.
		if (!string.IsNullOrWhiteSpace(eldp?.Kod))
			result.Add(new XElement(JmhzFormNamespace + "kod", eldp.Kod));

		if (eldp?.PlatnostOd.HasValue == true)
			result.Add(new XElement(JmhzFormNamespace + "platnostOd", NaDatum(eldp.PlatnostOd.Value)));

		if (eldp?.PlatnostDo.HasValue == true)
			result.Add(new XElement(JmhzFormNamespace + "platnostDo", NaDatum(eldp.PlatnostDo.Value)));

		result.Add(new XElement(JmhzFormNamespace + "pocetDnu", pocetDnuEldp));

		if (vymerovaciZakladEldp.HasValue)
			result.Add(new XElement(JmhzFormNamespace + "vymerovaciZaklad", NaCeleKoruny(vymerovaciZakladEldp)));

		// The lifted comparison is false when VylouceneDny is null, so the block appears only for
		// a positive count. The detail children are added through the non-zero helper, so a total
		// can appear without any breakdown.
		if (eldp?.VylouceneDny > 0)
		{
			result.Add(new XElement(JmhzFormNamespace + "vylouceneDny",
				new XElement(JmhzFormNamespace + "vylouceneDobyCelkem", eldp.VylouceneDny.Value),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "docasNeschopnost", eldp?.VylouceneDnyDetail?.DocasNeschopnost),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "penezitaPomocMaterstvi", eldp?.VylouceneDnyDetail?.PenezitaPomocMaterstvi),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "osetrovaniClenaRodiny", eldp?.VylouceneDnyDetail?.OsetrovaniClenaRodiny),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "otcovska", eldp?.VylouceneDnyDetail?.Otcovska),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "vyloucenePar16", eldp?.VylouceneDnyDetail?.VyloucenePar16),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "vyloucenePar18", eldp?.VylouceneDnyDetail?.VyloucenePar18),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "omluvenaNepritomnost", eldp?.VylouceneDnyDetail?.OmluvenaNepritomnost),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "pracovniNeschopnost", eldp?.VylouceneDnyDetail?.PracovniNeschopnost),
				VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "vyplaceniDavek", eldp?.VylouceneDnyDetail?.VyplaceniDavek)));
		}

		// Works the same way as excluded days: only a positive OdecitaneDny adds the block, and
		// only its total is written.
		if (eldp?.OdecitaneDny > 0)
		{
			result.Add(new XElement(JmhzFormNamespace + "odecitaneDny",
				new XElement(JmhzFormNamespace + "odecitaneDobyCelkem", eldp.OdecitaneDny.Value)));
		}

		return result;
	}

	/// <summary>
	/// The base becomes zero when every day of the record is excluded, unless the code's second
	/// character is D. Example: pocetDnu 30 and VylouceneDny 30 with kod "1A" gives 0, while kod
	/// "1D" keeps the base. A null VylouceneDny never equals the count, so the base is kept. A
	/// missing base is returned unchanged.
	/// </summary>
	private decimal? UpravVymerovaciZakladEldpPodleKontrol(EldpBezPriznakuDto? eldp, Int32 pocetDnuEldp, decimal? vymerovaciZakladEldp)
	{
		if (!vymerovaciZakladEldp.HasValue)
			return vymerovaciZakladEldp;

		if (eldp?.VylouceneDny == pocetDnuEldp && !JeDruhaPoziceKoduEldp(eldp?.Kod, 'D'))
			return Decimal.Zero;

		return vymerovaciZakladEldp;
	}

	/// <summary>
	/// Trims the code and compares its second character case-insensitively. Codes shorter than two
	/// characters after trimming give false; " 1d " becomes "1d" and matches 'D'.
	/// </summary>
	private Boolean JeDruhaPoziceKoduEldp(String? kod, Char hodnota)
	{
		String? upraveno = kod?.Trim();
		return upraveno?.Length > 1 &&
		       Char.ToUpperInvariant(upraveno[1]) == Char.ToUpperInvariant(hodnota);
	}

	/// <summary>
	/// Omitted unless MaNenuloveCeleKoruny accepts the employee's social insurance amount. The
	/// employer variant below follows the same rule.
	/// </summary>
	private XElement? VytvorPojisteniZamestnanecElement(BezPriznakuDto? formular)
	{
		if (!MaNenuloveCeleKoruny(formular?.Pojisteni?.PojisteniZamestnanec?.SocialniPojisteni))
			return null;

		return new XElement(JmhzFormNamespace + "pojisteniZamestnanec",
			new XElement(JmhzFormNamespace + "socialniPojisteni", NaCeleKoruny(formular.Pojisteni.PojisteniZamestnanec.SocialniPojisteni)));
	}

	private XElement? VytvorPojisteniZamestnavatelElement(BezPriznakuDto? formular)
	{
		if (!MaNenuloveCeleKoruny(formular?.Pojisteni?.PojisteniZamestnavatel?.SocialniPojisteni))
			return null;

		return new XElement(JmhzFormNamespace + "pojisteniZamestnavatel",
			new XElement(JmhzFormNamespace + "socialniPojisteni", NaCeleKoruny(formular.Pojisteni.PojisteniZamestnavatel.SocialniPojisteni)));
	}

	/// <summary>
	/// Always emitted. The flag is true when MaNenuloveCeleKorunyAbs accepts VyseSlevy, and the
	/// nested element then carries the absolute value, so -500 is written as 500. The OvoZel flag
	/// is always false.
	/// </summary>
	private XElement VytvorSlevaZamestnanceElement(BezPriznakuDto? formular)
	{
		var slevaZamestnance = formular?.Pojisteni?.SlevaZamestnance;
		Boolean slevaEvidovana = MaNenuloveCeleKorunyAbs(slevaZamestnance?.VyseSlevy);

		return new XElement(JmhzFormNamespace + "slevaZamestnance",
			new XElement(JmhzFormNamespace + "slevaZamestnanceEvidovana", slevaEvidovana),
			slevaEvidovana
				? new XElement(JmhzFormNamespace + "slevaZamestnance",
					new XElement(JmhzFormNamespace + "vyseSlevy", NaCeleKoruny(Math.Abs(slevaZamestnance!.VyseSlevy!.Value))))
				: null,
			new XElement(JmhzFormNamespace + "slevaZamestnanceOvoZelEvidovana", false));
	}

	private XElement VytvorSlevaZamestnavateleElement(BezPriznakuDto? formular)
	{
		var slevaZamestnavatele = formular?.Pojisteni?.SlevaZamestnavatele;
		// Only an explicit true counts. A null discount, a null flag or false all produce just the
		// false flag.
		if (slevaZamestnavatele?.SlevaZamestnavateleEvidovana != true)
		{
			return new XElement(JmhzFormNamespace + "slevaZamestnavatele",
				new XElement(JmhzFormNamespace + "slevaZamestnavateleEvidovana", false));
		}

		// The reason is mapped to its XML value by DejDuvodUplatneniSlevyZamestnavateleXml.
		// pracovniDobaKratsi, at 2 decimals, is omitted when the helper finds no non-zero value.
		String duvodUplatneniXml = DejDuvodUplatneniSlevyZamestnavateleXml(slevaZamestnavatele.DuvodUplatneni);
		return new XElement(JmhzFormNamespace + "slevaZamestnavatele",
			new XElement(JmhzFormNamespace + "slevaZamestnavateleEvidovana", true),
			new XElement(JmhzFormNamespace + "slevaZamestnavateleRozpad",
				VytvorVolitelnyNenulovyDesetinneElement(
					JmhzFormNamespace + "pracovniDobaKratsi",
					slevaZamestnavatele.PracovniDobaKratsi,
					2),
				new XElement(JmhzFormNamespace + "duvodUplatneni", duvodUplatneniXml)));
	}

	/// <summary>
	/// Unlike the monthly variant, there is no trvani or eldpSeznam, and the paragraph 5 base and
	/// the employer discount are always included.
	/// </summary>
	private XElement VytvorPojisteniOdlozenyPrijemElement(BezPriznakuDto? formular)
	{
		return new XElement(JmhzFormNamespace + "pojisteni",
			VytvorVymerovaciZakladElement(formular),
			VytvorVymerovaciZakladParagraf5Element(formular),
			VytvorEldpObdobiOdlozenyPrijemElement(formular),
			VytvorPojisteniZamestnanecElement(formular),
			VytvorPojisteniZamestnavatelElement(formular),
			VytvorSlevaZamestnanceElement(formular),
			VytvorSlevaZamestnavateleElement(formular));
	}

	/// <summary>
	/// Returns null unless the trimmed code of the current ELDP has an uppercase 'P' as its second
	/// character. This check is case-sensitive, unlike JeDruhaPoziceKoduEldp, so "1p" yields null.
	/// </summary>
	private XElement? VytvorEldpObdobiOdlozenyPrijemElement(BezPriznakuDto? formular)
	{
		var aktualniEldp = formular?.Pojisteni?.EldpSeznam?.AktualniEldp;
		String? kodEldp = aktualniEldp?.Kod?.Trim();
		if (String.IsNullOrWhiteSpace(kodEldp) || kodEldp.Length < 2 || kodEldp[1] != 'P')
			return null;

		// Uses the record's own day count, defaulting to 0, and its own base, falling back to the
		// form's CastkaOdvodPojistneho. VytvorEldpElement then applies the same zeroing rule as
		// for a regular month.
		Int32 pocetDnu = aktualniEldp?.PocetDnu ?? 0;
		Decimal? vymerovaciZaklad = aktualniEldp?.VymerovaciZaklad ?? formular?.Pojisteni?.VymerovaciZaklad?.CastkaOdvodPojistneho;

		return new XElement(JmhzFormNamespace + "eldpObdobi",
			new XElement(JmhzFormNamespace + "obdobi",
				new XElement(JmhzFormNamespace + "mesic", mesic),
				new XElement(JmhzFormNamespace + "rok", rok),
				new XElement(JmhzFormNamespace + "eldpSeznam", VytvorEldpElement(aktualniEldp, pocetDnu, vymerovaciZaklad))));
	}

	/// <summary>
	/// Always emitted. Missing place values become empty strings, the state code becomes "CZ" and
	/// the flags become false. The fund values are passed to NaDesetinne at 2 decimals even when
	/// they are null.
	/// </summary>
	private XElement VytvorVykonavanaPoziceElement(BezPriznakuDto? formular)
	{
		return new XElement(JmhzFormNamespace + "vykonavanaPozice",
			new XElement(JmhzFormNamespace + "mistoVykonuPrace",
				new XElement(JmhzFormNamespace + "obec", formular?.VykonavanaPozice?.MistoVykonuPrace?.Obec ?? String.Empty),
				new XElement(JmhzFormNamespace + "kodObce", formular?.VykonavanaPozice?.MistoVykonuPrace?.KodObce ?? String.Empty),
				new XElement(JmhzFormNamespace + "kodStatu", formular?.VykonavanaPozice?.MistoVykonuPrace?.KodStatu ?? "CZ")),
			new XElement(JmhzFormNamespace + "uplatnujiPrispevekApz", formular?.VykonavanaPozice?.UplatnujiPrispevekApz ?? false),
			new XElement(JmhzFormNamespace + "funkcniPozitky", formular?.VykonavanaPozice?.FunkcniPozitky ?? false),
			new XElement(JmhzFormNamespace + "docasnePrideleniEvidovano", formular?.VykonavanaPozice?.DocasnePrideleniEvidovano ?? false),
			new XElement(JmhzFormNamespace + "fondPracovniDoby",
				new XElement(JmhzFormNamespace + "stanovenyFond", NaDesetinne(formular?.VykonavanaPozice?.FondPracovniDoby?.StanovenyFond, 2)),
				new XElement(JmhzFormNamespace + "sjednanyFond", NaDesetinne(formular?.VykonavanaPozice?.FondPracovniDoby?.SjednanyFond, 2)),
				new XElement(JmhzFormNamespace + "stanovenaTydenniDoba", NaDesetinne(formular?.VykonavanaPozice?.FondPracovniDoby?.StanovenaTydenniDoba, 2))));
	}

	private XElement VytvorPrubehZamestnaniElement(BezPriznakuDto? formular)
	{
		// Computed up front because the rozpad builder needs the same two values to decide whether
		// to emit anything.
		decimal odpracovaneHodinyPocet = formular?.PrubehZamestnani?.OdpracovaneHodiny?.Pocet ?? Decimal.Zero;
		decimal prescas = formular?.PrubehZamestnani?.OdpracovaneHodiny?.Rozpad?.Prescas ?? Decimal.Zero;

		return new XElement(JmhzFormNamespace + "prubehZamestnani",
			new XElement(JmhzFormNamespace + "odpracovaneDny",
				new XElement(JmhzFormNamespace + "dnyEvidencniStav", formular?.PrubehZamestnani?.OdpracovaneDny?.DnyEvidencniStav ?? 0),
				VytvorVolitelnyNenulovyCeleCisloElement(
					JmhzFormNamespace + "dnyOdpracovanePocet",
					formular?.PrubehZamestnani?.OdpracovaneDny?.DnyOdpracovanePocet)),
			new XElement(JmhzFormNamespace + "odpracovaneHodiny",
				new XElement(JmhzFormNamespace + "pocet", NaDesetinne(odpracovaneHodinyPocet, 3)),
				VytvorRozpadOdpracovanychHodinElement(formular, odpracovaneHodinyPocet, prescas)),
			VytvorNeodpracovaneHodinyElement(formular),
			VytvorPrekazkyVPraciElement(formular));
	}

	private XElement? VytvorRozpadOdpracovanychHodinElement(BezPriznakuDto? formular, decimal odpracovaneHodinyPocet, decimal prescas)
	{
		// Overtime counts only when both the total and the overtime are positive. With a total of
		// 160 and overtime of 8, and no risk data, rozpad holds only prescas.
		bool maPrescas = odpracovaneHodinyPocet > Decimal.Zero && prescas > Decimal.Zero;
		var riziko = formular?.PrubehZamestnani?.OdpracovaneHodiny?.Rozpad?.Riziko;
		// The pattern match is false when the risk data or its hours are null. Risky work also
		// needs a non-blank category, which is why the later null-forgiving uses hold.
		bool maRizikovaPraci = riziko?.HodinyOdpracovanePocet is > Decimal.Zero &&
		                       !String.IsNullOrWhiteSpace(riziko.KategorizaceRizika);

		// Returning null drops rozpad entirely, leaving odpracovaneHodiny with only pocet.
		if (!maPrescas && !maRizikovaPraci)
			return null;

		return new XElement(JmhzFormNamespace + "rozpad",
			maPrescas ? new XElement(JmhzFormNamespace + "prescas", NaDesetinne(prescas, 3)) : null,
			maRizikovaPraci
				? new XElement(JmhzFormNamespace + "riziko",
					new XElement(JmhzFormNamespace + "hodinyOdpracovanePocet", NaDesetinne(riziko!.HodinyOdpracovanePocet, 3)),
					new XElement(JmhzFormNamespace + "kategorizaceRizika", riziko.KategorizaceRizika!))
				: null);
	}

	/// <summary>
	/// Strips slashes and spaces, so "12 34/56" becomes "123456". Null, empty or blank input is
	/// returned unchanged.
	/// </summary>
	private String NormalizujRodneCisloProJmhz(String rodneCislo)
	{
		if (String.IsNullOrWhiteSpace(rodneCislo))
			return rodneCislo;

		return rodneCislo.Replace("/", String.Empty).Replace(" ", String.Empty);
	}

	private XElement? VytvorNeodpracovaneHodinyElement(BezPriznakuDto? formular)
	{
		var neodpracovane = formular?.PrubehZamestnani?.NeodpracovaneHodiny;
		// The element is dropped only when none of the six hour values passes MaNenuloveDesetinne
		// at 3 decimals.
		if (!MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracCelkem, 3) &&
		    !MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracNahrada, 3) &&
		    !MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracBezNahrady, 3) &&
		    !MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracNeschop, 3) &&
		    !MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracDovol, 3) &&
		    !MaNenuloveDesetinne(neodpracovane?.HodinyNeodpracOcr, 3))
		{
			return null;
		}

		// Once the block is present, the total is always written, even if it is the zero one; the
		// five breakdown values stay optional.
		return new XElement(JmhzFormNamespace + "neodpracovaneHodiny",
			new XElement(JmhzFormNamespace + "hodinyNeodpracCelkem", NaDesetinne(neodpracovane?.HodinyNeodpracCelkem, 3)),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "hodinyNeodpracNahrada", neodpracovane?.HodinyNeodpracNahrada, 3),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "hodinyNeodpracBezNahrady", neodpracovane?.HodinyNeodpracBezNahrady, 3),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "hodinyNeodpracNeschop", neodpracovane?.HodinyNeodpracNeschop, 3),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "hodinyNeodpracDovol", neodpracovane?.HodinyNeodpracDovol, 3),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "hodinyNeodpracOcr", neodpracovane?.HodinyNeodpracOcr, 3));
	}

	private XElement? VytvorPrekazkyVPraciElement(BezPriznakuDto? formular)
	{
		var prekazky = formular?.PrubehZamestnani?.PrekazkyVPraci;
		// Emitted when either the employee's or the employer's obstacle hours pass the check at 3
		// decimals. Each child is then written only if it is non-zero itself.
		if (!MaNenuloveDesetinne(prekazky?.PrekazkaZamestnanec, 3) &&
		    !MaNenuloveDesetinne(prekazky?.PrekazkaZamestnavatel, 3))
		{
			return null;
		}

		return new XElement(JmhzFormNamespace + "prekazkyVPraci",
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "prekazkaZamestnanec", prekazky?.PrekazkaZamestnanec, 3),
			VytvorVolitelnyNenulovyDesetinneElement(JmhzFormNamespace + "prekazkaZamestnavatel", prekazky?.PrekazkaZamestnavatel, 3));
	}
}
