using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>The automat job that runs a service function marked GodFunction by its name.</summary>
    [Collection("SupervisorCore")]
    public class AutomatGodFunctionTests
    {
        public static class TestovaciBozskeFunkce
        {
            public static int PocetBehu;

            [GodFunction]
            public static void ZapocitejBehAutomatuGodFunctionTests() => PocetBehu++;
        }

        [Fact]
        public void TheJobRunsTheNamedParameterlessFunctionOnceAndSucceeds()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var sestava = typeof(AutomatGodFunctionTests).Assembly;
            bool pridana = !SupervisorCore.LoadedAssemblies.Contains(sestava);
            if (pridana)
                SupervisorCore.LoadedAssemblies.Insert(0, sestava);
            try
            {
                TestovaciBozskeFunkce.PocetBehu = 0;

                bool vysledek = new AXGodFunctionMetadata().SafeRun(new AXValueAutomatParams<string>("ZapocitejBehAutomatuGodFunctionTests")).Result;

                Assert.True(vysledek);
                Assert.Equal(1, TestovaciBozskeFunkce.PocetBehu);
            }
            finally
            {
                if (pridana)
                    SupervisorCore.LoadedAssemblies.Remove(sestava);
            }
        }
    }
}
