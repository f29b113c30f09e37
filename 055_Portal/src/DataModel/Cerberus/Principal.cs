/*
 * Identifies a principal by a type and a string id. The static factories fix the type and fill the
 * id: the Guid-based ones store the Guid's default string form, ServiceCenter stores the given
 * code as is, and the two parameterless factories leave Id null. The internal constructor is
 * marked JsonConstructor, so Json.NET can still build instances from id and type.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class Principal
    {
        [JsonConstructor]
        internal Principal(string id, PrincipalType type)
        {
            Id = id;
            Type = type;
        }
        
        public static Principal User(Guid id)
        {
            // Example: a Guid id is stored as its default hyphenated string, such as
            // "00000000-0000-0000-0000-000000000000" for Guid.Empty.
            return new Principal(id.ToString(), PrincipalType.User);
        }
        
        public static Principal Application(Guid id)
        {
            return new Principal(id.ToString(), PrincipalType.Application);
        }
        
        public static Principal KonturEmployee()
        {
            return new Principal(null, PrincipalType.KonturEmployee);
        }
        
        public static Principal UsersGroup(Guid id)
        {
            return new Principal(id.ToString(), PrincipalType.UsersGroup);
        }
        
        public static Principal PandoraRole(Guid id)
        {
            return new Principal(id.ToString(), PrincipalType.PandoraRole);
        }
        
        public static Principal Partner()
        {
            return new Principal(null, PrincipalType.Partner);
        }
        
        public static Principal ServiceCenter(string code)
        {
            return new Principal(code, PrincipalType.ServiceCenter);
        }

        public static Principal PandoraUser(Guid id)
        {
            return new Principal(id.ToString(), PrincipalType.PandoraUser);
        }

        public static Principal PandoraApplication(Guid id)
        {
            return new Principal(id.ToString(), PrincipalType.PandoraApplication);
        }

        public string Id { get; set; }
        
        public PrincipalType Type { get; set; }
    }
}
