/*
 * Values equal the H.264 level_idc byte, ten times the level number, so 0x1F is Level3_1.
 */
namespace TelnoVik.Talk.Sip.Common.Codecs.H264;

public enum H264Level
{
    Level1_b = 0,
    Level1 = 10,
    Level1_1 = 11,
    Level1_2 = 12,
    Level1_3 = 13,
    Level2 = 20,
    Level2_1 = 21,
    Level2_2 = 22,
    Level3 = 30,
    Level3_1 = 31,
    Level3_2 = 32,
    Level4 = 40,
    Level4_1 = 41,
    Level4_2 = 42,
    Level5 = 50,
    Level5_1 = 51,
    Level5_2 = 52,
    Unknown = int.MaxValue,
}
