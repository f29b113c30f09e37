/*
 * Records the outcome of one equipment check: a separate status for camera, microphone and
 * speakers, plus the time the check ran. KioskDaemon holds one instance and replaces it whole
 * through ModifyEquipmentCheckStatus. The init accessors allow values only at construction or in
 * an object initializer.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskEquipmentCheckStatus
    {
        public KioskEquipmentCheckStatus()
        {
        }

        public KioskEquipmentCheckStatus(KioskDeviceCheckStatus cameraCheckStatus, KioskDeviceCheckStatus microphoneCheckStatus, KioskDeviceCheckStatus speakersCheckStatus, DateTime lastCheckDate)
        {
            CameraCheckStatus = cameraCheckStatus;
            MicrophoneCheckStatus = microphoneCheckStatus;
            SpeakersCheckStatus = speakersCheckStatus;
            LastCheckDate = lastCheckDate;
        }

        public KioskDeviceCheckStatus CameraCheckStatus { get; init; }

        public KioskDeviceCheckStatus MicrophoneCheckStatus { get; init; }

        public KioskDeviceCheckStatus SpeakersCheckStatus { get; init; }

        public DateTime LastCheckDate { get; init; }
    }
}
