// The Portal service clients (part 001) read the data model's internal response types.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("001_Portal")]
