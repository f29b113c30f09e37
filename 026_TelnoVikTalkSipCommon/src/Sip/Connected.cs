/*
 * Declares an async callback that receives SIP codec information and returns a Task.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Sip.Common.Codecs;

namespace TelnoVik.Talk.Sip.Common.Sip;

public delegate Task Connected(SipCodecsInformation sipCodecsInformation);
