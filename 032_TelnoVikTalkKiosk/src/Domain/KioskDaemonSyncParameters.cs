/*
 * Bundles the machine name, both version strings and the four device lists that
 * KioskDaemon.ModifyForSync takes, in get-only properties that the constructor sets once.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDaemonSyncParameters
    {
        /// <summary>
        /// Arguments are stored as given, and the arrays are not copied, so later changes to them
        /// are visible through these properties.
        /// </summary>
        public KioskDaemonSyncParameters(string machineName, string version, string frontVersion, KioskDevice[] cameraDevices, KioskDevice[] microphoneDevices, KioskDevice[] speakerDevices, KioskScreenDevice[] screenDevices)
        {
            MachineName = machineName;
            FrontVersion = frontVersion;
            Version = version;
            CameraDevices = cameraDevices;
            MicrophoneDevices = microphoneDevices;
            SpeakerDevices = speakerDevices;
            ScreenDevices = screenDevices;
        }

        public string MachineName { get; }
        public string Version { get; }
        public string FrontVersion { get; }
        public KioskDevice[] CameraDevices { get; }
        public KioskDevice[] MicrophoneDevices { get; }
        public KioskDevice[] SpeakerDevices { get; }
        public KioskScreenDevice[] ScreenDevices { get; }
    }
}
