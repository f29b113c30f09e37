/*
 * Callback signature that receives one sample buffer as raw bytes.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Patch;

public delegate void WriteDataDelegate(byte[] sample);
