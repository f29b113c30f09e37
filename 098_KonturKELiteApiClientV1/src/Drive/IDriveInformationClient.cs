namespace Kontur.KELite.Api.Client.V1.Drive
{
    using System;
    using Accounts;
    using POCOs;

    /// <summary>
    /// What DriveInformationClient does, as its callers use it.
    /// </summary>
    public interface IDriveInformationClient
    {
        DriveInformationDTO CreateDriveInformation(IAccountKey accountKey, DriveInformationRequestDTO driveInformationRequestDto);
    }
}
