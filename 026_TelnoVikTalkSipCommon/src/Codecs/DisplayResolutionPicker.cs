/*
 * Works out the resolution and frame rate to send for a negotiated video format.
 * PickDisplayResolution orders the configured resolution levels by the chosen strategy and
 * dispatches on codec. For H264 and VP8, decoder limits read from the fmtp parameters are first
 * checked against those levels, and the first level that fits is returned. When none fits, a size
 * is derived from the limits and the requested aspect ratio through CreateDisplayResolution. For
 * other codecs, or when no usable limits are present, the target pixel count and the first
 * available fps are used instead.
 */
using System;
using System.Linq;

using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.Sip.Common.Codecs.H264;
using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    public static class DisplayResolutionPicker
    {
        public static DisplayResolution PickDisplayResolution(this VideoFormat videoFormat,
                                                              int              aspectRatioWidth,
                                                              int              aspectRatioHeight,
                                                              int              targetPixelPerFrame,
                                                              DisplayResolutionPickerStrategy pickerStrategy,
                                                              int[]            availableFps,
                                                              ResolutionLevel[] resolutionLevels
        )
        {
            // An empty fps list is replaced by 30, so later availableFps[0] lookups always have a
            // value.
            if (!availableFps.Any())
                availableFps = new[] {30};
            // BestFps sorts levels by fps and any other strategy sorts them by pixel area, both
            // highest first, so the first fitting level found later is the best one under that
            // strategy.
            var orderedResolutionLevels = resolutionLevels.OrderByDescending(x => pickerStrategy == DisplayResolutionPickerStrategy.BestFps
                                                                                          ? x.Fps
                                                                                          : x.Height * x.Width
            ).ToArray();

            if (videoFormat.Codec == VideoCodecsEnum.H264)
                return PickForH264(videoFormat, aspectRatioWidth, aspectRatioHeight, targetPixelPerFrame, availableFps, orderedResolutionLevels);

            if (videoFormat.Codec == VideoCodecsEnum.VP8)
                return PickForVp8(videoFormat, aspectRatioWidth, aspectRatioHeight, targetPixelPerFrame, availableFps, orderedResolutionLevels);

            // Codecs other than H264 and VP8 skip the limit checks entirely.
            return CreateDisplayResolution(aspectRatioWidth, aspectRatioHeight, targetPixelPerFrame, availableFps[0]);
        }

        private static DisplayResolution PickForVp8(VideoFormat videoFormat,
                                                    int         aspectRatioWidth,
                                                    int         aspectRatioHeight,
                                                    int         targetPixelPerFrame,
                                                    int[]       availableFps,
                                                    ResolutionLevel[]       resolutionLevels
        )
        {
            // VP8 limits are used only when both max-fs and max-fr are present and parse as
            // integers; otherwise the target fallback at the end applies.
            var parameters = FmtpOption.Parse(videoFormat.Parameters);
            if (parameters.Options.TryGetValue("max-fs", out var vp8FrameSizeString)
                && parameters.Options.TryGetValue("max-fr", out var vp8FrameRateString)
                && int.TryParse(vp8FrameSizeString, out var vp8FrameSize)
                && int.TryParse(vp8FrameRateString, out var maxFrameRate))
            {
                // Configured levels come first; a level must satisfy both the max-fr and the
                // max-fs limit.
                var resFromLevels = TryPickFromLevelsVP8(vp8FrameSize, maxFrameRate, resolutionLevels);
                if (resFromLevels is not null)
                    return resFromLevels;

                // Takes the first entry, in the caller's order, that does not exceed max-fr, so
                // the order of the list matters here. A result of 0 means none did, and max-fr
                // itself is used.
                var maxFrameRateInAvailableList = availableFps.FirstOrDefault(x => maxFrameRate >= x);
                if (maxFrameRateInAvailableList == 0)
                    maxFrameRateInAvailableList = maxFrameRate;
                //Вот тут конкретно может возникнуть случай, когда параметры потоковой передачи не самые оптимальные,
                //но придерживаться header его будем, так как на другой стороне все равно читают такой заголовок
                long maxPixelPerFrame = DecoderPerformance.CalculateAvailableFpsVP8(vp8FrameSize);
                return CreateDisplayResolution(aspectRatioWidth, aspectRatioHeight, maxPixelPerFrame, maxFrameRateInAvailableList);
            }

            return CreateDisplayResolution(aspectRatioWidth, aspectRatioHeight, targetPixelPerFrame, availableFps[0]);
        }

        private static DisplayResolution PickForH264(VideoFormat videoFormat,
                                                     int         aspectRatioWidth,
                                                     int         aspectRatioHeight,
                                                     int         targetPixelPerFrame,
                                                     int[]       availableFps,
                                                     ResolutionLevel[] resolutionLevels
        )
        {
            var parameters = FmtpOption.Parse(videoFormat.Parameters);
            // max-mbps is preferred over max-smbps. max-fs and one of those two must both parse as
            // integers for the explicit limits to be used.
            if (parameters.Options.TryGetValue("max-fs", out var maxFrameSizeMacroblockString)
                && (parameters.Options.TryGetValue("max-mbps", out var maxMacroblockPerSecondString) || parameters.Options.TryGetValue("max-smbps", out maxMacroblockPerSecondString))
                && int.TryParse(maxFrameSizeMacroblockString, out var maxMacroblockFrameSize)
                && int.TryParse(maxMacroblockPerSecondString, out var maxMacroblocksPerSecond)
            )
                return PickFromParameters(aspectRatioWidth,
                                          aspectRatioHeight,
                                          targetPixelPerFrame,
                                          availableFps,
                                          maxMacroblockFrameSize,
                                          maxMacroblocksPerSecond,
                                          resolutionLevels);

            // Without explicit limits, the limits implied by the profile-level-id are used when
            // that parse yields a value.
            var profileLevelId = videoFormat.TryParseH264ProfileLevel();
            if (profileLevelId != null)
                return PickFromParameters(aspectRatioWidth,
                                          aspectRatioHeight,
                                          targetPixelPerFrame,
                                          availableFps,
                                          profileLevelId.MaxMacroblockFrameSize,
                                          profileLevelId.MaxMacroblocksPerSecond,
                                          resolutionLevels);

            return CreateDisplayResolution(aspectRatioWidth, aspectRatioHeight, targetPixelPerFrame, availableFps[0]);
        }

        private static DisplayResolution PickFromParameters(int   aspectRatioWidth,
                                                            int   aspectRatioHeight,
                                                            int   targetPixelPerFrame,
                                                            int[] availableFps,
                                                            int   maxMacroblockFrameSize,
                                                            int   maxMacroblocksPerSecond,
                                                            ResolutionLevel[] resolutionLevels
        )
        {
            //Самый простой случай - исходный видеопоток можно обработать по кайфу, без потери качества
            var resFromLevels = TryPickFromLevelsH264(maxMacroblockFrameSize, maxMacroblocksPerSecond, resolutionLevels);
            // A level that fits the decoder limits wins outright; the computed fallback runs only
            // when none does.
            if (resFromLevels is not null)
                return resFromLevels;

            //Чет не повезло - надо будет выбирать лучшее из плохого, чего нам тоже не очень-то и хочется
            (long maxPixelPerFrame, int maxFpsForMaxPixelPerFrame) = GetMaxPixelPerFrame(targetPixelPerFrame, availableFps, maxMacroblockFrameSize, maxMacroblocksPerSecond);
            // The fallback frame rate comes from GetMaxPixelPerFrame rather than from a configured
            // level.
            return CreateDisplayResolution(aspectRatioWidth, aspectRatioHeight, maxPixelPerFrame, maxFpsForMaxPixelPerFrame);
        }

        private static DisplayResolution? TryPickFromLevelsH264(int maxMacroblockFrameSize, int maxMacroblocksPerSecond, ResolutionLevel[] resolutionLevels)
        {
            foreach (var resolutionLevel in resolutionLevels)
            {
                // A level fits when its width times height does not exceed the pixels per frame
                // the decoder allows at that level's fps. A level with Fps 0 makes
                // CalculateAvailableResolutionForFpsH264 throw.
                var maxPixelPerFrame = DecoderPerformance.CalculateAvailableResolutionForFpsH264(resolutionLevel.Fps,
                                                                                                 maxMacroblockFrameSize,
                                                                                                 maxMacroblocksPerSecond);
                var requiredResolution = resolutionLevel.Width * resolutionLevel.Height;
                if (maxPixelPerFrame >= requiredResolution)
                    return DisplayResolution.FromResolutionLevel(resolutionLevel);
            }

            return default;
        }

        private static DisplayResolution? TryPickFromLevelsVP8(int maxMacroblockFrameSize, int maxFps, ResolutionLevel[] resolutionLevels)
        {
            foreach (var resolutionLevel in resolutionLevels)
            {
                // The VP8 per-frame budget does not depend on fps, so fps only filters levels
                // against max-fr. For example, max-fs 3600 gives 921600 pixels, which admits
                // 1280x720 but not 1920x1080.
                if (resolutionLevel.Fps <= maxFps)
                {
                    var maxPixelPerFrame = DecoderPerformance.CalculateAvailableFpsVP8(maxMacroblockFrameSize);
                    var requiredResolution = resolutionLevel.Width * resolutionLevel.Height;
                    if (maxPixelPerFrame >= requiredResolution)
                        return DisplayResolution.FromResolutionLevel(resolutionLevel);
                }
            }

            return null;
        }

        private static (long maxResolutionForFps, int maxFps) GetMaxPixelPerFrame(int targetPixelPerFrame, int[] availableFps, int maxMacroblockFrameSize, int maxMacroblocksPerSecond)
        {
            // Starts at -1 so the first fps always replaces it; with an empty list, (-1, -1) is
            // returned.
            var bestResolutionForFps = (maxResolutionForFps: -1L, maxFps: -1);
            // Frame rates are tried from lowest to highest. The budget per frame never grows as
            // fps rises, because max-mbps is divided by fps while the max-fs cap stays fixed.
            foreach (int fps in availableFps.OrderBy(x => x))
            {
                long pixelPerFrame = DecoderPerformance.CalculateAvailableResolutionForFpsH264(fps, maxMacroblockFrameSize, maxMacroblocksPerSecond);
                //This happens if fps is too high for these parameters
                if (pixelPerFrame <= bestResolutionForFps.maxResolutionForFps)
                    break;

                // A budget above the target is capped to the target. Example: target 921600, fps
                // [15, 30], max-fs 3600 and max-mbps 108000. 15 fps gives 921600, kept as (921600,
                // 15); 30 fps also gives 921600, which is not larger, so the loop stops and 15 fps
                // stays.
                if (pixelPerFrame >= targetPixelPerFrame)
                    bestResolutionForFps = (targetPixelPerFrame, fps);
                else
                    bestResolutionForFps = (pixelPerFrame, fps);
            }

            return bestResolutionForFps;
        }

        private static DisplayResolution CreateDisplayResolution(int aspectRatioWidth, int aspectRatioHeight, long maxPixelPerFrame, int fps)
        {
            // The product of the ratio terms, for example 16*9=144, is the pixel count of one
            // ratio unit.
            int currentResolutionInRatio = aspectRatioWidth * aspectRatioHeight;
            //следующая матеша решает систему уравнений целочисленными числами
            //w/h = aspectRatioWidth/aspectRatioHeight
            //w*h = maxPixelPerFrame
            //выражаем neededHeight из первого уравнения и подставляем во второе
            //затем сокращаем и получается выражение для neededHeight
            double commonRatio = Math.Sqrt(maxPixelPerFrame / currentResolutionInRatio);
            //округляем до 10, чтобы не было странных разрешений
            return new DisplayResolution
                {
                    Width          = aspectRatioWidth * (int)commonRatio / 10 * 10,
                    Height         = aspectRatioHeight * (int)commonRatio / 10 * 10,
                    FramePerSecond = fps
                };
        }
    }
}
