// Part 022 derives its portal client from PortalClientCore's internal constructors and builds its
// cluster providers from the internal ones here.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("022_PortalClientExternal")]
