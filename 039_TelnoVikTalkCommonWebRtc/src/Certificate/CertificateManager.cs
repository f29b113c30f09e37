namespace TelnoVik.Talk.Common.WebRtc.Certificate;

/// <summary>
/// Creates the certificate once through the provider and hands the same one out afterwards.
/// </summary>
public class CertificateManager : ICertificateManager
{
    public CertificateManager(ICertificateProvider certificateProvider)
    {
        _certificate = new Lazy<CertificateData>(() =>
        {
            var (certificate, privateKey) = certificateProvider.Create();
            return new CertificateData(certificate, privateKey);
        });
    }

    public CertificateData GetOrCreate() => _certificate.Value;

    private readonly Lazy<CertificateData> _certificate;
}
