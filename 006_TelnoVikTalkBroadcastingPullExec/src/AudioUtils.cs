/*
 * Checks, repairs, joins and remuxes AAC audio recordings with external tools: the faad decoder
 * runs directly as a child process, and ffmpeg runs through FFMpegCore. The repair methods write a
 * sibling file named after the input with a _repaired suffix. They return that path, or null when
 * no such file appears. The ffmpeg-based methods forward tool output to the caller's onOutput and
 * onError callbacks and turn any exception into a false or null result, so callers see failure
 * only through the return value. No state is kept between calls.
 */
using System.Diagnostics;
using System.Text;

using FFMpegCore;
using FFMpegCore.Enums;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors;

public static class AudioUtils
{
    private const string FaadExecutable = "faad";
    /// <summary>
    /// Number of leading bytes RepairM4AFile skips before handing the rest to faad. A file of this
    /// size or smaller is treated as holding no audio.
    /// </summary>
    private const int M4AHeaderSize     = 44;

    /// <summary>
    /// Returns true only when faad exits with code 0 and neither stream contains "Error opening
    /// file" (case-insensitive). A nonzero exit code on its own also yields false.
    /// </summary>
    public static async Task<bool> CheckM4AFile(string fileName)
    {
        var processInfo = new ProcessStartInfo
        {
            FileName               = FaadExecutable,
            ArgumentList           = { "-i", fileName },
            RedirectStandardOutput = true,
            RedirectStandardError  = true,
            UseShellExecute        = false,
            CreateNoWindow         = true
        };

        var outputBuilder = new StringBuilder();
        var errorBuilder  = new StringBuilder();
        var process       = new Process();
        using (process)
        {
            process.StartInfo             = processInfo;
            process.EnableRaisingEvents   = true;
            process.OutputDataReceived   += (_, e) =>
            {
                if (e.Data is not null)
                    outputBuilder.AppendLine(e.Data);
            };
            process.ErrorDataReceived += (_, e) =>
            {
                if (e.Data is not null)
                    errorBuilder.AppendLine(e.Data);
            };

            process.Start();
            // Both streams are drained asynchronously into the builders, so neither pipe can fill
            // up and stall faad while the method waits for it to exit.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            await process.WaitForExitAsync();

            var output = outputBuilder.ToString();

            // The text check comes before the exit code, so a run that reports this error is
            // rejected even if faad exited with 0.
            if (errorBuilder.ToString().Contains("Error opening file", StringComparison.OrdinalIgnoreCase) ||
                output.Contains("Error opening file", StringComparison.OrdinalIgnoreCase))
            {
                return false; // File is corrupted
            }

            return process.ExitCode == 0;
        }
    }

    public static async Task<string?> RepairM4AFile(string fileName)
    {
        // Output paths sit beside the input: for /rec/a.m4a they are /rec/a_repaired.m4a and
        // /rec/a_raw.m4a.
        var repairedFileName = Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, Path.GetFileNameWithoutExtension(fileName) + "_repaired" + Path.GetExtension(fileName));
        var rawFile          = Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, Path.GetFileNameWithoutExtension(fileName) + "_raw" + Path.GetExtension(fileName));

        // FileInfo.Length throws if the input does not exist, so a missing file surfaces as an
        // exception rather than as null.
        var fileInfo = new FileInfo(fileName);
        if (fileInfo.Length <= M4AHeaderSize)
        {
            // File is too small to contain valid AAC data
            await using var _ = File.Create(repairedFileName);
            // An input of 44 bytes or less produces an empty repaired file, and its path is
            // returned rather than null.
            return repairedFileName;
        }

        await using (var source = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        await using (var destination = new FileStream(rawFile, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            // Every byte after the first 44 is copied into the _raw file, which becomes faad's
            // input. An existing _raw file is overwritten.
            source.Seek(M4AHeaderSize, SeekOrigin.Begin);
            await source.CopyToAsync(destination);
        }

        if (!File.Exists(rawFile))
            return null;

        var faadProcess = new Process();
        using (faadProcess)
        {
            // faad gets -a with the repaired path, and the raw file as its input. Its exit code
            // and output are not read, so success is judged only by whether the repaired file
            // exists afterwards.
            faadProcess.StartInfo = new ProcessStartInfo
            {
                FileName        = FaadExecutable,
                ArgumentList    = { "-a", repairedFileName, rawFile },
                UseShellExecute = false,
                CreateNoWindow  = true
            };
            faadProcess.Start();
            await faadProcess.WaitForExitAsync();
            return File.Exists(repairedFileName) ? repairedFileName : null;
        }
    }

    /// <summary>
    /// Remuxes a WebM file by stream copy into the _repaired sibling path and regenerates
    /// timestamps with -fflags +genpts. A failed ffmpeg run throws because throwOnError is true,
    /// and that exception, like any other, becomes null.
    /// </summary>
    public static async Task<string?> RepairWebMFile(string fileName, Action<string> onOutput, Action<string> onError)
    {
        var repairedFileName = Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, Path.GetFileNameWithoutExtension(fileName) + "_repaired" + Path.GetExtension(fileName));
        try
        {
            await FFMpegArguments
                  .FromFileInput(fileName, true)
                  .OutputToFile(repairedFileName, overwrite: true, options => options.WithCopyCodec().WithCustomArgument("-fflags +genpts").UsingThreads(1))
                  .NotifyOnOutput(onOutput)
                  .NotifyOnError(onError)
                  .ProcessAsynchronously(true, new FFOptions { LogLevel = FFMpegLogLevel.Error });
        }
        catch (InvalidOperationException)
        {
            return null;
        }
        catch
        {
            return null;
        }

        return File.Exists(repairedFileName) ? repairedFileName : null;
    }

    /// <summary>
    /// Joins the files through ffmpeg's concat demuxer and re-encodes the audio to AAC on a single
    /// thread. Any exception, including the one thrown for a failed run, becomes false.
    /// </summary>
    public static async Task<bool> ConcatM4AFiles(IEnumerable<string> files, string outputFile, Action<string> onOutput, Action<string> onError)
    {
        try
        {
            return await FFMpegArguments
                         .FromDemuxConcatInput(files)
                         .OutputToFile(outputFile, overwrite: true, options => options.WithAudioCodec("aac").WithCustomArgument("-fflags +genpts").UsingThreads(1))
                         .NotifyOnOutput(onOutput)
                         .NotifyOnError(onError)
                         .ProcessAsynchronously(true, new FFOptions { LogLevel = FFMpegLogLevel.Error });
        }
        catch (InvalidOperationException)
        {
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Copies the audio stream unchanged, without re-encoding, so ffmpeg picks the output container
    /// from outputFile's extension. Any exception gives false.
    /// </summary>
    public static async Task<bool> ConvertM4AToAac(string inputFile, string outputFile, Action<string> onOutput, Action<string> onError)
    {
        try
        {
            return await FFMpegArguments
                         .FromFileInput(inputFile, true)
                         .OutputToFile(outputFile, overwrite: true, options => options.WithAudioCodec("copy").UsingThreads(1))
                         .NotifyOnOutput(onOutput)
                         .NotifyOnError(onError)
                         .ProcessAsynchronously(true, new FFOptions { LogLevel = FFMpegLogLevel.Error });
        }
        catch (InvalidOperationException)
        {
            return false;
        }
        catch
        {
            return false;
        }
    }
}
