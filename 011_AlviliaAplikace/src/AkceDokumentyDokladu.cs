/*
 * Opens the document list form for the record focused in the creator's data form, and keeps that
 * form in step as the focus moves. The focus-change handler is hooked up when the creator is set.
 * The current record is loaded when the interacting form is attached. After that, each focus
 * change reloads it. DejFormAkce builds the form by running a task looked up by name, and passes
 * this action along with the caller's parameters.
 */
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using MimeKit;
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public class AkceDokumentyDokladu : AkceVazbyJina
{
    protected override void AfterCreatorSet()
    {
        base.AfterCreatorSet();
        // The handler is attached only when the creator's form is a FormData, so other creator
        // forms never cause a reload.
        if (Creator?.Form is Forms.FormData fd)
        {
            fd.FocusedDataObjectChanged += Form_FocusedDataObjectChanged;
        }

    }

    protected override void AfterInteractingObjectSet()
    {
        base.AfterInteractingObjectSet();
        if (InteractingObject?.Form is DokumentyDokladuForm df )
        {
            if (Creator?.Form is Forms.FormData fd)
            {
                df.SetData(fd.FocusedDataObject, false);
            }
        }
    }

    private void Form_FocusedDataObjectChanged(object sender, EventArgs e)
    {
        // A hidden documents form is not reloaded. It gets the current record again through
        // AfterInteractingObjectSet when it is attached.
        if ((InteractingObject?.Form is DokumentyDokladuForm df && df.Visible))
        {
            if (Creator?.Form is Forms.FormData fd)
            {
                df.SetData(fd.FocusedDataObject, false);
            }
        }
    }

    public override AXForm DejFormAkce(IAXInteractive zPrvku, object[] sParametry)
    {
        var t = SupervisorCore.GetTaskByName("DokumentyDokladuTask");
        if (t != null)
        {
            // Union appends this action but also drops duplicate parameters. GetResult blocks the
            // calling thread until the task returns the form.
            var form = t.RunEx(sParametry.Union(new object[] {this }).ToArray()).GetAwaiter().GetResult();
            // Inside an editable data form, the new form shares the parent's DataSpace and is
            // marked nested.
            if ((zPrvku.Form is Forms.FormEditovatelneData))
            {
                form.DataSpace = zPrvku.Form.DataSpace;
                form.IsNested = true;
            }
            return form;
        }
        return null;
    }
}
