/*
 * Declares lookups of the pack ids for a gfv or gf, with separate Fns variants, and availability
 * checks for a gfv that can report through an IMessageWriter.
 */
using System.Collections.Generic;
using Kontur.MessageWriters;

namespace Kontur.FormsClassification.Packs
{
    public interface IFormInPackHelper
    {
        List<int> GetPacksForForm(int gfv);
        List<int> GetPacksForFormat(int gf);
        List<int> GetPacksForFnsForm(int gfv);
        List<int> GetPacksForFnsFormat(int gf);
        bool IsAvailable(int gfv, bool isCorrective, IEnumerable<int> serviceIds);
        bool IsAvailable(int gfv, bool isCorrective, IEnumerable<int> serviceIds, IMessageWriter writer);
    }
}
