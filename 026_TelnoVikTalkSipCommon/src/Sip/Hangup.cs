/*
 * Declares a parameterless async callback, which ISipCall exposes as OnHangup.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Sip.Common.Sip;

public delegate Task Hangup();
