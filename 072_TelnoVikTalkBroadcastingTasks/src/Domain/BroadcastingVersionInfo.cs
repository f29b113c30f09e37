/*
 * Pairs a previous and a current BroadcastingVersion in one value.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

public record BroadcastingVersionInfo(BroadcastingVersion PreviousVersion, BroadcastingVersion CurrentVersion);
