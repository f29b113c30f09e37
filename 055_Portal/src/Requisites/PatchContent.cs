/*
 * Describes one change to requisites as a set of updated values plus a list of names to delete,
 * and refuses at construction a change that would do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portal.Common;

// ReSharper disable once CheckNamespace
namespace Portal.Requisites
{
    /// <summary>
    /// Содержимое запросов на изменение реквизитов
    /// </summary>
    public class PatchContent
    {
        private RequisitesBase updatesProp;

        public PatchContent(RequisitesBase updates, IList<string> deletes = null)
        {
            if (updates == null)
                updates = new RequisitesBase();
            // Example: empty updates with deletes null or [] throws; empty updates with deletes
            // ["x"] passes. The check runs only here, not when the properties are set later.
            bool nothingToDelete = deletes == null || !deletes.Any();
            if (!updates.Any() && nothingToDelete)
                throw new ArgumentException("Запрос должен содержать хотя бы один обновляемый или удаляемый реквизит.");

            Updates = updates;
            Deletes = deletes;
        }

        /// <summary>
        /// Обновляемые реквизиты
        /// </summary>
        public RequisitesBase Updates
        {
            get => updatesProp;
            set => updatesProp = value ?? new RequisitesBase();
        }

        /// <summary>
        /// Удаляемые реквизиты
        /// </summary>
        public IList<string> Deletes { get; set; }

        public IEnumerable<string> GetAllRequisiteNames()
        {
            var updates = Updates?.Keys ?? Enumerable.Empty<string>();
            var deletes = Deletes ?? Enumerable.Empty<string>();

            // Duplicates are kept: updates {a, b} with deletes [b] yields a, b, b.
            return updates.Concat(deletes);
        }
    }
}
