/*
 * Repairs a stored layout serialization. The bytes are read as compressed XML, or as plain XML
 * when decompression or parsing fails. Every element recognised as a layout is passed to
 * RemoveInvalidSizes, and layouts with invalid size entries get their children replaced by the
 * repaired version. The result is saved in the same form as the input, compressed or plain. It
 * returns true only when at least one entry was removed, and the out values report removals and
 * layouts examined.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using static Torravio.Framework.LayoutXmlSizeMigration;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Lokální oprava serializace layoutu, která nevyhovuje novější verzi Aplexu.
	/// Metoda nemá obsluhu dialogů ani zápis do databáze, aby bylo možné použít i v konzolovém nástroji.
	/// </summary>
	public static class SerializaceLayoutRepair
	{
		public static bool TryRepair(byte[] source, out byte[] repaired, out int removedCount)
		{
			return TryRepair(source, out repaired, out removedCount, out _);
		}

		public static bool TryRepair(byte[] source, out byte[] repaired, out int removedCount, out int layoutCount)
		{
			// The outputs are set first, so every false return leaves the caller with the
			// unchanged input and zero counts.
			repaired = source;
			removedCount = 0;
			layoutCount = 0;
			if (source == null || source.Length == 0)
				return false;

			XElement item;
			bool wasCompressed = true;
			try
			{
				using (Stream input = AXExtensionsCore.Decompress(source))
				{
					item = XElement.Load(input, LoadOptions.PreserveWhitespace);
				}
			}
			catch (Exception ex) when (ex is InvalidDataException || ex is XmlException)
			{
				// A decompression failure or unparseable decompressed data falls back to reading
				// the raw bytes as plain XML. If that parse also fails, both exceptions are
				// wrapped together in an InvalidDataException.
				try
				{
					using (MemoryStream input = new MemoryStream(source))
					{
						item = XElement.Load(input, LoadOptions.PreserveWhitespace);
						wasCompressed = false;
					}
				}
				catch (XmlException xmlException)
				{
					throw new InvalidDataException("Serializace neobsahuje čitelné XML ani komprimované XML.", new AggregateException(ex, xmlException));
				}
			}

			// The repair works on a deep copy, so the parsed input tree is left untouched.
			XElement repairedItem = new XElement(item);
			// Reverse gives reverse document order, so an inner layout is repaired before any
			// layout that contains it. ToArray fixes the list before ReplaceNodes starts changing
			// the tree.
			foreach (XElement element in repairedItem.DescendantsAndSelf().Where(IsLayout).Reverse().ToArray())
			{
				layoutCount++;
				XElement repairedElement = RemoveInvalidSizes(element, out IReadOnlyList<InvalidSize> invalidSizes);
				if (invalidSizes.Count == 0)
					continue;

				removedCount += invalidSizes.Count;
				// Only the child nodes are swapped; the element itself and its attributes stay in
				// place inside the copy.
				element.ReplaceNodes(repairedElement.Nodes());
			}

			if (removedCount == 0)
				return false;

			using (MemoryStream output = new MemoryStream())
			{
				repairedItem.Save(output, SaveOptions.DisableFormatting);
				output.Position = 0;
				// Example: plain-XML input with one invalid size comes back as uncompressed bytes,
				// with removedCount 1.
				repaired = wasCompressed ? AXExtensionsCore.Compress(output) : output.ToArray();
				return true;
			}
		}

		private static bool IsLayout(XElement element)
		{
			// A layout needs a child property element named Items. It counts when its application
			// attribute is LayoutControl, or when a property named Name under one of Items'
			// property children has a value starting with AXItemFor (ordinal, case-sensitive).
			XElement items = element.Elements().FirstOrDefault(x => x.Name.LocalName == "property" && (string)x.Attribute("name") == "Items");
			if (items == null)
				return false;

			if ((string)element.Attribute("application") == "LayoutControl")
				return true;

			return items.Elements().Where(x => x.Name.LocalName == "property").SelectMany(x => x.Elements()).Any(x => x.Name.LocalName == "property" && (string)x.Attribute("name") == "Name" && x.Value.StartsWith("AXItemFor", StringComparison.Ordinal));
		}
	}
}
