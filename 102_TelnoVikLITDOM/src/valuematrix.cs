/*
 * Wraps a two-dimensional decimal array and gives it comparison and arithmetic operators. A
 * comparison against a single decimal asks whether the condition holds for every element. A
 * comparison between two matrices asks the same, element by element, after checking that both
 * dimensions match. The operators +, - and unary minus each build a new matrix on a fresh array,
 * while object equality only checks whether two instances wrap the same array.
 */
namespace TelnoVik.LIT.DOM
{
    public class ValueMatrix
    {
        /// <summary>
        /// object.Equals on arrays checks reference identity. Matrices holding equal values in
        /// separate arrays are therefore not Equal even though == between them is true, and
        /// GetHashCode follows the same reference rule.
        /// </summary>
        public bool Equals(ValueMatrix other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.data, data);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(ValueMatrix))
                return false;
            return Equals((ValueMatrix) obj);
        }

        public override int GetHashCode()
        {
            return (data != null ? data.GetHashCode() : 0);
        }

        private readonly decimal[,] data;

        /// <summary>
        /// Keeps the caller's array reference rather than a copy, so later changes to that array
        /// show through this matrix.
        /// </summary>
        internal ValueMatrix(decimal[,] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Signatures of the per-element callbacks passed to the three helpers below.
        /// </summary>
        private delegate decimal ArithmeticOperationDelegate(decimal left, decimal right);

        private delegate bool LogicOperationDelegate(decimal left, decimal right);

        private delegate decimal UnaryOperationDelegate(decimal left);

        /// <summary>
        /// Throws ArgumentException when the row or column counts differ. Otherwise it returns
        /// false at the first element pair that fails op, and true when no pair fails, including
        /// when there are no elements.
        /// </summary>
        private static bool DoElementwiseLogicOperation(decimal[,] leftData, decimal[,] rightData, LogicOperationDelegate op)
        {
            if (leftData.GetLength(0) != rightData.GetLength(0))
                throw new System.ArgumentException("Размерности массивов не совпадают");
            if (leftData.GetLength(1) != rightData.GetLength(1))
                throw new System.ArgumentException("Размерности массивов не совпадают");
            for (int i = 0; i < leftData.GetLength(0); ++i)
            {
                for (int j = 0; j < leftData.GetLength(1); ++j)
                {
                    if (!op(leftData[i, j], rightData[i, j]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks dimensions the same way, then fills a new array of the same shape with op applied
        /// to each pair. Decimal addition and subtraction throw OverflowException instead of
        /// wrapping.
        /// </summary>
        private static ValueMatrix DoElementwiseArithmeticOperation(decimal[,] leftData, decimal[,] rightData, ArithmeticOperationDelegate op)
        {
            if (leftData.GetLength(0) != rightData.GetLength(0))
                throw new System.ArgumentException("Размерности массивов не совпадают");
            if (leftData.GetLength(1) != rightData.GetLength(1))
                throw new System.ArgumentException("Размерности массивов не совпадают");
            var result = new decimal[leftData.GetLength(0),leftData.GetLength(1)];
            for (int i = 0; i < leftData.GetLength(0); ++i)
            {
                for (int j = 0; j < leftData.GetLength(1); ++j)
                {
                    result[i, j] = op(leftData[i, j], rightData[i, j]);
                }
            }
            return new ValueMatrix(result);
        }

        /// <summary>
        /// With one operand there is no shape to check; each element is mapped into a new array.
        /// </summary>
        private static ValueMatrix DoUnaryOperation(decimal[,] data, UnaryOperationDelegate op)
        {
            var result = new decimal[data.GetLength(0),data.GetLength(1)];
            for (int i = 0; i < data.GetLength(0); ++i)
            {
                for (int j = 0; j < data.GetLength(1); ++j)
                {
                    result[i, j] = op(data[i, j]);
                }
            }
            return new ValueMatrix(result);
        }

        /// <summary>
        /// True only if every element is at least right: {1, 5} &gt;= 1 is true, {0, 5} &gt;= 1 is
        /// false. An empty matrix satisfies this comparison and every other scalar comparison.
        /// </summary>
        public static bool operator >=(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] < right)
                        return false;
                }
            }
            return true;
        }

        public static bool operator <=(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] > right)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// &gt; and &lt; are strict, so {2, 3} &gt; 2 is false because of the first element.
        /// </summary>
        public static bool operator >(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] <= right)
                        return false;
                }
            }
            return true;
        }

        public static bool operator <(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] >= right)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// == and != against a scalar are both checks over all elements, not opposites. {1, 2} == 1
        /// and {1, 2} != 1 are both false, because one element matches and the other does not.
        /// </summary>
        public static bool operator ==(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] != right)
                        return false;
                }
            }
            return true;
        }

        public static bool operator !=(ValueMatrix left, decimal right)
        {
            decimal[,] array = left.data;
            int upperBound = array.GetUpperBound(0);
            int upperBound2 = array.GetUpperBound(1);
            for (int i = array.GetLowerBound(0); i <= upperBound; ++i)
            {
                for (int j = array.GetLowerBound(1); j <= upperBound2; ++j)
                {
                    if (array[i, j] == right)
                        return false;
                }
            }
            return true;
        }

        public static bool operator <=(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseLogicOperation(left.data, right.data, le);
        }

        public static bool operator >=(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseLogicOperation(left.data, right.data, ge);
        }

        /// <summary>
        /// This comparison also runs over all elements: comparing {1, 2} with {1, 3} gives false
        /// for both == and !=. Mismatched shapes throw instead of returning false.
        /// </summary>
        public static bool operator ==(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseLogicOperation(left.data, right.data, eq);
        }

        public static bool operator !=(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseLogicOperation(left.data, right.data, ne);
        }

        /// <summary>
        /// Adds matching elements into a new matrix: {1, 2} + {3, 4} gives {4, 6}.
        /// </summary>
        public static ValueMatrix operator +(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseArithmeticOperation(left.data, right.data, plus);
        }

        public static ValueMatrix operator -(ValueMatrix left, ValueMatrix right)
        {
            return DoElementwiseArithmeticOperation(left.data, right.data, minus);
        }

        /// <summary>
        /// The one-argument minus overload is chosen because it is the one that matches
        /// UnaryOperationDelegate.
        /// </summary>
        public static ValueMatrix operator -(ValueMatrix operand)
        {
            return DoUnaryOperation(operand.data, minus);
        }

        private static bool ge(decimal left, decimal right)
        {
            return left >= right;
        }

        private static bool le(decimal left, decimal right)
        {
            return left <= right;
        }

        private static bool eq(decimal left, decimal right)
        {
            return left == right;
        }

        private static bool ne(decimal left, decimal right)
        {
            return left != right;
        }

        private static decimal plus(decimal left, decimal right)
        {
            return left + right;
        }

        private static decimal minus(decimal left, decimal right)
        {
            return left - right;
        }

        private static decimal minus(decimal operand)
        {
            return -operand;
        }
    }
}
