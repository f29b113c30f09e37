/*
 * Inspects, remuxes, repairs and joins video recordings, using ffprobe and ffmpeg through
 * FFMpegCore and flvmeta as a child process. Failures mostly become a sentinel result (false, -1,
 * null or an invalid CheckResult) instead of an exception. The ffmpeg and flvmeta methods pass
 * tool output to the caller's callbacks. The methods are independent and share no state.
 */
using System.Diagnostics;
using System.Text;

using FFMpegCore;
using FFMpegCore.Enums;
using FFMpegCore.Exceptions;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors;

public static class FFMpegUtils
{
    /// <summary>
    /// Validity verdict, plus the ffprobe error lines or exception message behind it.
    /// </summary>
    public record CheckResult(bool IsValid, string[] Errors);

    public static async Task<CheckResult> CheckFile(string fileName)
    {
        try
        {
            var ffProbeResult = await FFProbe.AnalyseAsync(fileName, new FFOptions
            {
                LogLevel = FFMpegLogLevel.Error
            });
            // A file counts as valid only with a positive duration, at least one video stream and
            // no ffprobe error lines. For example, a 30 s audio-only file is invalid because it
            // has no video stream.
            return new CheckResult(ffProbeResult.Duration.TotalMilliseconds > 0 && ffProbeResult.VideoStreams.Count > 0 && ffProbeResult.ErrorData.Count <= 0, [.. ffProbeResult.ErrorData]);
        }
        catch (FFMpegException ffME)
        {
            // The ffmpeg exception message becomes the single error. Other exceptions give an
            // empty error list.
            return new CheckResult(false, [ffME.Message]);
        }
        catch (InvalidOperationException)
        {
            return new CheckResult(false, []);
        }
        catch
        {
            return new CheckResult(false, []);
        }
    }

    public static async Task<long> GetDurationSec(string fileName)
    {
        try
        {
            var ffProbeResult = await FFProbe.AnalyseAsync(fileName, new FFOptions
            {
                LogLevel = FFMpegLogLevel.Error
            });
            // The cast truncates: 12.9 s becomes 12, and anything under one second becomes 0,
            // which is distinct from the -1 failure value.
            return (long)ffProbeResult.Duration.TotalSeconds;
        }
        catch (FFMpegException)
        {
            // ignored
        }
        catch (InvalidOperationException)
        {
            // ignored
        }
        catch
        {
            // ignored
        }

        return -1;
    }

    public static async Task<bool> ConvertToMp4(string inputFile, string outputFile, Action<string> onOutput, Action<string> onError)
    {
        try
        {
            // Stream-copies audio and video into outputFile and adds fast start, so the MP4 index
            // sits at the front of the file. Any exception gives false.
            return await FFMpegArguments
                         .FromFileInput(inputFile, true)
                         .OutputToFile(outputFile, overwrite: true, options => options.WithAudioCodec("copy").WithVideoCodec("copy").WithFastStart())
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

    public static async Task<string?> RepairFile(string fileName, Action<string> onOutput, Action<string> onError)
    {
        // For /rec/a.flv the output path is /rec/a_repaired.flv.
        var repairedFileName = Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, Path.GetFileNameWithoutExtension(fileName) + "_repaired" + Path.GetExtension(fileName));
        var process = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = "flvmeta",
                ArgumentList = { fileName, repairedFileName },
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            }
        };
        using (process)
        {
            var outputBuilder = new StringBuilder();
            var errorBuilder  = new StringBuilder();
            // Each line is collected and also forwarded to the caller's callback. These handlers
            // may be invoked on thread-pool threads.
            process.OutputDataReceived += (s, e) =>
            {
                if (e.Data is null)
                    return;
                outputBuilder.AppendLine(e.Data);
                onOutput(e.Data);
            };
            process.ErrorDataReceived += (s, e) =>
            {
                if (e.Data is null)
                    return;
                errorBuilder.AppendLine(e.Data);
                onError(e.Data);
            };

            // Start is outside any try block, so a failure to launch flvmeta throws to the caller.
            // A false return from Start gives null.
            if (!process.Start())
                return null;

            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            try
            {
                // Errors while waiting are swallowed and flvmeta's exit code is never checked. The
                // result depends only on whether the repaired file exists.
                await process.WaitForExitAsync();
            }
            catch (InvalidOperationException)
            {
                // ignored;
            }
            catch
            {
                // ignored
            }

            return File.Exists(repairedFileName) ? repairedFileName : null;
        }
    }

    public static async Task<bool> ConcatFiles(IEnumerable<string> files, string outputFile, Action<string> onOutput, Action<string> onError)
    {
        try
        {
            // Joins the files with the concat demuxer and stream-copies audio and video on one
            // thread, so the inputs need matching codec parameters. Any exception gives false.
            return await FFMpegArguments
                         .FromDemuxConcatInput(files)
                         .OutputToFile(outputFile, overwrite: true, options => options.WithAudioCodec("copy").WithVideoCodec("copy").UsingThreads(1))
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
