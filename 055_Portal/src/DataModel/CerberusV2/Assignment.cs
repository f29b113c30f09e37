using System.Diagnostics.CodeAnalysis;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Информация о выдаче роли принципалу.
    /// </summary>
    public class Assignment
    {
        /// <summary>
        /// Роль.
        /// </summary>
        public string Role { get; set; }
    }
}
