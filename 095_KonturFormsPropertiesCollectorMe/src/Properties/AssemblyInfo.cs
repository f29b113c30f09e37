using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Net48.Tests")]
