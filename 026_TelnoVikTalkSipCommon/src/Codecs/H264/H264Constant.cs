/*
 * Converts an H.264 profile-level-id hex string into a profile and a level, and back again.
 * Parsing splits the value into three bytes: profile_idc, profile-iop and level_idc. The level
 * byte maps to an H264Level, and the first two bytes are checked in order against a pattern table,
 * where the first match sets the profile. The level also selects macroblock-rate and frame-size
 * limits, which the Max properties and AvailablePixelPerFrame read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Talk.Sip.Common.Codecs.H264;

/// <summary>
/// Fmtp parameter names and the codec name that VideoFormatExtensions uses to read and filter H.264
/// formats.
/// </summary>
internal class H264Constant
{
    public const string ProfileLevelId                = "profile-level-id";
    public const string PacketizationMode             = "packetization-mode";
    public const string H264CodecName                 = "H264";
    public const string MaxFrameSize                  = "max-fs";
    public const string MaxMacroblocksPerSecond       = "max-mbps";
    public const string MaxStaticMacroblocksPerSecond = "max-smbps";
    public const string MaxDpb                        = "max-dpb";
    public const string ConstrainedBaselineChromeDefaultFormat = "42e01f";
}

public class H264ProfileLevelId
{
    private const  byte                                      ConstraintSet3Flag = (byte)16;
    /// <summary>
    /// Order matters: the constructor takes the first row whose idc equals the top byte and whose
    /// pattern matches profile-iop, and GetProfileString takes the first row for a profile. For
    /// example, 0xE0 is 11100000; against x1xx0000 the kept bits 01001111 give 0x40, which equals
    /// the required ones, so 0x42 with 0xE0 is ConstrainedBaseline.
    /// </summary>
    private static readonly List<(byte, BitPattern, H264Profile)> ProfilePatterns = new()
    {
        (0x42, new BitPattern("x1xx0000"), H264Profile.ConstrainedBaseline),
        (0x4D, new BitPattern("1xxx0000"), H264Profile.ConstrainedBaseline),
        (0x58, new BitPattern("11xx0000"), H264Profile.ConstrainedBaseline),
        (0x42, new BitPattern("x0xx0000"), H264Profile.Baseline),
        (0x58, new BitPattern("10xx0000"), H264Profile.Baseline),
        (0x4D, new BitPattern("0x0x0000"), H264Profile.Main),
        (0x64, new BitPattern("00000000"), H264Profile.High),
        (0x64, new BitPattern("00001100"), H264Profile.ConstrainedHigh),
        (0xF4, new BitPattern("00000000"), H264Profile.PredictiveHigh444),
        (0x6E, new BitPattern("00000000"), H264Profile.PredictiveHigh444),
        (0x7A, new BitPattern("00000000"), H264Profile.PredictiveHigh444),
        (0xF4, new BitPattern("00000000"), H264Profile.PredictiveHigh444),
        (0x6E, new BitPattern("00010000"), H264Profile.PredictiveHigh444),
        (0x7A, new BitPattern("00010000"), H264Profile.PredictiveHigh444),
        (0xF4, new BitPattern("00010000"), H264Profile.PredictiveHigh444),
        (0x2C, new BitPattern("00010000"), H264Profile.PredictiveHigh444),
    };

    /// <summary>
    /// Has an entry for every H264Level value, so every level the constructor produces finds a key
    /// here; Unknown reuses the Level5_2 limits.
    /// </summary>
    private static readonly Dictionary<H264Level, LevelConstraint> _levelConstraints  = new()
    {
        {H264Level.Level1, new LevelConstraint(maxMacroblocksPerSecond: 1485, maxMacroblockFrameSize: 99)},
        {H264Level.Level1_b, new LevelConstraint(maxMacroblocksPerSecond: 1485, maxMacroblockFrameSize: 99)},
        {H264Level.Level1_1, new LevelConstraint(maxMacroblocksPerSecond: 3000, maxMacroblockFrameSize: 396)},
        {H264Level.Level1_2, new LevelConstraint(maxMacroblocksPerSecond: 6000, maxMacroblockFrameSize: 396)},
        {H264Level.Level1_3, new LevelConstraint(maxMacroblocksPerSecond: 11880, maxMacroblockFrameSize: 396)},
        {H264Level.Level2, new LevelConstraint(maxMacroblocksPerSecond: 11880, maxMacroblockFrameSize: 396)},
        {H264Level.Level2_1, new LevelConstraint(maxMacroblocksPerSecond: 19800, maxMacroblockFrameSize: 792)},
        {H264Level.Level2_2, new LevelConstraint(maxMacroblocksPerSecond: 20250, maxMacroblockFrameSize: 1620)},
        {H264Level.Level3, new LevelConstraint(maxMacroblocksPerSecond: 40500, maxMacroblockFrameSize: 1620)},
        {H264Level.Level3_1, new LevelConstraint(maxMacroblocksPerSecond: 108000, maxMacroblockFrameSize: 3600)},
        {H264Level.Level3_2, new LevelConstraint(maxMacroblocksPerSecond: 216000, maxMacroblockFrameSize: 5120)},
        {H264Level.Level4, new LevelConstraint(maxMacroblocksPerSecond: 245760, maxMacroblockFrameSize: 8192)},
        {H264Level.Level4_1, new LevelConstraint(maxMacroblocksPerSecond: 245760, maxMacroblockFrameSize: 8192)},
        {H264Level.Level4_2, new LevelConstraint(maxMacroblocksPerSecond: 522240, maxMacroblockFrameSize: 8704)},
        {H264Level.Level5, new LevelConstraint(maxMacroblocksPerSecond: 589824, maxMacroblockFrameSize: 22080)},
        {H264Level.Level5_1, new LevelConstraint(maxMacroblocksPerSecond: 983040, maxMacroblockFrameSize: 36864)},
        {H264Level.Level5_2, new LevelConstraint(maxMacroblocksPerSecond: 2073600, maxMacroblockFrameSize: 36864)},
        {H264Level.Unknown, new LevelConstraint(maxMacroblocksPerSecond: 2073600, maxMacroblockFrameSize: 36864)},
    };

    /// <summary>
    /// One shared instance with Level1 and the default profile Baseline. Setting its properties
    /// changes it for every caller, and its ToString gives 42000a.
    /// </summary>
    public static H264ProfileLevelId Default = new H264ProfileLevelId(H264Level.Level1);

    public H264Profile Profile           { get; set; }
    public H264Level   Level             { get; set; }
    public int         MaxMacroblocksPerSecond => _levelConstraints[Level].MaxMacroblocksPerSecond;
    public int         MaxMacroblockFrameSize  => _levelConstraints[Level].MaxMacroblockFrameSize;

    private H264ProfileLevelId(H264Level level)
    {
        Level = level;
    }

    /// <summary>
    /// Reads the string as hexadecimal, so input that is not hex makes int.Parse throw. Fewer than
    /// six digits leaves the upper bytes zero: 1f gives profile_idc 0, profile-iop 0 and level 31.
    /// </summary>
    private H264ProfileLevelId(string profileString)
    {
        var profile                = int.Parse(profileString, System.Globalization.NumberStyles.HexNumber);
        var level                  = profile       & 0xFF;                                           // (profile & 0x00FF);
        var profileIop             = (byte)((profile >> 8) & 0xFF);                                  // (profile & 0xFF00) >> 8
        var profileProfileIdcFirst = (profile >> 16) & 0xFF;                                         //  (profile & 0xFF0000) >> 16

        // This profile stays in place when no pattern row matches.
        Profile = H264Profile.PredictiveHigh444;
        Level   = (H264Level)level;

        switch (Level)
        {
            // Level byte 11 stands for both 1.1 and 1b. For example, 42f00b gives Level1_b because
            // 0xF0 has bit 0x10 set, while 42e00b gives Level1_1.
            case H264Level.Level1_1:
                // Set constraint set flag for Level 1b.
                Level = (profileIop & ConstraintSet3Flag) != 0 ? H264Level.Level1_b : H264Level.Level1_1;
                break;
            case H264Level.Level1_b:
            case H264Level.Level1:
            case H264Level.Level1_2:
            case H264Level.Level1_3:
            case H264Level.Level2:
            case H264Level.Level2_1:
            case H264Level.Level2_2:
            case H264Level.Level3:
            case H264Level.Level3_1:
            case H264Level.Level3_2:
            case H264Level.Level4:
            case H264Level.Level4_1:
            case H264Level.Level4_2:
            case H264Level.Level5:
            case H264Level.Level5_1:
            case H264Level.Level5_2:
                break;
            // A level byte with no named value, such as 14, becomes Unknown and then gets the
            // Level5_2 limits.
            default:
                Level = H264Level.Unknown;
                break;
        }

        foreach (var (profileIdc, bitPattern, profileValue) in ProfilePatterns)
        {
            if (profileProfileIdcFirst == profileIdc && bitPattern.IsMatch(profileIop))
            {
                Profile = profileValue;
                return;
            }
        }
    }

    public override string ToString()
    {
        // X2 writes the level as upper-case hex and the result is then lowered.
        // ConstrainedBaseline with Level3_1 gives 42e0 plus 1F, which becomes 42e01f.
        var levelIdc = ((int)Level).ToString("X2").PadLeft(2, '0');
        return (GetProfileString() + levelIdc).ToLower();
    }

    private string GetProfileString()
    {
        if (Profile == H264Profile.ConstrainedBaseline)
        {
            return "42e0"; // special case, not in specs, but in common use
        }

        if (Profile == H264Profile.ConstrainedHigh)
        {
            // profile-iop 0x0C, matching the "00001100" pattern for ConstrainedHigh.
            return "640c";
        }

        // Other profiles use the idc of their first table row followed by 00, so Main gives 4D00
        // and PredictiveHigh444 gives F400.
        return ProfilePatterns.FirstOrDefault(x => x.Item3 == Profile).Item1.ToString("X2").PadRight(4, '0');
    }

    public static H264ProfileLevelId Parse(string profileString) => new(profileString);


    /// <summary>
    /// Passes the requested frame rate and this level's frame-size and macroblock-rate limits on to
    /// DecoderPerformance.
    /// </summary>
    public long AvailablePixelPerFrame(int maxFramePerSecond)
    {
        var levelConstraint = _levelConstraints[Level];
        return DecoderPerformance.CalculateAvailableResolutionForFpsH264(maxFramePerSecond, levelConstraint.MaxMacroblockFrameSize, levelConstraint.MaxMacroblocksPerSecond);
    }

    /// <summary>
    /// Matches one byte against an eight-character pattern read from the most significant bit down.
    /// An x ignores that bit, a 1 requires it set, and any other character requires it clear.
    /// </summary>
    internal struct BitPattern
    {
        private readonly byte mask;
        private readonly byte masked_value;

        public BitPattern(string bitMask)
        {
            var maskOne  = CreateMask('x', bitMask);
            mask         = (byte)(0xFF - maskOne);
            masked_value = CreateMask('1', bitMask);
        }

        /// <summary>
        /// Sets bit (7 minus index) for each position that holds c. A pattern that is not exactly
        /// eight characters yields 0, which makes mask 0xFF and masked_value 0, so only a zero byte
        /// matches.
        /// </summary>
        private static byte CreateMask(char c, string bitMask)
        {
            int mask = 0;
         
            if (8 != bitMask.Length)
                return (byte)mask;
            for (int index = 0; index < 8; ++index)
            {
                if (bitMask[index] == c)
                    mask += Convert.ToInt32(Math.Pow(2.0, 8 - index - 1));
            }
            return (byte)mask;
        }

        public bool IsMatch(byte value) => masked_value == (value & (uint)mask);
    }

    private struct LevelConstraint
    {
        public LevelConstraint(int maxMacroblocksPerSecond, int maxMacroblockFrameSize)
        {
            MaxMacroblocksPerSecond = maxMacroblocksPerSecond;
            MaxMacroblockFrameSize = maxMacroblockFrameSize;
        }

        public int MaxMacroblocksPerSecond { get; }
        public int MaxMacroblockFrameSize { get; }
    }
}
