/*
 * Availability flag for uploading external files; CreateDefault returns it disabled, as does the
 * parameterless constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ExternalUploadFilesFeatureLimit : FeatureLimit, IFeatureLimit<ExternalUploadFilesFeatureLimit>
{
    public ExternalUploadFilesFeatureLimit()
    {
    }

    public ExternalUploadFilesFeatureLimit(bool available) : base(available)
    {
    }

    public static ExternalUploadFilesFeatureLimit CreateDefault()
    {
        return new ExternalUploadFilesFeatureLimit(false);
    }
}
