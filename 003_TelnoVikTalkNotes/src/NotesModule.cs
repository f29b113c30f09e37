/*
 * Registers the notes feature's MongoDB class maps and services with the dependency container when
 * ConfigureDependencies runs. Three map registrations pair each model with its map type, then six
 * interfaces are bound to their implementations.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Notes.Configuration;
using TelnoVik.Talk.Notes.Data;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Notes.Services;

namespace TelnoVik.Talk.Notes;

[DependsOn(typeof(MongoDbModule))]
public class NotesModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<Note, NotesMap>();
        dependencies.TryRegisterMongoMap<NoteLink, NoteLinkMap>();
        dependencies.TryRegisterMongoMap<NoteNotification, NoteNotificationMap>();

        // AddSingleton returns the collection, so the calls chain; each service lives as one
        // instance for the whole container, so NoteLinkUpdateService shares the single
        // INotesService.
        dependencies
            .AddSingleton<INotesRepository, NotesRepository>()
            .AddSingleton<INotesService, NotesService>()
            .AddSingleton<INoteNotificationService, NoteNotificationService>()
            .AddSingleton<INoteLinksUpdateService, NoteLinkUpdateService>()
            .AddSingleton<INoteUsersUpdateService, NoteUsersUpdateService>()
            .AddSingleton<IExtendedRepository<NoteNotification>, ExtendedRepository<NoteNotification>>();
    }
}
