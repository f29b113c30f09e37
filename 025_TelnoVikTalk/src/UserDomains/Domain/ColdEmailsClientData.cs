/*
 * Holds client details for cold emails, tagged by ClientType, with one data object for each kind.
 * The constructor stores what it receives and does not check that the filled object matches Type,
 * so any of the three may be null. The nested DataAnnotations attributes take effect only when a
 * validator reads them. Required also rejects empty strings, and StringLength here sets only a
 * maximum.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.UserDomains.Domain;

public class ColdEmailsClientData
{
    /// <summary>
    /// Values start at 1, so an unset zero value matches no member.
    /// </summary>
    public enum ClientType
    {
        NaturalPerson = 1,
        SoleProprietor = 2, //ИП
        JuridicalPerson = 3,
    }
    public ClientType Type { get; set; }
    public NaturalPersonData NaturalPerson { get; set; }
    public JuridicalPersonData JuridicalPerson { get; set; }
    public SoleProprietorData SoleProprietor { get; set; }

    public ColdEmailsClientData(ClientType type, NaturalPersonData naturalPerson = null, JuridicalPersonData juridicalPerson = null, SoleProprietorData soleProprietor = null)
    {
        Type = type;
        NaturalPerson = naturalPerson;
        JuridicalPerson = juridicalPerson;
        SoleProprietor = soleProprietor;
    }

    public class NaturalPersonData
    {
        [Obsolete]
        public string FirstName { get; set; }
        [Obsolete]
        public string SurName { get; set; }
        [Obsolete]
        public string PatronymicName { get; set; }
        [StringLength(12)]
        public string Inn { get; set; }
        public string Fio { get; set; }
    }

    public class JuridicalPersonData
    {
        [Required]
        [MaxLength(500)]
        public string Name { get; set; }
        [StringLength(13)]
        public string Ogrn { get; set; }
        [Required]
        [MaxLength(3000)]
        public string Address { get; set; }
    }

    public class SoleProprietorData //ИП
    {
        [Required]
        [MaxLength(255)]
        public string FirstName { get; set; }
        [Required]
        [MaxLength(255)]
        public string SurName { get; set; }
        [MaxLength(500)]
        public string PatronymicName { get; set; } //Отчество при наличии
        [StringLength(15)]
        public string OgrnIp { get; set; } //ОГРНИП
    }
}
