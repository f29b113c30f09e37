/*
 * Reply listing LastLogonInfo entries in one public field.
 */
using System.Collections.Generic;

namespace Portal.Auth
{
    public class GetLastLogonInfoResponse
    {
        public List<LastLogonInfo> UsersLogonInfo;
    }
}
