/*
 * Holds an anonymous participant's identifier and display name, both set once at construction.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class Anonymous
    {
        public Anonymous(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private init; }
        public string Name { get; private init; }
    }
}
