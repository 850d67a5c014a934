/*
 * Starts the Windows program: it sets up WinForms rendering, installs the core and platform
 * supervisors into SupervisorCore, then starts the application helper and the core.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using System;
using System.Windows.Forms;

namespace Alvilia.Win
{
    internal static class Program
    {
        /// <summary>
        /// Hlavní vstupní bod aplikace.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // WinForms accepts this only before the first window is created, so it comes before
            // anything else.
            Application.SetCompatibleTextRenderingDefault(false);
            // Both supervisors are set before either Start call runs.
            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            SupervisorCore.PlatformSuperVisor = new SupervisorKlasikWin();
            AplikaceHelper.Start();
            SupervisorCore.Start();
        }
    }
}
