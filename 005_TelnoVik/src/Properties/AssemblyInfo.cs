using System.Runtime.CompilerServices;

// 040 (billing authorization API) builds its clients on this foundation's internal helpers
// (JsonBodySerializer, TryAddNullableQueryParameter), as the parts did when they were one library.
[assembly: InternalsVisibleTo("040_TelnoVikBillyBillingAuthorizatio")]
[assembly: InternalsVisibleTo("Net10.Tests")]
