/*
 * Wraps the ffmpeg command-line tool for recording edits. It can check that ffmpeg is available,
 * and it delegates concatenation and duration probing to FFMpegUtils. It can also download a
 * stored file to local disk and cut a source file into stream-copied segments.
 * TrimMultipleSegmentsAsync builds an argument list per time range and runs RunFfmpegProcessAsync
 * for each range in turn. After each run it checks that the segment file exists.
 * RunFfmpegProcessAsync keeps the most recent output lines through AddFfmpegLine for error
 * logging, and kills the process tree when cancelled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Files;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting.Pull.Executors;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Services.VideoEditor
{
    public static class FFmpegVideoEditorHelper
    {
        /// <summary>
        /// Runs "ffmpeg -version"; the result is true only when the process starts and exits with
        /// code 0. Any exception, such as the executable not being found, yields false.
        /// </summary>
        public static async Task<bool> CheckFFmpegAvailableAsync()
        {
            try
            {
                using var process = new Process();
                process.StartInfo = new ProcessStartInfo
                    {
                        FileName = "ffmpeg",
                        Arguments = "-version",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                    };
                if (!process.Start())
                    return false;

                await process.WaitForExitAsync();
                return process.ExitCode == 0;
            }
            catch
            {
                return false;
            }
        }

        public static Task<bool> ConcatFilesAsync(IEnumerable<string> inputFiles, string outputFile, Action<string> onOutput, Action<string> onError)
        {
            return FFMpegUtils.ConcatFiles(inputFiles, outputFile, onOutput, onError);
        }

        public static Task<long> GetDurationSecAsync(string filePath)
        {
            return FFMpegUtils.GetDurationSec(filePath);
        }

        /// <summary>
        /// FileMode.Create truncates an existing local file before the downloaded blob content is
        /// copied into it.
        /// </summary>
        public static async Task SaveFileFromBarrel(IFileStorage storage, string remoteFilePath, string localFilePath, CancellationToken cancellationToken = default)
        {
            // Создание директории, если она не существует
            var directory = Path.GetDirectoryName(localFilePath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            await using var fileStream = File.Open(localFilePath, FileMode.Create, FileAccess.Write);
            var blob = await storage.DownloadFileAsync(remoteFilePath);
            {
                {
                    // The await using disposes the blob content stream once the copy completes.
                    await using var stream = blob.Content;
                    await blob.Content.CopyToAsync(fileStream, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Returns segment paths in the same order as the ranges. An empty range list returns an
        /// empty list without creating the directory.
        /// </summary>
        public static async Task<List<string>> TrimMultipleSegmentsAsync(
            string sourceFilePath,
            IReadOnlyList<RecordingTimeRange> ranges,
            string outputDirectory,
            ILogger logger,
            CancellationToken cancellationToken = default)
        {
            if (ranges.Count == 0)
                return [];

            Directory.CreateDirectory(outputDirectory);

            var segmentFiles = new List<string>(ranges.Count);

            for (var i = 0; i < ranges.Count; i++)
            {
                var range = ranges[i];
                // Zero-length or reversed ranges throw, and segments already written for earlier
                // ranges stay on disk.
                if (range.EndMs <= range.StartMs)
                    throw new InvalidOperationException($"Invalid time range: StartMs({range.StartMs}) must be less than EndMs({range.EndMs})");
                // The three-digit index yields segment-000.mp4, segment-001.mp4 and so on. These
                // names sort in range order for up to 1000 segments.
                var segmentPath = Path.Combine(outputDirectory, $"segment-{i:D3}.mp4");

                // Format: -y -ss <start> -i "input" -t <duration> -map 0:v:0 -map 0:a? -c copy -movflags +faststart "output"
                var startSec = (range.StartMs / 1000.0).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
                // InvariantCulture keeps '.' as the decimal separator whatever the locale. For
                // example, StartMs 61500 and EndMs 75250 give "61.5" and a duration of "13.75".
                var durationSec = ((range.EndMs - range.StartMs) / 1000.0).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);

                // -y overwrites an existing segment file. -map 0:v:0 takes the first video stream,
                // and 0:a? takes audio only if present. -c copy avoids re-encoding, and +faststart
                // moves the index to the file start.
                var arguments = new[]
                    {
                        "-y", "-hide_banner", "-loglevel", "error", "-nostats", "-ss", startSec, "-i", sourceFilePath, "-t", durationSec,
                        "-map", "0:v:0", "-map", "0:a?", "-c", "copy",
                        "-movflags", "+faststart", segmentPath,
                    };

                logger.LogInformation(
                    "Starting FFmpeg fast-trim for segment {segmentIndex}/{segmentCount}: {startMs}-{endMs}ms -> {segmentPath}",
                    i + 1,
                    ranges.Count,
                    range.StartMs,
                    range.EndMs,
                    segmentPath);

                // Segments run one at a time, and an exception from any run aborts the remaining
                // ranges.
                await RunFfmpegProcessAsync(arguments, logger, cancellationToken);

                // A zero exit code alone is not trusted; the output file must also exist.
                if (!File.Exists(segmentPath))
                {
                    logger.LogError("File {segmentPath} does not exist", segmentPath);
                    throw new InvalidOperationException("Segment file not created: " + segmentPath);
                }

                segmentFiles.Add(segmentPath);
            }

            return segmentFiles;
        }

        /// <summary>
        /// Each argument is added to ArgumentList separately, so paths containing spaces are passed
        /// without manual quoting.
        /// </summary>
        private static async Task RunFfmpegProcessAsync(IReadOnlyList<string> arguments, ILogger logger, CancellationToken cancellationToken)
        {
            using var process = new Process();
            process.StartInfo = new ProcessStartInfo
                {
                    FileName = "ffmpeg",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
            foreach (var argument in arguments)
                process.StartInfo.ArgumentList.Add(argument);
            // Each queue holds at most MaxCapturedFfmpegLines lines, so only the tail of a long
            // run is kept for the failure log.
            var recentOutput = new Queue<string>(MaxCapturedFfmpegLines);
            var recentError = new Queue<string>(MaxCapturedFfmpegLines);
            process.OutputDataReceived += (_, e) => AddFfmpegLine(recentOutput, e.Data);
            process.ErrorDataReceived += (_, e) => AddFfmpegLine(recentError, e.Data);

            if (!process.Start())
            {
                logger.LogError("Starting FFmpeg process error");
                throw new InvalidOperationException("Failed to start ffmpeg process");
            }

            // Asynchronous line reading must start after Start for the OutputDataReceived and
            // ErrorDataReceived handlers to receive lines.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            try
            {
                // On cancellation, the process tree is killed before the
                // OperationCanceledException is rethrown to the caller.
                await process.WaitForExitAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                TryTerminateProcess(process, logger);
                throw;
            }

            if (process.ExitCode != 0)
            {
                // "<empty>" marks a stream that produced no captured lines.
                var stdoutTail = recentOutput.Count == 0 ? "<empty>" : string.Join(Environment.NewLine, recentOutput);
                var stderrTail = recentError.Count == 0 ? "<empty>" : string.Join(Environment.NewLine, recentError);
                logger.LogError(
                    "FFmpeg process failed with exit code {exitCode}. Last stdout lines:\n{stdoutTail}\nLast stderr lines:\n{stderrTail}",
                    process.ExitCode,
                    stdoutTail,
                    stderrTail);
                throw new InvalidOperationException($"FFmpeg trimming failed with exit code {process.ExitCode}");
            }
        }

        /// <summary>
        /// Null or whitespace lines are ignored; null is also what the process events deliver at
        /// end of stream. When the buffer is full, the oldest line is dropped before the new one is
        /// added.
        /// </summary>
        private static void AddFfmpegLine(Queue<string> buffer, string? line)
        {
            if (string.IsNullOrWhiteSpace(line))
                return;

            if (buffer.Count >= MaxCapturedFfmpegLines)
                buffer.Dequeue();

            buffer.Enqueue(line);
        }

        /// <summary>
        /// Termination failures are only logged, so the caller still sees the original cancellation
        /// exception.
        /// </summary>
        private static void TryTerminateProcess(Process process, ILogger logger)
        {
            try
            {
                if (!process.HasExited)
                    process.Kill(entireProcessTree: true);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Failed to terminate FFmpeg process after cancellation");
            }
        }

        private const int MaxCapturedFfmpegLines = 200;
    }
}
