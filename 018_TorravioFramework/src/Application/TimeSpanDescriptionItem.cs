/*
 * Pairs a TimeSpan with a description. ToString returns the description, so list controls display
 * the text while Value holds the span.
 */
using System;

namespace Torravio.Framework.Application
{
    public class TimeSpanDescriptionItem
    {
        string description;
        public TimeSpan Value;
        public TimeSpanDescriptionItem(string description, TimeSpan timeSpan)
        {
            this.description = description;
            this.Value = timeSpan;
        }

        public override string ToString()
        {
            return description;
        }
    }     
}
