using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Wizard.Tests")]
