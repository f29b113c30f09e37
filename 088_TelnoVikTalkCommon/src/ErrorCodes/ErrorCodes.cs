using JetBrains.Annotations;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public partial class ErrorCodes
{
}
