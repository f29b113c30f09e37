/*
 * Tests how ToWebError turns exceptions into a status code and error body, and that the ErrorCode
 * and ErrorCodes groups yield the same code strings.
 */
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkCommon;

public class WebErrorTests
{
    [Fact]
    public void Talk_errors_keep_status_code_and_message_while_other_errors_follow_the_mappings()
    {
        // A Talk NotFoundException maps to 404 and keeps its code and message, with NotFound as
        // its subtype.
        var (status, error) = new NotFoundException(ErrorCodes.Common.EntityNotFound, "Комната не найдена").ToWebError(false);
        Assert.Equal(404, status);
        Assert.Equal("EntityNotFound", error.ErrorCode);
        Assert.Equal("Комната не найдена", error.ErrorMessage);
        Assert.Equal("NotFound", error.ErrorSubType);

        // An ArgumentException maps to 400 and passes its own message through.
        var (argumentStatus, argumentError) = new ArgumentException("bad take").ToWebError(false);
        Assert.Equal(400, argumentStatus);
        Assert.Equal("bad take", argumentError.ErrorMessage);

        // Any other exception maps to 500, and its message, which holds a file path, must not
        // reach the body.
        var (otherStatus, otherError) = new IOException("disk path /secret").ToWebError(false);
        Assert.Equal(500, otherStatus);
        Assert.DoesNotContain("secret", otherError.ErrorMessage);
    }

    [Fact]
    public void Both_code_groups_of_a_name_can_be_used()
    {
        Assert.Equal("FederationsAcceptOnlyAccess", (string)ErrorCode.Federations.AcceptOnlyAccess);
        Assert.Equal("FederationsAcceptOnlyAccess", (string)ErrorCodes.Federations.AcceptOnlyAccess);
        Assert.Equal("EntityNotFound", (string)ErrorCode.Common.EntityNotFound);
        Assert.Equal("EntityNotFound", (string)ErrorCodes.Common.EntityNotFound);
        // InvalidPageToken is declared in both ClientsTelemetry and Common, and both convert to
        // the same string.
        Assert.Equal("InvalidPageToken", (string)ErrorCodes.ClientsTelemetry.InvalidPageToken);
        Assert.Equal("InvalidPageToken", (string)ErrorCodes.Common.InvalidPageToken);
    }
}
