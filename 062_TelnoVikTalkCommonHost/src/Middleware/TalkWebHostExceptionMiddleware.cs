/*
 * Wraps the rest of the pipeline. After a run without exceptions, it records the response status
 * code to the audit log. If an exception occurs, it passes it to a shared handler along with the
 * audit writer, environment and logger.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.Host.Extensions;
using Microsoft.AspNetCore.Hosting;
using TelnoVik.Talk.AuditLog.Helpers;

using System;
using System.Threading.Tasks;


namespace TelnoVik.Talk.Common.Host.Middleware
{
    public class TalkWebHostExceptionMiddleware
    {
        public TalkWebHostExceptionMiddleware(
            ILogger<TalkWebHostExceptionMiddleware> logger,
            IWebHostEnvironment webHostEnvironment,
            RequestDelegate next,
            IAuditLogWriter auditLogWriter
            )
        {
            this.logger = logger;
            this.webHostEnvironment = webHostEnvironment;
            this.next = next;
            this.auditLogWriter = auditLogWriter;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await next(context);
                // This runs only when nothing was thrown downstream. A cancellation caused by the
                // client aborting skips both this logging and the error handler.
                AuditLogEventHelper.LogStatusCodeToAuditEvent(context, auditLogWriter, logger);
            }
            catch (OperationCanceledException) when (context.RequestAborted.IsCancellationRequested)
            {
                // ignored
            }
            catch (Exception exception)
            {
                // Cancellations that were not caused by the client disconnecting still reach this
                // handler.
                await exception.HandleTalkWebHostException(context, auditLogWriter, webHostEnvironment, logger);
            }
        }

        private readonly ILogger<TalkWebHostExceptionMiddleware> logger;
        private readonly IWebHostEnvironment webHostEnvironment;
        private readonly RequestDelegate next;
        private readonly IAuditLogWriter auditLogWriter;
    }
}
