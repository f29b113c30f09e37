/*
 * A user id with the services linked to that user, and the role names in each.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class UserModel
    {
        public Guid Id { get; set; }

        public IList<ServiceModel> Services { get; set; }
    }
}
