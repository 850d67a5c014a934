/*
 * Registers a task whose form is a generic FormKarta over SchemaSynchronizaceWinKlasik; each
 * GetFormInternal call builds a new form bound to this task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaWinKlasikSchematuSynchronizaceForm : Uloha
    {
        public KartaWinKlasikSchematuSynchronizaceForm()
        {
            this.Name = "KartaWinKlasikSchematuSynchronizaceForm";
            this.Caption = "Schéma WinKlasik synchronizace";
        }
        protected override object GetFormInternal()
        {
            return new FormKarta<SchemaSynchronizaceWinKlasik>(this);
        }
    }
}
