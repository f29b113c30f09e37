/*
 * Contract marking entities as removed, with optional removal time and remover id.
 */
using System;

namespace TelnoVik.Talk.MongoDb.Extensions.Entities;

public interface IRemovableEntity
{
    bool IsRemoved {get; set;}
    DateTime? RemovedDate {get; set;}
    string? RemovedByUserId {get; set;}
}
