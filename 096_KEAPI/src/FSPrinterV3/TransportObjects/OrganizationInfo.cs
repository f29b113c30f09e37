namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Organization data nested in AccountInfo.
    /// </summary>
    public class OrganizationInfo
    {
        /// <summary>
        /// КПП организации
        /// </summary>
        public string Kpp { get; set; }
    }
}
