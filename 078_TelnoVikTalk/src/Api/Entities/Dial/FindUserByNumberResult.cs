/*
 * Holds the result of a user lookup by number; User is nullable.
 */
using TelnoVik.Talk.Web.Entities;

namespace TelnoVik.Talk.Api.Entities.Dial;

public class FindUserByNumberResult
{
    public TalkUser? User { get; set; }
}
