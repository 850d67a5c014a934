/*
 * Holds an Id, Text and Description as plain settable properties.
 */
namespace Torravio.Mobile.Views
{
    public class pokus
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
    
}
