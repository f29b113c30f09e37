/*
 * Record that pairs a user with a role string and compares by value.
 */
namespace TelnoVik.Talk.Web.Entities;

public record TalkUserResourceRole(TalkUser User, string Role);
