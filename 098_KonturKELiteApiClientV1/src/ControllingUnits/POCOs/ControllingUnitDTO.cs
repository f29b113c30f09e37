/*
 * One controlling unit: its code, name, type, active flag and the certificates attached to it.
 */
using System.Collections.Generic;
using Kontur.KELite.Api.Client.V1.Common.POCOs;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs
{
    public class ControllingUnitDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public ControllingUnitType Type { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The collection may be null, but when it is present it holds no null entries.
        /// </summary>
        [CanBeNull, ItemNotNull]
        public IEnumerable<CertificateDto> Certificates { get; set; }
    }
}
