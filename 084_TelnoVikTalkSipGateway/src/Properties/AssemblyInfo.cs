// The tests start the gateway through Program.CreateHostBuilder, as Main does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Net10.Tests")]
