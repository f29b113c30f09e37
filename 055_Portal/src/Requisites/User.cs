/*
 * A user is a Guid id and a non-null requisites set; every property is required when Json.NET
 * deserializes it.
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    [JsonObject(ItemRequired = Required.Always)]
    public class User : IEntity, IRequisitesEntity
    {
        public User(Guid id, Requisites requisites)
        {
            if (requisites == null)
                throw new ArgumentNullException("requisites");

            Id = id;
            Requisites = requisites;
        }

        public Guid Id { get; private set; }
        public Requisites Requisites { get; private set; }
    }
}
