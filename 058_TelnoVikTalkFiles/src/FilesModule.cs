/*
 * Registers the module's services: the File entity with its map in the Mongo context, and the
 * service and uploader factory as singletons. DependsOn names the Mongo and file storage modules
 * that this module relies on.
 */
using Backyard;
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Files.Configuration;
using TelnoVik.Talk.Files.Containers.Image;
using TelnoVik.Talk.Files.Domain;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Files
{
    [DependsOn(typeof(MongoDbModule), typeof(FileStorageModule))]
    public class FilesModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // FileMap is the map registered for File, so its collection, known subtypes and id
            // settings apply to every stored record.
            dependencies.ConfigureMongoDbContext(builder => builder.TryAddEntity<File, FileMap>(dependencies));
            dependencies.AddSingleton<IFilesService, FilesService>();
            dependencies.AddSingleton<IFileUploaderFactory, FileUploaderFactory>();
        }
    }
}
