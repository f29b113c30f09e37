namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
    /// <summary>
    ///     Нужно для того, чтобы в дизайнере форм можно было редактировать формы, которые напрямую от него не наследуются
    /// </summary>
    public class AddOrganizationFormBase : WithCommandForm<CreateOrganizationCommandResult>
    {
    }
}
