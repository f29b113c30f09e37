/*
 * Holds a client's details for one of three client kinds. Type names the kind, and the matching
 * nested payload carries its fields while the others can stay null. Type and the three payloads
 * are set independently, so readers should pick the payload by Type. The DataAnnotations
 * attributes take effect only when a validator or model binder checks the object.
 */
using System.ComponentModel.DataAnnotations;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ColdEmailsClientData
    {
        public ColdEmailsClientData(ClientType type,
                                    NaturalPersonData? naturalPerson = null,
                                    JuridicalPersonData? juridicalPerson = null,
                                    SoleProprietorData? soleProprietor = null)
        {
            Type = type;
            NaturalPerson = naturalPerson;
            JuridicalPerson = juridicalPerson;
            SoleProprietor = soleProprietor;
        }

        public ClientType Type { get; set; }
        public NaturalPersonData? NaturalPerson { get; set; }
        public JuridicalPersonData? JuridicalPerson { get; set; }
        public SoleProprietorData? SoleProprietor { get; set; }

        /// <summary>
        /// Numbering starts at 1, so SoleProprietor is 2 and JuridicalPerson is 3; the default
        /// value 0 matches no member.
        /// </summary>
        public enum ClientType
        {
            NaturalPerson = 1,
            SoleProprietor,
            JuridicalPerson,
        }

        [UsedImplicitly]
        public class NaturalPersonData
        {
            /// <summary>
            /// Marked obsolete with the message that Fio replaces it, as are SurName and
            /// PatronymicName below.
            /// </summary>
            [Obsolete("Заменен на Fio")]
            public string? FirstName { get; set; }

            [Obsolete("Заменен на Fio")]
            public string? SurName { get; set; }

            [Obsolete("Заменен на Fio")]
            public string? PatronymicName { get; set; }

            /// <summary>
            /// Caps Inn at 12 characters with no minimum; a null value passes StringLength
            /// validation.
            /// </summary>
            [StringLength(12)]
            public string? Inn { get; set; }

            public string? Fio { get; set; }
        }

        [UsedImplicitly]
        public class JuridicalPersonData
        {
            /// <summary>
            /// Required rejects null and, by default, empty or whitespace-only strings; MaxLength
            /// caps the name at 500 characters.
            /// </summary>
            [Required]
            [MaxLength(500)]
            public string Name { get; set; }

            [StringLength(13)]
            public string? Ogrn { get; set; }

            [Required]
            [MaxLength(3000)]
            public string Address { get; set; }
        }

        [UsedImplicitly]
        public class SoleProprietorData
        {
            [Required]
            [MaxLength(255)]
            public string FirstName { get; set; }

            [Required]
            [MaxLength(255)]
            public string SurName { get; set; }

            [MaxLength(500)]
            public string? PatronymicName { get; set; }

            [StringLength(15)]
            public string? OgrnIp { get; set; }
        }
    }
}
