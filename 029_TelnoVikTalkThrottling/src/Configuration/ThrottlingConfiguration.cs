/*
 * Settings object with two integer throttling values, filled from configuration.
 */
namespace TelnoVik.Talk.Throttling.Configuration
{
    public class ThrottlingConfiguration
    {
        public int AllowedSecondsInExhaustion { get; set; }
        public int AllowParallelRequestQuota { get; set; }
    }
}
