using DevExpress.Xpo;
using System.Xml.Serialization;

namespace Torravio.Framework
{
    /// <summary>
    /// Tracks the smallest and largest integer seen. It starts empty, with Min at int.MaxValue and
    /// Max at int.MinValue, so the first SetMinMax sets both.
    /// </summary>
    public class MinMax
    {
        public int Min = int.MaxValue;
        public int Max = int.MinValue;

        public MinMax()
        {
        }
        public MinMax(MinMax original)
        {
            if (original != null)
            {
                Min = original.Min;
                Max = original.Max;
            }
        }

        public int Count
        {
            get
            {
                // The size of the inclusive range; for example, Min 3 and Max 7 gives 5, and an
                // empty range gives 0.
                if (Max >= Min)
                    return Max - Min + 1;
                else
                    return 0;
            }
        }

        public void Clear()
        {
            Min = int.MaxValue;
            Max = int.MinValue;
        }

        public bool IsBetween(int value)
        {
            return Min <= value && value <= Max;
        }

        public bool SetMinMax(int value)
        {
            // Returns true only when the range widened. For example, on an empty range 5 sets Min
            // and Max to 5 and returns true, and a second 5 returns false.
            if (value < Min || value > Max)
            {
                if (value < Min) Min = value;
                if (value > Max) Max = value;
                return true;
            }
            else
                return false;
        }
    }
}
