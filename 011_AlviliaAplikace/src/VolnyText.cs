/*
 * Wraps a single string; the constructor goes through the Text setter, which stores the value
 * unchanged, null included.
 */
namespace Alvilia.Aplikace
{
    public class VolnyText
    {
        string _Text;
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public VolnyText(string text)
        {
            Text = text;
        }
    }
}
