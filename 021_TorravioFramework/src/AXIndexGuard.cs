/*
 * Index and count checks that turn bad positions or mismatched lists into AXValidationException,
 * with a message naming sourceName. Get returns the item at a zero-based index. RequireSameCount
 * only compares the sizes of two related collections.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
    public static class AXIndexGuard
    {
        public static T Get<T>(IReadOnlyList<T> values, int index, string sourceName)
	        {
	            if (values == null)
	            {
	                throw new AXValidationException("Chybí zdroj dat „" + sourceName + "“.");
	            }

	            // The message reports a one-based position: index 3 in a list of 3 items reports
	            // position 4 and a count of 3.
	            if (index < 0 || index >= values.Count)
	            {
	                throw new AXValidationException(sourceName + " neobsahuje položku na pozici " + (index + 1).ToString() + ". Počet dostupných položek: " + values.Count.ToString() + ".");
	            }

	            return values[index];
	        }

	        public static void RequireSameCount<TExpected, TActual>(IReadOnlyCollection<TExpected> expected, IReadOnlyCollection<TActual> actual, string sourceName)
	        {
	            // Either collection being null fails before the counts are compared, so the count
	            // message always has two numbers.
	            if (expected == null || actual == null)
	            {
	                throw new AXValidationException(sourceName + " neobsahuje oba očekávané seznamy položek.");
	            }

	            if (expected.Count != actual.Count)
	            {
	                throw new AXValidationException(sourceName + " obsahuje rozdílný počet souvisejících položek: " + expected.Count.ToString() + " a " + actual.Count.ToString() + ".");
		            }
		        }
		    }
		}
