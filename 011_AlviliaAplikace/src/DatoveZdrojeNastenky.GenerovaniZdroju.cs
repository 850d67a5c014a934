/*
 * Registers a fixed list of dashboard data sources by name and offers two image helpers: one adds
 * a type's metadata image to a caller-owned map under that type's data-info key, and the other
 * encodes an image as GIF bytes.
 */
namespace Alvilia.Aplikace;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

using Torravio.Framework;
using Torravio.Framework.Core;

using Torravio.Graphics;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;

using static Torravio.Framework.SupervisorCore;

public static partial class DatoveZdrojeNastenky
{
	/// <summary>
	/// This is static and shared by all callers, and it is a plain Dictionary, so concurrent writes
	/// need outside locking.
	/// </summary>
	public static Dictionary<string, object> Zdroje = new();

	public static void DejObrazek(Type proTyp, Dictionary<int, Image> images)
	{
		AXMetadata? metadata = GetMetadata(proTyp);
		if (metadata != null)
		{
			var image = metadata.GetImage();
			// Add throws if the key is already present, so calling this twice for one type fails;
			// a type without metadata leaves the map unchanged.
			images.Add(SupervisorKlasikCore.DejKlicDataInfa(proTyp), image);
		}
	}

	public static byte[] imageToByteArray(System.Drawing.Image imageIn)
	{
		using var ms = new MemoryStream();
		// GIF holds at most 256 colours, so full-colour images are quantised; ToArray copies the
		// buffer before the stream is disposed.
		imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
		return ms.ToArray();
	}

	public static void GenerujVsechnyZdroje()
	{
		DejZdrojNastenky("Prodeje");
		DejZdrojNastenky("Prodeje2");
		DejZdrojNastenky("Saldo");
		DejZdrojNastenky("Top10Dluzniku");

		DejZdrojNastenky("Firmy");
		DejZdrojNastenky("Úkoly");

		DejZdrojNastenky("ProdejeTop10Firem");
		DejZdrojNastenky("ProdejeTop10Produktu");
		DejZdrojNastenky("Mi zadané úkoly");
		DejZdrojNastenky("Udalosti");

		DejZdrojNastenky("Emaily");
		DejZdrojNastenky("ProdejeZaOZ");
		DejZdrojNastenky("Firmy2");
		DejZdrojNastenky("Aktivity");
		DejZdrojNastenky("Prace");
		DejZdrojNastenky("Prodeje porovnání 2 roků");

		DejZdrojNastenky("Bližící se události");

		DejZdrojNastenky("MePlanyPraci");
		DejZdrojNastenky("MeVykazyPraci");
		
		DejZdrojNastenky("MePlanyPraciPredpoklad");

		DejZdrojNastenky("Všechny úkoly");
		DejZdrojNastenky("Cashflow");
	}
}
