/*
 * ASP.NET Core middleware that runs the rest of the request pipeline and then records the response
 * status code in the audit log. If any later component throws, it passes the exception, context,
 * audit writer, environment and logger to an extension method instead.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Helpers;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.Host.Extensions;

using System;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Common.Host;

public class TalkWebHostExceptionMiddleware
{
    private readonly ILogger<TalkWebHostExceptionMiddleware> logger;
    /// <summary>
    /// Used only by being passed to the exception handler below.
    /// </summary>
    private readonly IWebHostEnvironment webHostEnvironment;
    private readonly RequestDelegate next;
    private readonly IAuditLogWriter auditLogWriter;

    public TalkWebHostExceptionMiddleware(ILogger<TalkWebHostExceptionMiddleware> logger,
                                          IWebHostEnvironment webHostEnvironment,
                                          RequestDelegate next,
                                          IAuditLogWriter auditLogWriter)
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
            // Runs only when the downstream pipeline finished without throwing, so a failed
            // request is audited through the catch path instead.
            AuditLogEventHelper.LogStatusCodeToAuditEvent<TalkWebHostExceptionMiddleware>(context, auditLogWriter, logger);
        }
        catch (Exception exception)
        {
            await exception.HandleTalkWebHostException<TalkWebHostExceptionMiddleware>(context, auditLogWriter, webHostEnvironment, logger);
        }
    }
}
