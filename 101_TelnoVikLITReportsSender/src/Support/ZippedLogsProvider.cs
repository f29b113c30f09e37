/*
 * Packs the application's text logs into a zip archive. It lists the *.txt files in the logs root
 * directory, drops those that match documentSerializer-log.*, adds the rest to a compressor and
 * writes the archive into a data builder's stream.
 */
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public class ZippedLogsProvider : IZippedLogsProvider
    {
        [NotNull]
        public IDataWithSize Get()
        {
            var logsDirectory = new Directory(ApplicationLocation.LogsLocation.RootDirectory.GetPath());
            var files = logsDirectory
                .GetFiles("*.txt")
                .Except(logsDirectory.GetFiles("documentSerializer-log.*")).ToArray();
            var filesForZip = files;
            var zipArchive = new FilesZipCompressor();
            zipArchive.AddFiles(filesForZip);
            var dataBuilder = new DataBuilder();
            // The stream is disposed before GetData is called, so the data is taken only after
            // compression finishes and the stream is closed.
            using(var dataStream = dataBuilder.GetWritableStream())
                zipArchive.Compress(dataStream);
            return dataBuilder.GetData();
        }
    }
}
