// Build glue: the test project reaches the terminal's internal classes (Program, TerminalLoginForm, TerminalLoginStore, TerminalUpdater).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Torravio.Tests")]
