/*
 * List form for activity types that adds a send-and-receive action. The action sends unsent
 * e-mails over SMTP, then unsent phone messages through the SMS gateway, and shows a wait window
 * for each step. The Outlook item type given to the constructor, Mail by default, is stored in a
 * field.
 */
using System;
using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;

using DevExpress.Xpo.DB.Exceptions;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public class KnihaAktivityForm<A> : KnihaAktivitBaseForm<A> where A : Aktivita
    {
        OutlookSchemaSynchronizace.TypOutlookPolozkyEnum TypOutlookPolozky;

        public KnihaAktivityForm(AXFormTask? task = null, OutlookSchemaSynchronizace.TypOutlookPolozkyEnum typOutlookPolozky = OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Mail) : base(task)
        {
            TypOutlookPolozky = typOutlookPolozky;
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // The caption, image and grouping set below replace the button's initial look.
            this.SynchronizaceWinKlasik = PridejTlacitkoAkce("odelat", this.SynchronizaceWinKlasik_Clicked);
            SynchronizaceWinKlasik.ImageName = "Send";
            SynchronizaceWinKlasik.Caption = "Odeslat a přijmout";
            SynchronizaceWinKlasik.BeginGroup = true;
            SynchronizaceWinKlasik.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            SynchronizaceWinKlasik.Enabled = true;

        }

        /// <summary>
        /// async void: the click returns at the first await. SMS sending starts only after e-mail
        /// sending finishes. An exception from either step skips the rest and is shown, and finally
        /// always hides the wait form.
        /// </summary>
        async void SynchronizaceWinKlasik_Clicked(object? sender, EventArgs e)
        { 
            try
            {
                SupervisorCore.ShowWaitWindow("Odesílám emaily", null);
                await BLKomunikace.OdesliNeodeslaneEmailyPresSMTP();
                SupervisorCore.ShowWaitWindow("Odesílám sms", null);
                await BLKomunikace.OdesliNeodeslaneTelefonyPresSMSBranu();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
