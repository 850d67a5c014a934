/*
 * Turns recipient strings into a flat list of addresses by splitting each on semicolons, on commas
 * when it has no angle bracket or quote, and on whitespace when a fragment holds several bare
 * addresses. Split runs every input through SplitSingle and SplitByWhitespace, then drops
 * case-insensitive duplicates while keeping the first-seen order and spelling.
 */
using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core
{
    public static class OutlookRecipientAddresses
    {
        private static readonly Char[] SeparatorsWithComma = [ ';', ',' ];

        private static readonly Char[] SeparatorsOnlySemicolon = [ ';' ];

        public static IReadOnlyList<String> Split(IEnumerable<String> recipients)
        {
            List<String> addresses = [];
            // Null input yields an empty list instead of an exception; SplitSingle skips null or
            // blank entries inside it.
            if (recipients == null)
            {
                return addresses;
            }

            HashSet<String> seen = new(StringComparer.OrdinalIgnoreCase);
            foreach (String recipient in recipients)
            {
                foreach (String address in SplitSingle(recipient))
                {
                    if (seen.Add(address))
                    {
                        addresses.Add(address);
                    }
                }
            }

            return addresses;
        }

        private static IEnumerable<String> SplitSingle(String? recipient)
        {
            if (String.IsNullOrWhiteSpace(recipient))
            {
                yield break;
            }

            Char[] separators = recipient.IndexOf('<') >= 0 || recipient.IndexOf('"') >= 0
                ? SeparatorsOnlySemicolon
                : SeparatorsWithComma;

            foreach (String item in recipient.Split(separators))
            {
                foreach (String address in SplitByWhitespace(item))
                {
                    yield return address;
                }
            }
        }

        private static IEnumerable<String> SplitByWhitespace(String part)
        {
            String trimmed = part.Trim();
            if (trimmed.Length == 0)
            {
                yield break;
            }

            if (CountAtSigns(trimmed) < 2 || trimmed.IndexOf('<') >= 0 || trimmed.IndexOf('"') >= 0)
            {
                yield return trimmed;
                yield break;
            }

            foreach (String address in trimmed.Split((Char[]?)null, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return address;
            }
        }

        private static Int32 CountAtSigns(String value)
        {
            Int32 count = 0;
            foreach (Char character in value)
            {
                if (character == '@')
                {
                    count++;
                }
            }

            return count;
        }
    }
}
