/*
 * Holds attribute updates and deletions for a client. The constructor rejects a patch that would
 * change nothing, and GetAllRequisiteNames lists every name the patch touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portal.Common;

namespace Portal.ApiKeys
{
    public class ClientAttributesPatch
    {
        public ClientAttributesPatch(RequisitesBase updates, IList<string> deletes = null)
        {
            // A null updates becomes an empty RequisitesBase, so Updates is never null and the
            // Any() call below cannot run on null.
            updates ??= new RequisitesBase();
            var noDeletes = deletes is null || !deletes.Any();
            
            // Example: empty updates with null deletes throws, while empty updates with deletes
            // ["x"] passes.
            if (!updates.Any() && noDeletes)
                throw new ArgumentException("Запрос должен содержать хотя бы один обновляемый или удаляемый атрибут.");

            Updates = updates;
            Deletes = deletes;
        }

        public RequisitesBase Updates { get; }
        public IList<string> Deletes { get; }

        public IEnumerable<string> GetAllRequisiteNames()
        {
            // Deletes may be null, so both sides fall back to empty before concatenation, with
            // update keys first.
            var requisiteNames = Updates?.Keys ?? Enumerable.Empty<string>();
            var deleteNames = Deletes ?? Enumerable.Empty<string>();

            return requisiteNames.Concat(deleteNames);
        }
    }
}
