/*
 * Declares two enums: NumberInputEnum with two values and ObrazovkaEnum with seven.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

public enum NumberInputEnum
{
	pin,
	sleva
}

public enum ObrazovkaEnum
{
	Zakazka,
	Zakazky,
	Subjekty,
	KategorieProduktu,
	Produkty,
	Nastaveni,
	Produkt
}
