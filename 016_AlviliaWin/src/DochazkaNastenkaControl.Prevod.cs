/*
 * Handles the hour-transfer editor, month navigation, grid double-clicks that open record editors,
 * and row-leave limits on the attendance board. The transfer editor switches between a read-only
 * state and an editing state by toggling the visibility of its three buttons. Confirming checks
 * the hours, writes them to the user's monthly record (creating that record when it is missing)
 * and reloads the user's data. Editor forms opened from the grids are subscribed so that a save
 * refreshes the day data, and those subscriptions are removed when the form closes.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;

namespace Alvilia.Win;

public partial class DochazkaNastenkaControl : XtraUserControl, IPrubehSmenyProvider
{
    private async void textEditPrevest_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
        try
        {
            // Button 0 enters edit mode, and its early return keeps the editor editable. Every
            // other button, including button 2 when uzivatel is null, falls through to the reset
            // below.
            if (e.Button == textEditPrevest.Properties.Buttons[0])
            {
                if (lzeprevest)
                {
                    if (textEditPrevest.EditValue is not int hodiny || hodiny <= 0)
                    {
                        // The prefill rounds the hours available for transfer; Math.Round rounds
                        // midpoints to even, so 10.5 h becomes 10 and 11.5 h becomes 12.
                        textEditPrevest.EditValue = textEditKPrevodu.EditValue is TimeSpan timeSpan ? (int)Math.Round(timeSpan.TotalHours) : 0;

                    }

                    textEditPrevest.Properties.ReadOnly = false;
                    textEditPrevest.SelectAll();
                    textEditPrevest.Properties.Buttons[0].Visible = false;
                    textEditPrevest.Properties.Buttons[1].Visible = true;
                    textEditPrevest.Properties.Buttons[2].Visible = true;
                }

                return;
            }
            else if (e.Button == textEditPrevest.Properties.Buttons[2] && uzivatel != null)
            {
                // Both checks run only when the available hours are a TimeSpan. Any nonzero value
                // below 4, including a negative one, is rejected, so 3 fails here. Zero passes and
                // is saved as a zero transfer. With 10.5 h available, 12 fails the next check.
                if(textEditPrevest.EditValue is int value && textEditKPrevodu.EditValue is TimeSpan timeSpan && value < 4 && value != 0)
                {
                    SupervisorCore.ShowDialogMessage($"Nelze převést {value} hod.!");

                    return;
                }
                else if (textEditPrevest.EditValue is int value2 && textEditKPrevodu.EditValue is TimeSpan timeSpan2 && value2 > timeSpan2.TotalHours)
                {
                    SupervisorCore.ShowDialogMessage($"Nelze převést {value2} hod., maximálně lze převést {timeSpan2.TotalHours} hod.");

                    return;
                }

                if (textEditPrevest.EditValue is int prevestHodin)
                {
                    using var session = SupervisorCore.GetSession();

                    // The record is looked up by user and by the month and year of Mesic. If it is
                    // missing, one is created only when the Subjekt exists; otherwise nothing is
                    // written.
                    var subjektMesic = session.Query<SubjektMesic>().FirstOrDefault(x => x.Subjekt.Oid == uzivatel.Oid && x.Mesic == Mesic.Month && x.Rok == Mesic.Year);

                    if (subjektMesic == null)
                    {
                        var subjekt = session.Query<Subjekt>().Where(x => x.Oid == uzivatel.Oid).FirstOrDefault();

                        if (subjekt != null)
                        {
                            subjektMesic = new SubjektMesic(session) { Subjekt = subjekt, Mesic = Mesic.Month, Rok = Mesic.Year };
                        }
                    }

                    if(subjektMesic != null)
                    {
                        subjektMesic.PrevodHodin = TimeSpan.FromHours(prevestHodin);
                        subjektMesic.Save();
                    }
                }
            }

            // After a confirm or any other button, the editor returns to read-only with only
            // button 0 visible. A failed check returns earlier, so the user stays in edit mode and
            // can correct the value.
            textEditPrevest.Properties.ReadOnly = true;
            textEditPrevest.Properties.Buttons[0].Visible = true;
            textEditPrevest.Properties.Buttons[1].Visible = false;
            textEditPrevest.Properties.Buttons[2].Visible = false;

            // The reload shows the values that result from the saved transfer.
            await onUzivatelChanged();

            gridControl1.Focus();
        }
        catch (Exception ex)
        {
            SupervisorCore.ShowException(ex);
        }
    }
    private void DochazkaNastenkaControl_Load(object sender, EventArgs e)
    {

    }
    private void dateEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
        // Clicks are ignored while loading. The arrow buttons move one month from Mesic, not from
        // the editor's current value. The glyph button sets the user month to today before it
        // updates the editor.
        if (isloading)
        {
            return;
        }

        if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Right)
        {
            dateEdit1.DateTime = Mesic.AddMonths(1);
        }

        if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
        {
            NastavUzivatelMesic(DateTime.Today);
            dateEdit1.EditValue = DateTime.Today;
        }

        if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Left)
        {
            dateEdit1.DateTime = Mesic.AddMonths(-1);
        }
    }

    private async void gridView4_RowClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
    {
        if (e.Clicks == 2)
        {
            if(isloading)
            {
                return;
            }

            // The focused row is used rather than the row handle of the click.
            var row = gridView4.GetFocusedRow();

            if (row is VykazSmenyNast vykazNast)
            {
                if(vykazNast.ZakazkaOid > 0)
                {
                    using var session = SupervisorCore.GetSession();

                    // Only the type-info Oid is loaded. It is 0 when no Zakazka matches, in which
                    // case no form is opened.
                    var typeInfo = await session.Query<Zakazka>().Where(x => x.Oid == vykazNast.ZakazkaOid).Select(x => x.DataInfo.Oid).FirstOrDefaultAsync();

                    if (typeInfo > 0)
                    {
                        if (ChovaniAplikace.ZobrazData(SupervisorKlasikCore.DejTypDat(typeInfo), vykazNast.ZakazkaOid) is FormEditovatelneData fed)
                        {
                            // Fed_Closed removes both of these subscriptions.
                            fed.Closed += Fed_Closed;
                            fed.PoUlozeni += Fed_PoUlozeni;
                        }
                    }
                }
            }
        }
    }

    private void Fed_Closed(object? sender, EventArgs e)
    {
        if(sender is FormEditovatelneData fed)
        {
            // Removing both handlers releases the closed form's references to this control.
            fed.Closed -= Fed_Closed;
            fed.PoUlozeni -= Fed_PoUlozeni;
        }
    }

    private async void Fed_PoUlozeni(object? sender, EventArgs e)
    {
        await OnUzivatelDenChanged();
    }

    private void gridView2_DoubleClick(object sender, EventArgs e)
    {
        if(gridView2.GetFocusedRow() is PracovniSmenaNast pracovniSmena)
        {
            if (ChovaniAplikace.ZobrazData(typeof(PracovniSmena), pracovniSmena.Oid) is FormEditovatelneData fed)
            {
                fed.Closed += Fed_Closed;
                fed.PoUlozeni += Fed_PoUlozeni;
            }
        }
    }

    private void gridView1_BeforeLeaveRow(object sender, DevExpress.XtraGrid.Views.Base.RowAllowEventArgs e)
    {
        // Leaving the row is blocked unless the role is administrator or has PravoSpravce, or
        // unless forcefocusedchanged is set. A null role counts as neither right.
        if(Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
        {
            if(Role.RolePrihlasenehouzivatele?.PravoSpravce != true)
            {
                if(!forcefocusedchanged)
                {
                    e.Allow = false;
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        if (disposing)
        {
            // Detaching this handler stops it from running for, and from holding a reference to,
            // the disposed control.
            SignalRClient.ZmenaDochazky -= SignalRClient_ZmenaDochazky;
        }

        base.Dispose(disposing);
    }
}
