namespace Portal.DataModel.Enigma.Common
{
    /// <summary>
    /// CAdES signature form. The order matters (VerifyResponseExtensions): CadesT and every later
    /// form carry a signature timestamp; CadesBes has none.
    /// </summary>
    public enum CadesType
    {
        CadesBes,
        CadesT,
        CadesXType1,
        CadesXType2,
        CadesXLongType1,
        CadesXLongType2,
        CadesA
    }
}
