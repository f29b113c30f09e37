/*
 * Check-task contract. StartCheck submits documents with certificate info, warrant and patch
 * options, recipients and a docflow type string, and returns a CheckTask. A task can be fetched
 * again by id or by link href. The documents of a DocflowCheckResult load as a map from
 * CheckDocument to content.
 */
using System;
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternDocflowApiV2Checker
    {
        CheckTask GetCheckTask(string checkTaskId);

        CheckTask StartCheck(Guid portalUserId, AUO auo, IEnumerable<ExternPackageDocument> documents, CertificateInfo certificateInfo, CheckWarrantOption checkWarrantOption, CheckPatchOption checkPatchOption, string recipient, string finalrecipient, string docflowType);

        CheckTask GetCheckTaskByTaskLinkHref(string taskLinkHref);

        Dictionary<CheckDocument, IDataWithSize> LoadContentsForCheckResult(DocflowCheckResult docflowCheckResult);
    }
}
