using System;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// Класс хранит интервал в форме период от начала до конца.
    /// </summary>
    public class TimeInterval : IComparable
    {
        /// <summary> Конструктор, принимает дату начала и дату конца.</summary>
        public TimeInterval(DateTime start, DateTime end)
        {
            this.start = start;
            this.end = end;
        }

        /// <summary>Возвращает самый больший интервал.</summary>
        private TimeInterval()
            : this(DateTime.MinValue, DateTime.MaxValue)
        {
        }

        /// <summary>
        /// Реализация метода CompareTo
        /// </summary>
        /// <param name="obj">Параметр для сравнения.</param>
        /// <returns>Возвращает 0 если сравнивается поле другого типа иначе возвращает сравнение по дате начала или дате конца.</returns>
        public int CompareTo(object obj)
        {
            var timeInterval = obj as TimeInterval;

            // A null or non-TimeInterval argument compares as equal rather than throwing, unlike
            // Equals, which returns false.
            if(timeInterval == null)
                return 0;
            if(start != timeInterval.start)
                return start.CompareTo(timeInterval.start);
            return end.CompareTo(timeInterval.end);
        }

        /// <summary>
        /// Реализация метода Equals
        /// </summary>
        /// <param name="obj">Параметр объект для сравнения.</param>
        /// <returns>True если объект принадлежит данному типу и все поля равны иначе возвращает false.</returns>
        public override bool Equals(object obj)
        {
            var timeInterval = obj as TimeInterval;

            if(timeInterval != null)
                if(timeInterval.start.Equals(start))
                    return timeInterval.end.Equals(end);

            return false;
        }

        /// <summary>
        /// Реализация метода GetHashCode
        /// </summary>
        /// <returns>Возвращает хешкод, как сумму хешкодов всех полей.</returns>
        public override int GetHashCode()
        {
            // Summing is symmetric, so swapping start and end gives the same hash; this is
            // allowed, since only equal intervals must hash alike.
            return start.GetHashCode() + end.GetHashCode();
        }

        /// <summary>
        /// Свойство дата начала.
        /// </summary>
        public DateTime Start
        {
            get { return start; }
        }

        /// <summary>
        /// Свойство дата конца.
        /// </summary>
        public DateTime End
        {
            get { return end; }
        }

        /// <summary>
        /// Spans DateTime.MinValue to DateTime.MaxValue, so it sorts before any interval starting
        /// later.
        /// </summary>
        public static readonly TimeInterval MaxInterval = new TimeInterval();

        private readonly DateTime start;
        private readonly DateTime end;
    }
}
