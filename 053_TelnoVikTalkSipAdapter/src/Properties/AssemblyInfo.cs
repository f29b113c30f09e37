// The tests start the adapter through its own host class (internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Net10.Tests")]
