/*
 * Adds extension methods that turn an AXFormTask into a running form. RunInternal first offers the
 * task to the platform supervisor and stops if the supervisor handles it. Otherwise it picks the
 * session, serialization and interaction out of the loose argument list. It then builds the form
 * through GetForm, which asks Supervisor for the form and attaches the task and data space.
 * Finally it runs the form unless running was postponed.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Utils.Menu;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework.Application;

namespace Torravio.Framework
{
    public static class AXFormTaskExtension
    {
        public static AXForm GetForm(this AXFormTask task, AXSpace session = null, IAXSerialization serialization = null)
        {
            var form = task.GetFormInternal();
            // A null result from Supervisor means no form exists for this task, and the null is
            // passed up unchanged.
            if (form == null)
            {
                return null;
            }

            form.Task = task;
            form.DataSpace = session;

            // The form already has its Task and DataSpace set when this hook is called.
            task.AfterFormContructed(form);
            return form;
        }

        /// <summary>
        /// Both hooks are empty here, so calling them has no effect.
        /// </summary>
        public static void AfterFormContructed(this AXFormTask task, AXForm form)
        {
        }

        public static void AfterFormRun(this AXFormTask task, AXForm form)
        {
        }

        public static AXForm GetFormInternal(this AXFormTask task)
        {
            return Supervisor.GetForm(task);
        }

        public static async Task<AXForm> RunInternal(this AXFormTask task, bool postponeRunnig, params object[] args)
        {

            // A true result means the platform handled the task itself. No form is built, and
            // callers receive null.
            if (await SupervisorCore.PlatformSuperVisor.RunTask(task, args))
            {
                return null;
            }

            AXSpace session = null;
            IAXSerialization serialization = null;
            AXInteraction interaction = null;
            // Arguments are matched by runtime type. A later argument of the same kind overwrites
            // an earlier one, and arguments of any other type are ignored here but still passed to
            // form.Run.
            foreach (var arg in args)
            {
                if (arg is AXSpace)
                {
                    session = (AXSpace)arg;
                }
                else if (arg is IAXSerialization)
                {
                    serialization = (IAXSerialization)arg;
                }
                else if (arg is AXInteraction)
                {
                    interaction = (AXInteraction)arg;
                }
            }
            var form = task.GetForm(session, serialization);

            if (form == null)
            {
                return null;
            }
            form.Interaction = interaction;
            // A postponed form is returned without calling Run or AfterFormRun, so the caller is
            // responsible for starting it.
            if (postponeRunnig)
            {
                return form;
            }
            else
            {
                form.Run(args);
            }
            task.AfterFormRun(form);
            return form;
        }

        /// <summary>
        /// Always runs immediately and discards the resulting form. Use RunEx to get the form back.
        /// </summary>
        public static async Task Run(this AXFormTask task, params object[] args)
        {
            await task.RunEx(args);
        }

        public static async Task<AXForm> RunEx(this AXFormTask task, params object[] args)
        {
            return await task.RunInternal(false, args);
        }
    }
}
