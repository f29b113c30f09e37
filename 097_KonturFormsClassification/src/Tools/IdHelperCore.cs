using System;
using Kontur.FormsClassification.Exceptions;

namespace Kontur.FormsClassification.Tools
{
    /// <summary>
    /// Класс умеет создавать и парсить идентификаторы CommonCore: (GFV)
    /// </summary>
    public static class IdHelperCore
    {
        // Значение, правее которого будет дополняться идентификатор группы.
        public const int VariantDim = 100;
        // Значение, правее которого будет дополняться идентификатор среза.
        public const int FormatDim = 1000;

        private const int minGFValue = 100100;

        private const int minValue = 100101;

        /// <summary>
        /// Получить идентификатор группы, формата и варианта
        /// </summary>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="formatId">Идентификатор формата</param>
        /// <param name="variantId">Идентификатор варианта</param>
        /// <returns>GFV</returns>
        public static int GetId(int groupId, int formatId, int variantId)
        {
            // Group, format and variant must be positive; variant below 100 and format below 1000.
            if (variantId >= VariantDim || formatId >= FormatDim || groupId <= 0 || formatId <= 0 || variantId <= 0) 
                throw new ArgumentException("Недопустимое значение параметра groupId, formatId или variantId.");
            // Example: group 1, format 57, variant 2 gives 100000 + 5700 + 2 = 105702.
            return 100000 * groupId + VariantDim * formatId + variantId;
        }

        /// <summary>
        /// Получить идентификатор группы и формата
        /// </summary>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="formatId">Идентификатор формата</param>
        /// <returns>GF</returns>
        internal static int GetId(int groupId, int formatId)
        {
            if (formatId >= FormatDim || groupId <= 0 || formatId <= 0)
                throw new ArgumentException("Недопустимое значение параметра groupId или formatId.");
            return 100000 * groupId + VariantDim * formatId;
        }

        /// <summary>
        /// Получить идентификатор группы
        /// </summary>
        /// <param name="id">GFV</param>
        public static int GetGroupId(int id)
        {
            CheckFormatId(id);
            // Example: 105702 / 1000 / 100 = 1.
            return id / FormatDim / VariantDim;
        }

        /// <summary>
        /// Получить идентификатор формата
        /// </summary>
        /// <param name="id">GFV</param>
        public static int GetFormatId(int id)
        {
            CheckFormatId(id);
            // Example: 105702 / 100 % 1000 = 57.
            return id / VariantDim % FormatDim;
        }

        /// <summary>
        /// Получить идентификатор варианта
        /// </summary>
        /// <param name="id">GFV</param>
        public static int GetVariantId(int id)
        {
            CheckId(id);
            // Example: 105702 % 100 = 2.
            return id % VariantDim;
        }

        public static void CheckId(int gfv)
        {
            if (IncorrectGFV(gfv))
				throw new InvalidGFVException(gfv, $"Идентификатор формы не может быть меньше {minValue}.");
		}

        public static void CheckFormatId(int id)
        {
            if (IncorrectGF(id))
				throw new InvalidGFVException(id, $"Идентификатор формы не может быть меньше {minValue}.");
		}

        public static bool IncorrectGFV(int id) => id < minValue;

        public static bool IncorrectGF(int id) => id < minGFValue;

        public static int ParseGFV(string gfvString, IClassification classification)
        {
            if (!TryParseGFV(gfvString, out var gfv, classification)) 
                throw new UnknownGFVException(gfvString);
            return gfv;
        }

        public static bool TryParseGFV(string gfvString, out int gfv, IClassification classification)
        {
            // A failed parse leaves gfv at 0, which the range check rejects.
            int.TryParse(gfvString, out gfv);
            if (IncorrectGFV(gfv))
                return false;
            // Called only for its side effect; whatever GetForm does with an unknown id decides
            // the outcome.
            classification.GetForm(gfv);
            return true;
        }

        /// <summary>
        /// Clears the variant digits, e.g. 105702 becomes 105700.
        /// </summary>
        public static int GetGF(int gfv) => gfv / VariantDim * VariantDim;

        /// <summary>
        /// Keeps only the group, e.g. 105702 becomes 100000.
        /// </summary>
        public static int GetG(int gfv) => gfv / VariantDim / FormatDim * VariantDim * FormatDim;
    }
}
