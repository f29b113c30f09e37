/*
 * Holds two counts together: an owned count and an allowed count.
 */
namespace TelnoVik.Talk.Resources;

public record ResourceCountResult(
    int OwnedCount,
    int AllowedCount
);
