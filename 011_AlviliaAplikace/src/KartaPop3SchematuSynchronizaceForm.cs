/*
 * Registers a task whose form is a generic FormKarta over Pop3SchemaSynchronizace; each
 * GetFormInternal call builds a new form bound to this task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaPop3SchematuSynchronizaceForm : Uloha
    {
        public KartaPop3SchematuSynchronizaceForm()
        {
            this.Name = "KartaPop3SchematuSynchronizaceForm";
            this.Caption = "Schéma POP3 synchronizace";
        }
        protected override object GetFormInternal()
        {
            return new FormKarta<Pop3SchemaSynchronizace>(this);
        }
    }
}
