/*
 * Declares controlling unit lookups: one unit by code, or Find overloads filtered by type, by code
 * prefix, or both.
 */
using System;
using System.Collections.Generic;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;

namespace Kontur.KELite.Api.Client.V1.ControllingUnits
{
    /// <summary>
    /// What ControllingUnitsClient does, as its callers use it.
    /// </summary>
    public interface IControllingUnitsClient
    {
        ControllingUnitDTO Get(string code);
        /// <summary>
        /// realOnly defaults to true in the overloads that take a type and to false in the others,
        /// so leaving it out changes the filter between overloads.
        /// </summary>
        IEnumerable<ControllingUnitDTO> Find(ControllingUnitType type, string prefix, bool realOnly = true);
        IEnumerable<ControllingUnitDTO> Find(ControllingUnitType type, bool realOnly = true);
        IEnumerable<ControllingUnitDTO> Find(string prefix, bool realOnly = false);
        IEnumerable<ControllingUnitDTO> Find(bool realOnly = false);
    }
}
