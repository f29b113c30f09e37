/*
 * Maps action names to the handler types resolved for them.
 */
namespace TelnoVik.Talk.WebSockets;

public class WsHandlerRegistration
{
    public IDictionary<string, Type> Types { get; set; } = new Dictionary<string, Type>();
}
