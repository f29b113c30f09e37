/*
 * Wraps a single flag telling whether a send requirement is satisfied.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

public record struct DlpSendRequirement(bool Satisfied);
