/*
 * A requisites event that also carries a Previous requisites set.
 */
using Portal.Requisites;

namespace Portal.Requisites
{
    public class RequisitesDetailedEvent : RequisitesEvent
    {
        public Requisites Previous { get; set; }
    }
}
