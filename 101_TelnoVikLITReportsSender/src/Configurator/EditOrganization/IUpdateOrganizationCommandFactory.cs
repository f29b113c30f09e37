/*
 * Builds an UpdateOrganizationCommand from the model before and after editing, plus an optional
 * event id.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public interface IUpdateOrganizationCommandFactory
    {
        UpdateOrganizationCommand Create(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModelAfter, Guid? eventId);
    }
}
