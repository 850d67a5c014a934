using System;



namespace Torravio.Mobile
{
    /// <summary>
    /// Jedna data pro graf, argument je datum
    /// - typovany value
    /// </summary>
    public class PlotTimeData<T>
    {
        /// <summary>
        /// Argument is the point's date; one instance holds a single chart point with a typed
        /// value.
        /// </summary>
        public DateTime Argument { get; set; }
        public T Value { get; set; }
    }
}
