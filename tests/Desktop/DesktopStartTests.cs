using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>The desktop start as Program.Main makes it: the login, a new database, then the program's own licence check.</summary>
    [Collection("SupervisorCore")]
    public class DesktopStartTests
    {
        private sealed class KonecProgramu : Exception
        {
        }

        /// <summary>The desktop's platform supervisor (its messages noted, SpustenyDesktop.ZaznamHlaseni) with the program's own login.</summary>
        private sealed class ZaznamHlaseniSupervisorKlasikWin : SpustenyDesktop.ZaznamHlaseni
        {
            /// <summary>The program's end (SupervisorCore.Exit) is noted: under Mono, Application.Exit ends the message loop of the
            /// process's first WinForms thread, which in the test host is another test's.</summary>
            public bool Ukonceno;

            protected override void ExitInternal() => Ukonceno = true;

            public readonly List<FormPrihlaseni> Prihlaseni = new List<FormPrihlaseni>();
            public readonly List<Form> HlavniOkna = new List<Form>();

            /// <summary>The program's login opens; a user fills it in, logs in and, refused, closes it.</summary>
            public override void ShowLoginForm()
            {
                base.ShowLoginForm();
                var formular = Application.OpenForms.OfType<FormPrihlaseni>().Single();
                Prihlaseni.Add(formular);
                try
                {
                    // A user's login (README): server, database, user, password, "create a new database"; the server is left
                    // empty and the database is the one the other tests use, so the test process keeps one in-memory store.
                    var editory = formular.Controls[0].Controls;
                    editory["Server"].Text = "";
                    editory["Databáze"].Text = "Torravio";
                    editory["Uživatel"].Text = "admin";
                    editory["Heslo"].Text = "admin";
                    editory.OfType<CheckEdit>().Single(x => x.Text == "Založit novou databázi").Checked = true;
                    editory.OfType<FlowLayoutPanel>().Single().Controls.OfType<SimpleButton>().Single(x => x.Text == "Přihlásit").PerformClick();
                    HlavniOkna.AddRange(Application.OpenForms.OfType<AXFormHlavniRibbon>());
                }
                catch (Exception ex)
                {
                    Hlaseni.Add(ex.ToString());
                }
                // The user gives up at the refusal and closes the login: the program ends (SupervisorCore.Exit) by itself,
                // before its message loop would start.
                formular.Close();
                if (Ukonceno)
                    throw new KonecProgramu();
            }
        }

        [Fact]
        public void TheLoginCreatesANewDatabaseAndTheStartStopsAtTheProgramsLicenceRefusal()
        {
            // The start reads every rule and task of the program into the proxy, once per process: this test starts
            // as a fresh process does, on a proxy of its own, and gives the other tests theirs back afterwards.
            const BindingFlags staticke = BindingFlags.NonPublic | BindingFlags.Static;
            var started = typeof(SupervisorCore).GetField("started", staticke);
            var proxy = typeof(SupervisorCore).GetField("proxy", staticke);
            var typeRead = typeof(SupervisorCore).GetField("TypeReadByReflection", staticke);
            var puvodni = (started.GetValue(null), proxy.GetValue(null), typeRead.GetValue(null), SupervisorCore.LoadedAssemblies.ToList(),
                SupervisorCore.ApplicationSupervisor, SupervisorCore.PlatformSuperVisor, AplikaceHelperCore.Implementace);
            started.SetValue(null, 0);
            proxy.SetValue(null, null);
            typeRead.SetValue(null, null);

            var platforma = new ZaznamHlaseniSupervisorKlasikWin();
            try
            {
                // Program.Main
                SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
                SupervisorCore.PlatformSuperVisor = platforma;
                AplikaceHelper.Start();
                Assert.Throws<KonecProgramu>(() => SupervisorCore.Start());

                Assert.Single(platforma.Prihlaseni);
                Assert.Equal(new[] { "Nenačtena licence programu.", "Přihlášení se nezdařilo." }, platforma.Hlaseni);
                Assert.Empty(platforma.HlavniOkna);
                Assert.Null(LicenceUzivatele.Licence);
            }
            finally
            {
                started.SetValue(null, puvodni.Item1);
                proxy.SetValue(null, puvodni.Item2);
                typeRead.SetValue(null, puvodni.Item3);
                foreach (var sestava in SupervisorCore.LoadedAssemblies.Except(puvodni.Item4).ToList())
                    SupervisorCore.LoadedAssemblies.Remove(sestava);
                SupervisorCore.ApplicationSupervisor = puvodni.Item5;
                SupervisorCore.PlatformSuperVisor = puvodni.Item6;
                AplikaceHelperCore.Implementace = puvodni.Item7;
            }
        }
    }
}
