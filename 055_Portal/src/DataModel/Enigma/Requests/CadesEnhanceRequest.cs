/*
 * Request to enhance a CAdES signature stream, targeting CadesT unless set otherwise.
 */
using System.IO;
using Portal.DataModel.Enigma.Common;

namespace Portal.DataModel.Enigma.Requests
{
    public class CadesEnhanceRequest
    {
        public Stream Signature { get; set; }

        public CadesType DesirableCadesType { get; set; } = CadesType.CadesT;
    }
}
