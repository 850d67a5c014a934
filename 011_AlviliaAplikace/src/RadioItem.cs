/*
 * Holds one text value whose ToString returns it, raising PropertyChanged on every Text
 * assignment.
 */
using System.ComponentModel;

namespace Alvilia.Aplikace
{
	public class RadioItem : INotifyPropertyChanged
	{
		private string text;

		public RadioItem(string text)
		{
			this.Text = text;
		}

		public string Text
		{
			get
			{
				return text;
			}

			set
			{
				this.text = value;
				// The event fires even when the value is unchanged; the null check skips it when
				// nothing is subscribed, as in the constructor.
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Text)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public override string ToString()
		{
			return this.Text;
		}

	}
}
