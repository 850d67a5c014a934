using System.Collections.Generic;
using System.Reflection;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Framework
{
    /// <summary>The framework's hub hands the program's calls to the supervisors the program registered.</summary>
    [Collection("SupervisorCore")]
    public class SupervisorCoreTests
    {
        private sealed class TestPlatform : SupervisorCore
        {
            public readonly List<string> Calls = new List<string>();
            public (string message, string caption, AXDialogButtons buttons, AXDialogIcons? icon) Dialog;

            protected override AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", AXDialogButtons buttons = AXDialogButtons.OK, AXDialogIcons? icon = null)
            {
                Dialog = (message, caption, buttons, icon);
                return AXDialogResultEnum.Yes;
            }

            public override void OnStarting() => Calls.Add("platform starting");

            public override IList<Assembly> GetAssemblies() => new List<Assembly>();
        }

        private sealed class TestApplication : SupervisorCore
        {
            private readonly List<string> calls;
            public TestApplication(List<string> calls) { this.calls = calls; }
            public override void OnStarting() => calls.Add("application starting");

            /// <summary>The application's types come from its own assembly, as the business layer's supervisor gives them.</summary>
            public override IList<Assembly> GetAssemblies() => new List<Assembly> { typeof(TestApplication).Assembly };
        }

        /// <summary>A task of the application's assembly that sets no name of its own, like DokumentyDokladuTask.</summary>
        public class DokumentyTestovacihoDokladuTask : AXFormTask
        {
        }

        [Fact]
        public void DialogIsShownByTheRegisteredPlatformSupervisorAndItsAnswerReturned()
        {
            var platform = new TestPlatform();
            SupervisorCore.PlatformSuperVisor = platform;
            try
            {
                var answer = SupervisorCore.ShowDialogMessage("Přejete si tyto změny uložit?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question);

                Assert.Equal(SupervisorCore.AXDialogResultEnum.Yes, answer);
                Assert.Equal(("Přejete si tyto změny uložit?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo, (SupervisorCore.AXDialogIcons?)SupervisorCore.AXDialogIcons.Question), platform.Dialog);
            }
            finally
            {
                SupervisorCore.PlatformSuperVisor = null;
            }
        }

        [Fact]
        public void WithoutPlatformSupervisorADialogAnswersCancel()
        {
            SupervisorCore.PlatformSuperVisor = null;

            Assert.Equal(SupervisorCore.AXDialogResultEnum.Cancel, SupervisorCore.ShowDialogMessage("Chyba", "", SupervisorCore.AXDialogButtons.YesNo));
        }

        [Fact]
        public void StartReadsTheApplicationsTasksAndHandsOverToTheApplicationThenThePlatformOnlyOnce()
        {
            // The process's one start may already have been taken by another test's program (the mobile App
            // starts in the background): this test begins as a fresh process.
            typeof(SupervisorCore).GetField("started", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            var platform = new TestPlatform();
            SupervisorCore.ApplicationSupervisor = new TestApplication(platform.Calls);
            SupervisorCore.PlatformSuperVisor = platform;
            try
            {
                SupervisorCore.Start();
                SupervisorCore.Start();

                Assert.Equal(new[] { "application starting", "platform starting" }, platform.Calls);
                // Callers ask for a task by its class name: SupervisorCore.GetTaskByName("DokumentyDokladuTask").
                Assert.IsType<DokumentyTestovacihoDokladuTask>(SupervisorCore.GetTaskByName("DokumentyTestovacihoDokladuTask"));
            }
            finally
            {
                SupervisorCore.PlatformSuperVisor = null;
                SupervisorCore.ApplicationSupervisor = null;
            }
        }
    }
}
