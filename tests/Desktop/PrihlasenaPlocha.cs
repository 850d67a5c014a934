using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The desktop as Program.Main starts it, behind its licence check as the try begins: the program's types read into a
    /// proxy of its own, a new database of its own made by the login's own code, the user logged in. Its windows stay
    /// unshown: the forms the program shows are noted, its messages noted and answered, and its dialog forms answered by
    /// the test (<see cref="Dialog"/>) as the user would. On dispose the other tests get their state back.
    /// </summary>
    internal sealed class PrihlasenaPlocha : IDisposable
    {
        /// <summary>Leaves the start at the end of the login, before the program's message loop would begin.</summary>
        private sealed class Prihlaseno : Exception
        {
        }

        private sealed class Platforma : SupervisorKlasikWin
        {
            public PrihlasenaPlocha Plocha;

            public override IList<Assembly> GetAssemblies() => base.GetAssemblies().Select(x => x == GetType().Assembly ? typeof(SupervisorKlasikWin).Assembly : x).ToList();

            /// <summary>The login of a new database, as the try does it (PomocnikSpousteniSystemu), without the first fill.</summary>
            public override void ShowLoginForm()
            {
                var pomocnik = new PomocnikSpousteniSystemu("MS SQL", "localhost", Plocha.databaze, null);
                pomocnik.ZalozDatabazi("admin", "admin");
                pomocnik.SpojSeSDatabaziVRezimu(AutoCreateOption.SchemaAlreadyExists, "admin", "admin");
                // The administrators' role may work in every document series (its card's default right to series).
                using (var prostor = new DatovyProstor<Role>())
                {
                    prostor.Session.Query<Role>().Single().VychoziPravoKRadam = RightEnum.All;
                    Assert.True(prostor.Save());
                }
                Assert.True(ApplicationSupervisor.Login("admin", "admin"));
                Serializace.InicializaceSerializaci();
                SupervisorKlasikCore.NactiDataInfos(true);
                AplikaceHelper.NactiNastaveniProgramu(true);
                throw new Prihlaseno();
            }

            public override void ShowFormInternal(AXForm form, AXForm inForm = null) => Plocha.Formulare.Add(form);

            protected override SupervisorCore.AXDialogResultEnum ShowFormDialogInternal(AXForm form) =>
                Plocha.Dialog?.Invoke(form) ?? SupervisorCore.AXDialogResultEnum.Cancel;

            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons? icon = null)
            {
                Plocha.Hlaseni.Add(message);
                return buttons == SupervisorCore.AXDialogButtons.YesNo ? SupervisorCore.AXDialogResultEnum.Yes : SupervisorCore.AXDialogResultEnum.OK;
            }

            protected override void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data) => Plocha.Hlaseni.Add(ex.ToString());

            protected override void ExitInternal()
            {
            }
        }

        private const BindingFlags Staticke = BindingFlags.NonPublic | BindingFlags.Static;
        private readonly FieldInfo started = typeof(SupervisorCore).GetField("started", Staticke), proxy = typeof(SupervisorCore).GetField("proxy", Staticke),
            typeRead = typeof(SupervisorCore).GetField("TypeReadByReflection", Staticke);
        // Caches of the process that the start and login fill from the database they connect to.
        private readonly FieldInfo[] cache =
        {
            typeof(SupervisorKlasikCore).GetField("_SystemovaSession", Staticke), typeof(RadaDokladu).GetField("rady", Staticke),
            typeof(Serializace).GetField("_ProstorNastaveni", Staticke), typeof(Serializace).GetField("_CacheSerializaciIndex", Staticke),
            typeof(Serializace).GetField("_CacheSerializaci", Staticke), typeof(SupervisorKlasikWin).GetField("_NastaveniProgramu", Staticke),
        };
        private readonly FieldInfo narodniMena = typeof(Mena).GetField("_OidNarodniMeny", Staticke);
        private readonly object[] puvodni;
        private readonly List<Assembly> sestavy = SupervisorCore.LoadedAssemblies.ToList();
        private readonly (SupervisorCore, SupervisorCore, IAplikaceHelper, AXBehaviour, string, string, bool) prostredi =
            (SupervisorCore.ApplicationSupervisor, SupervisorCore.PlatformSuperVisor, AplikaceHelperCore.Implementace, AXBehaviour.Default,
             SupervisorCore.ServerName, SupervisorCore.DatabaseName, SupervisorCore.IsPoolingEnabled);
        private readonly string databaze;

        public readonly List<AXForm> Formulare = new List<AXForm>();
        public readonly List<string> Hlaseni = new List<string>();

        /// <summary>The user at a dialog form the program opens; without one the dialog is cancelled.</summary>
        public Func<AXForm, SupervisorCore.AXDialogResultEnum> Dialog;

        public PrihlasenaPlocha(string databaze)
        {
            this.databaze = databaze;
            puvodni = new[] { started, proxy, typeRead }.Concat(cache).Select(x => x.GetValue(null)).Append(narodniMena.GetValue(null)).ToArray();
            started.SetValue(null, 0);
            proxy.SetValue(null, null);
            typeRead.SetValue(null, null);
            foreach (var pole in cache)
                pole.SetValue(null, null);
            narodniMena.SetValue(null, -1);
            NastaveniInstalaceCache.ZneplatniVse();
            SupervisorCore.UseInMemoryDataStore = true;
            // Program.Main
            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            SupervisorCore.PlatformSuperVisor = new Platforma { Plocha = this };
            AplikaceHelper.Start();
            Assert.Throws<Prihlaseno>(() => SupervisorCore.Start());
        }

        /// <summary>Opens a task of the side menu as the main window's navigation does; the form it shows.</summary>
        public AXForm Otevri(string uloha)
        {
            int pocet = Formulare.Count;
            AXFormHlavniRibbon.Naviguj(new IAXNavigationEventArgs { SelectedTask = SupervisorCore.GetTaskByName(uloha) });
            Assert.Equal(pocet + 1, Formulare.Count);
            return Formulare.Last();
        }

        /// <summary>
        /// The definition of a task's form, saved as the administrator's "Uložit nastavení" saves it: a new database has
        /// none of the definitions the vendor publishes, and a document or card form opens only with one.
        /// </summary>
        public static void UlozDefinici(string uloha)
        {
            var form = SupervisorCore.GetTaskByName(uloha).GetForm(null);
            form.Run();
            AplikaceHelper.DejNovouSerializaciObjektu(uloha, null, form, true).XmlSerialization = form.XMLSerialization;
            Assert.True(Serializace.ProstorNastaveni.Save());
        }

        /// <summary>Clicks the form's action button of the caption, as the user does in its toolbar.</summary>
        public static void Klikni(AXForm form, string popis)
        {
            ((Alvilia.Aplikace.Forms.FormKlasik)form).AktualizujMenu();
            IEnumerable<AXMenuItem> Polozky(AXMenu menu) => menu.Items.SelectMany(x => (x is AXMenu podmenu ? Polozky(podmenu) : Enumerable.Empty<AXMenuItem>()).Prepend(x));
            var tlacitko = Polozky(form.ToolBar).Single(x => x.Caption == popis);
            Assert.True(tlacitko.Enabled, popis);
            tlacitko.Click();
        }

        /// <summary>The user presses the button of the caption in a dialog form the program opens (the dialog runs first, as its window does).</summary>
        public static SupervisorCore.AXDialogResultEnum Stiskni(AXForm dialog, string popis)
        {
            dialog.Run();
            dialog.Components.OfType<AXButtonDataField>().Single(x => x.Caption == popis).Click();
            return dialog.AXDialogResult;
        }

        public void Dispose()
        {
            SupervisorKlasikCore.ResetProcessUserEnvironment();
            NastaveniInstalaceCache.ZneplatniVse();
            var pole = new[] { started, proxy, typeRead }.Concat(cache).Append(narodniMena).ToArray();
            for (int i = 0; i < pole.Length; i++)
                pole[i].SetValue(null, puvodni[i]);
            foreach (var sestava in SupervisorCore.LoadedAssemblies.Except(sestavy).ToList())
                SupervisorCore.LoadedAssemblies.Remove(sestava);
            SupervisorCore.ApplicationSupervisor = prostredi.Item1;
            SupervisorCore.PlatformSuperVisor = prostredi.Item2;
            AplikaceHelperCore.Implementace = prostredi.Item3;
            AXBehaviour.Default = prostredi.Item4;
            SupervisorCore.IsPoolingEnabled = prostredi.Item7;
            SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, prostredi.Item5, prostredi.Item6, null, null, AutoCreateOption.SchemaAlreadyExists, null);
            SupervisorKlasikCore.NactiDataInfos(true);
        }
    }
}
