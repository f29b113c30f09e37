using System;

using Portal.Addresses.Entities;

namespace Portal.DataModel.Addresses.Entities
{
    /// <summary>
    /// Диапазон нумерации дома (четный, нечетный, одинарный и т.п.).
    /// </summary>
    public class HouseRange
    {
        /// <summary>
        /// Declaring the other constructor removes the implicit parameterless one, so this one
        /// keeps create-then-set construction possible.
        /// </summary>
        public HouseRange()
        {
        }

        public HouseRange(int? start, int? end, HouseRangeType type)
        {
            Start = start;
            End = end;
            Type = type;
        }

        /// <summary>
        /// Начальное число диапазона. Имеет смысл только если Range имеет не дефолтное значения
        /// </summary>
        public int? Start { get; set; }

        /// <summary>
        /// Конечное число диапазона. Имеет смысл только если Range имеет не дефолтное значения
        /// </summary>
        public int? End { get; set; }

        public HouseRangeType Type { get; set; }

        public override string ToString()
        {
            // A null Start or End prints as empty. Type X with Start 2 and no End gives "X(2-)".
            return string.Format("{0}({1}-{2})", Type, Start, End);
        }
    }
}
