using System.Net.Mail;

using Torravio.Framework;
using Torravio.Framework.Application;



namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formulář knihy nabídek
    /// </summary>
    public class FormKnihaNabidek : Forms.FormKniha<Nabidka>
    {
        /// <summary>
        /// Book of offers form. It uses the shared book form with Nabidka documents.
        /// </summary>
        public FormKnihaNabidek(Torravio.Framework.AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Vygeneruje menu knihy nabídek
        /// </summary>
        public override void GenerujMenu()
        {
            // No actions are added here, so this book shows only the menu built by the base form.
            base.GenerujMenu();
            
            
        }
    }

    
}
