namespace Torravio.Framework.Application
{
    /// <summary>
    /// Represents the base AXObject class.
    /// </summary>
    public class AXObject
    {
        public AXObject()
        {

        }

    }
}
