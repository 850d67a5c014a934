using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The main window's periodic check (its background worker): on every fifth round the unsent documents (e-mail
    /// attachments) are sent again; the result is the keys of the logged-in user's active reminders that are due and
    /// were not shown since they fell due.
    /// </summary>
    public class KontrolaPripominekIDokumentu
    {
        public async Task<int[]> SpustitProvador(bool kontrolovatDokumenty)
        {
            if (kontrolovatDokumenty)
                await ChovaniAplikace.OdesliNeodeslaneDokumenty();
            return await Task.Run(() =>
            {
                var uzivatel = Uzivatel.OidPrihlasenehoUzivatele;
                var ted = DateTime.Now;
                using (Session session = SupervisorCore.GetSession())
                {
                    return session.Query<Pripominka>()
                        .Where(x => x.Aktivni && x.Uzivatel != null && x.Uzivatel.Oid == uzivatel && x.Cas <= ted && x.CasPoslednihoPripomenuti < x.Cas)
                        .Select(x => x.Oid).ToArray();
                }
            });
        }
    }
}
