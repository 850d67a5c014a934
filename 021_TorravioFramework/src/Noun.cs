/*
 * Stores the forms of a word in a 2×7 table indexed by a two-valued DruhPodstatnehoCisla and a
 * seven-valued PadEnum, plus a RodEnum value. Both constructors first fill every cell with kdoCo,
 * so any form not set later falls back to it. A second indexer returns a stored form in lower
 * case, upper case or capitalised.
 */
using System;

namespace Torravio.Framework   
{
    public class Noun :Word
    {

        /// <summary>
        /// Rows are DruhPodstatnehoCisla values 0 and 1. Columns are the PadEnum value minus one.
        /// </summary>
        string[,] Pady = new string[2, 7];

        public enum RodEnum
        {
            Muzsky,
            Zensky,
            Stredni
        }

        public Noun.RodEnum Rod;

        public Noun(string kdoCo)
            : base(kdoCo)
        {
            Rod = RodEnum.Muzsky;
            NastavVsechnyPadyNa(kdoCo);
        }

        private void NastavVsechnyPadyNa(string kdoCo)
        {
            for (int cislo = 0; cislo < 2; cislo++)
            {
                for (int pad = 0; pad < 7; pad++)
                {
                    Pady[cislo, pad] = kdoCo;
                }
            }
        }

        public Noun(RodEnum rod, string kdoCo, string kohoCo)
            : base(kdoCo)
        {
            Rod = rod;
            NastavVsechnyPadyNa(kdoCo);
            // Only the Jednotne row's KohoCo cell gets kohoCo; the Mnozne row keeps kdoCo.
            this[DruhPodstatnehoCisla.Jednotne, PadEnum.KohoCo] = kohoCo;
        }



        public string this[DruhPodstatnehoCisla cislo, PadEnum pad]
        {
            get
            {
                // PadEnum starts at 1, so KohoCo (4) reads column 3. A value outside 1–7 reads as
                // null, and setting it is ignored.
                if ((pad >= PadEnum.KdoCo && pad <= PadEnum.SKymSCim))
                {
                    return Pady[(int)cislo, (int)pad - 1];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if ((pad >= PadEnum.KdoCo && pad <= PadEnum.SKymSCim))
                {
                    Pady[(int)cislo, (int)pad - 1] = value;
                }
            }
        }

        public string this[DruhPodstatnehoCisla cislo, PadEnum pad, WordFormatEnum e]
        {
            get
            {
                switch (e)
                {
                    case WordFormatEnum.Lower:
                        return this[cislo, pad].ToLower();
                    case WordFormatEnum.Upper:
                        return this[cislo, pad].ToUpper();
                    case WordFormatEnum.Capital:
                        // Capital upper-cases the first character and lower-cases the rest, so
                        // "pRAHA" gives "Praha". A null or whitespace form comes back unchanged,
                        // and one character is upper-cased.
                        var slovo = this[cislo, pad];
                        if (string.IsNullOrWhiteSpace(slovo)) return slovo;
                        if (slovo.Length > 1)
                            return slovo.Substring(0, 1).ToUpper() + slovo.Substring(1).ToLower();
                        else
                            return slovo.ToUpper();
                    default:
                        return null;
                }
            }
        }


        public enum DruhPodstatnehoCisla
        {
            Jednotne,
            Mnozne
        }

        public enum PadEnum
        {
            /// <summary>
            /// Numbering from 1 is why the indexer subtracts one to get a column.
            /// </summary>
            KdoCo = 1,
            BezKohoCeho = 2,
            KomuCemu = 3,
            KohoCo = 4,
            OslovujemeVolame = 5,
            OKomOCem = 6,
            SKymSCim = 7
        }

        public enum WordFormatEnum
        {
            Lower, Upper, Capital
        }


    }
}
