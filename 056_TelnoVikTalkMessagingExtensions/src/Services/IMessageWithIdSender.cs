/*
 * Declares an async contract that publishes an event and yields a Guid.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Messaging.Extensions.Services;

public interface IMessageWithIdSender
{
    /// <summary>
    /// TEvent must be a class with a public parameterless constructor.
    /// </summary>
    Task<Guid> PublishWithIdAsync<TEvent>(TEvent evt, CancellationToken token = default) where TEvent : class, new();
}
