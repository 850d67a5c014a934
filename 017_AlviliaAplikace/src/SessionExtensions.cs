/*
 * Runs a raw SQL statement on an XPO session; if it throws, the exception is swallowed and a fixed
 * dialog message is shown, so the caller continues.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    public static class SessionExtensions
    {
        public static void tryfulltext(this Session session, string sql)
        {
            try
            {
                session.ExecuteNonQuery(sql);
            }
            catch (Exception)
            {
                SupervisorCore.ShowDialogMessage("Chyba při aktualizaci fulltextu.", "Aktualizace datových struktur");
            }
        }
    }
}
