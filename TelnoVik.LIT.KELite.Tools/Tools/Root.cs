// TelnoVik.LIT.KELite.Tools: small general helpers of the desktop program (threading context, tuples, keyed lists,
// comparers, INN/KPP pairs, Russian text helpers and encodings).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace TelnoVik.LIT.KELite.Tools
{
    /// <summary>Runs code on the thread that owns the context (the UI thread).</summary>
    public interface ISynchronizationContext
    {
        void Send(Action action);
        void Send(Delegate action);
        void Post(Delegate action);
    }

    /// <summary>Wraps a System.Threading.SynchronizationContext (the WinForms one when made on the UI thread).</summary>
    public class SynchronizationContextWrapper : ISynchronizationContext
    {
        private readonly SynchronizationContext context;

        /// <summary>
        /// With no current context, a new WindowsFormsSynchronizationContext is created, and it is
        /// tied to the thread that creates it.
        /// </summary>
        public SynchronizationContextWrapper() : this(SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext())
        {
        }

        public SynchronizationContextWrapper(SynchronizationContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public void Send(Action action) => Send((Delegate)action);

        /// <summary>
        /// The action runs synchronously on the context's thread and must take no parameters,
        /// because DynamicInvoke is called with none.
        /// </summary>
        public void Send(Delegate action)
        {
            Exception error = null;
            context.Send(_ =>
            {
                // DynamicInvoke wraps the action's exception in TargetInvocationException; the
                // inner exception is kept and rethrown on the calling thread after Send returns,
                // so callers see its original type.
                try { action.DynamicInvoke(); }
                catch (System.Reflection.TargetInvocationException e) { error = e.InnerException ?? e; }
            }, null);
            if (error != null) throw error;
        }

        /// <summary>
        /// Post returns at once; an exception from the action is not caught here and is raised on
        /// the context's thread.
        /// </summary>
        public void Post(Delegate action) => context.Post(_ => action.DynamicInvoke(), null);
    }

    public class KELiteTuple<T1, T2>
    {
        public KELiteTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }

        /// <summary>
        /// Equal when the other object is a tuple of the same type arguments and each item is equal
        /// by its default comparer; two null items count as equal.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is KELiteTuple<T1, T2> o && EqualityComparer<T1>.Default.Equals(Item1, o.Item1) && EqualityComparer<T2>.Default.Equals(Item2, o.Item2);

        /// <summary>
        /// A null item hashes as 0, and unchecked lets the multiplication wrap; items hashing to 1
        /// and 2 give 1*397 ^ 2 = 399.
        /// </summary>
        public override int GetHashCode() =>
            unchecked((Item1 == null ? 0 : Item1.GetHashCode()) * 397 ^ (Item2 == null ? 0 : Item2.GetHashCode()));
    }

    public class KELiteTuple<T1, T2, T3>
    {
        public KELiteTuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
        public T3 Item3 { get; }

        public override bool Equals(object obj) =>
            obj is KELiteTuple<T1, T2, T3> o && EqualityComparer<T1>.Default.Equals(Item1, o.Item1)
            && EqualityComparer<T2>.Default.Equals(Item2, o.Item2) && EqualityComparer<T3>.Default.Equals(Item3, o.Item3);

        /// <summary>
        /// The same scheme applied twice: the first two items are combined, then that result is
        /// multiplied by 397 and XORed with the third hash.
        /// </summary>
        public override int GetHashCode() =>
            unchecked(((Item1 == null ? 0 : Item1.GetHashCode()) * 397 ^ (Item2 == null ? 0 : Item2.GetHashCode())) * 397
                      ^ (Item3 == null ? 0 : Item3.GetHashCode()));
    }

    /// <summary>Parameters of a dialog shown on the UI thread: how to make the form.</summary>
    public class ThreadSafeShowDialogParams
    {
        public ThreadSafeShowDialogParams(Func<Form> createForm)
        {
            CreateForm = createForm ?? throw new ArgumentNullException(nameof(createForm));
        }

        public Func<Form> CreateForm { get; }

        /// <summary>
        /// Each call makes a new form from CreateForm and disposes it when the dialog closes;
        /// without an owner, Form.ShowDialog uses the active window.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner = null)
        {
            using (var form = CreateForm())
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
        }
    }

    /// <summary>The members of BackgroundWorker that callers use, as an interface.</summary>
    public interface IBackgroundWorkerWrapper
    {
        bool IsBusy { get; }
        bool CancellationPending { get; }
        bool WorkerSupportsCancellation { get; set; }
        bool WorkerReportsProgress { get; set; }
        event DoWorkEventHandler DoWork;
        event RunWorkerCompletedEventHandler RunWorkerCompleted;
        event ProgressChangedEventHandler ProgressChanged;
        void RunWorkerAsync();
        void RunWorkerAsync(object argument);
        void CancelAsync();
        void ReportProgress(int percentProgress);
    }

    /// <summary>
    /// BackgroundWorker already has every member of the interface, so the class body stays empty.
    /// </summary>
    public class BackgroundWorkerWrapper : BackgroundWorker, IBackgroundWorkerWrapper
    {
    }

    /// <summary>A list whose items are also found by a key taken from each item.</summary>
    public interface IListWithKey<TKey, TValue> : IEnumerable<TValue>
    {
        int Count { get; }
        TValue this[int index] { get; }
        IEnumerable<TValue> Values { get; }
        TValue GetValue(int index);
        IComparer<TValue> ItemsComparer { get; set; }
        TKey GetKey(int index);
        TKey GetKey(TValue item);
        /// <summary>Replaces the item of the same key or adds it; returns its index.</summary>
        int AddOrUpdateItem(TValue item);
        void AddRange(IEnumerable<TValue> items);
        bool RemoveItem(TValue item);
        bool RemoveKey(TKey key);
        TValue FindItem(TKey key);
        bool ContainsKey(TKey key);
        int IndexOf(TKey key);
        IEnumerable<int> GetIndexes(IEnumerable<TKey> keys);
        IEnumerable<int> GetIndexes(IEnumerable<TValue> items);
        void Sort();
        void Clear();
    }

    /// <summary>
    /// The items list and the key-to-position dictionary are kept in step: each stored key maps to
    /// its item's index. Keys must not be null, because the dictionary throws on null keys.
    /// </summary>
    public class ListWithKey<TKey, TValue> : IListWithKey<TKey, TValue>
    {
        private readonly Func<TValue, TKey> getKey;
        private readonly List<TValue> items = new List<TValue>();
        private readonly Dictionary<TKey, int> indexes = new Dictionary<TKey, int>();

        public ListWithKey(Func<TValue, TKey> getKey)
        {
            this.getKey = getKey ?? throw new ArgumentNullException(nameof(getKey));
        }

        public int Count => items.Count;
        public TValue this[int index] => items[index];
        public IEnumerable<TValue> Values => items;
        public TValue GetValue(int index) => items[index];
        public IComparer<TValue> ItemsComparer { get; set; }
        public TKey GetKey(int index) => getKey(items[index]);
        public TKey GetKey(TValue item) => getKey(item);

        /// <summary>
        /// With keys A and B at indexes 0 and 1, an item with key B replaces index 1 and returns 1,
        /// while key C is appended and returns 2.
        /// </summary>
        public int AddOrUpdateItem(TValue item)
        {
            var key = getKey(item);
            if (indexes.TryGetValue(key, out var index))
            {
                items[index] = item;
                return index;
            }
            items.Add(item);
            indexes[key] = items.Count - 1;
            return items.Count - 1;
        }

        public void AddRange(IEnumerable<TValue> values)
        {
            foreach (var item in values) AddOrUpdateItem(item);
        }

        public bool RemoveItem(TValue item) => RemoveKey(getKey(item));

        /// <summary>
        /// RemoveAt moves every later item down one place, so the whole dictionary is rebuilt; each
        /// removal costs time in proportion to Count.
        /// </summary>
        public bool RemoveKey(TKey key)
        {
            if (!indexes.TryGetValue(key, out var index)) return false;
            items.RemoveAt(index);
            Reindex();
            return true;
        }

        /// <summary>
        /// A missing key gives default(TValue), the same result as a stored default value.
        /// </summary>
        public TValue FindItem(TKey key) => indexes.TryGetValue(key, out var index) ? items[index] : default(TValue);
        public bool ContainsKey(TKey key) => indexes.ContainsKey(key);
        public int IndexOf(TKey key) => indexes.TryGetValue(key, out var index) ? index : -1;

        /// <summary>
        /// Null keys and keys not in the list are skipped, so the result can be shorter than the
        /// input; ToList takes the indexes now, so later changes to the list do not alter them.
        /// </summary>
        public IEnumerable<int> GetIndexes(IEnumerable<TKey> keys) =>
            keys.Where(k => k != null && indexes.ContainsKey(k)).Select(k => indexes[k]).ToList();

        public IEnumerable<int> GetIndexes(IEnumerable<TValue> values) => GetIndexes(values.Select(getKey));

        /// <summary>
        /// With no comparer, nothing is changed. OrderBy keeps equal items in their old order, and
        /// the indexes are rebuilt because positions move.
        /// </summary>
        public void Sort()
        {
            if (ItemsComparer == null) return;
            var sorted = items.OrderBy(x => x, ItemsComparer).ToList();
            items.Clear();
            items.AddRange(sorted);
            Reindex();
        }

        public void Clear()
        {
            items.Clear();
            indexes.Clear();
        }

        /// <summary>
        /// Maps each key to its current position by scanning the whole list.
        /// </summary>
        private void Reindex()
        {
            indexes.Clear();
            for (var i = 0; i < items.Count; i++) indexes[getKey(items[i])] = i;
        }

        /// <summary>
        /// Enumerates the live list, so adding or removing items during a foreach makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Compares items by a value taken from them (strings in the Russian culture, ignoring case).</summary>
    public class DefaultComparer<T> : IComparer<T>
    {
        private readonly Func<T, object> getValue;

        public DefaultComparer(Func<T, object> getValue)
        {
            this.getValue = getValue ?? throw new ArgumentNullException(nameof(getValue));
        }

        /// <summary>
        /// Null values sort first. Strings are compared in ru-RU ignoring case, and other
        /// IComparable values use their own CompareTo, which may throw when the two types differ.
        /// Anything else is compared by ToString text.
        /// </summary>
        public int Compare(T x, T y)
        {
            var a = getValue(x);
            var b = getValue(y);
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, true, RussianEncodings.CultureInfo);
            if (a is IComparable ca) return ca.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), true, RussianEncodings.CultureInfo);
        }
    }

    /// <summary>A taxpayer's INN with the KPP (the KPP is empty for individuals).</summary>
    [Serializable]
    public class InnKpp : IEquatable<InnKpp>
    {
        /// <summary>
        /// Null parts become empty strings, so equality, hashing and ToString never see null.
        /// </summary>
        public InnKpp(string inn, string kpp)
        {
            Inn = inn ?? "";
            Kpp = kpp ?? "";
        }

        public string Inn { get; }
        public string Kpp { get; }
        /// <summary>An individual (or a sole trader) has a 12-digit INN and no KPP.</summary>
        public bool IsIndividual => Inn.Length == 12;

        /// <summary>Reads "INN-KPP", "INN/KPP", "INN KPP" or a bare INN.</summary>
        public static InnKpp ParseFrom(string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            // Empty entries are dropped, so repeated separators do not matter, and parts after the
            // second are ignored. "1234567890/123456789" gives INN "1234567890" and KPP
            // "123456789"; empty text or text of separators alone gives two empty parts.
            var parts = text.Split(new[] {'-', '/', ' ', '_', ';'}, StringSplitOptions.RemoveEmptyEntries);
            return new InnKpp(parts.Length > 0 ? parts[0].Trim() : "", parts.Length > 1 ? parts[1].Trim() : "");
        }

        /// <summary>
        /// Compares INN and KPP by ordinal string equality; null is never equal.
        /// </summary>
        public bool Equals(InnKpp other) => other != null && Inn == other.Inn && Kpp == other.Kpp;
        public override bool Equals(object obj) => Equals(obj as InnKpp);
        public override int GetHashCode() => unchecked(Inn.GetHashCode() * 397 ^ Kpp.GetHashCode());
        public override string ToString() => string.IsNullOrEmpty(Kpp) ? Inn : Inn + "-" + Kpp;

        /// <summary>"INN/KPP" for narrow columns (the INN alone when there is no KPP).</summary>
        public string ToShortString() => string.IsNullOrEmpty(Kpp) ? Inn : Inn + "/" + Kpp;
    }

    /// <summary>Checks INN check digits (the tax service's weights).</summary>
    public static class InnChecker
    {
        private static readonly int[] weights10 = {2, 4, 10, 3, 5, 9, 4, 6, 8};
        /// <summary>
        /// The 11-weight list is the 10-weight list with 7 in front, and the 12-weight list adds 3
        /// in front of that.
        /// </summary>
        private static readonly int[] weights11 = {7, 2, 4, 10, 3, 5, 9, 4, 6, 8};
        private static readonly int[] weights12 = {3, 7, 2, 4, 10, 3, 5, 9, 4, 6, 8};

        /// <summary>An organization's INN: 10 digits, the last a check digit.</summary>
        public static bool IsValidOrgInn(string inn) =>
            IsDigits(inn, 10) && CheckDigit(inn, weights10) == inn[9] - '0';

        /// <summary>A person's (or sole trader's) INN: 12 digits, the last two check digits.</summary>
        public static bool IsValidEntInn(string inn) =>
            IsDigits(inn, 12) && CheckDigit(inn, weights11) == inn[10] - '0' && CheckDigit(inn, weights12) == inn[11] - '0';

        private static bool IsDigits(string value, int length) => value != null && value.Length == length && value.All(char.IsDigit);

        private static int CheckDigit(string inn, int[] weights)
        {
            var sum = 0;
            for (var i = 0; i < weights.Length; i++) sum += weights[i] * (inn[i] - '0');
            // A remainder of 10 after mod 11 becomes check digit 0. For "123456789":
            // 2*1+4*2+10*3+3*4+5*5+9*6+4*7+6*8+8*9 = 279, 279 % 11 = 4 and 4 % 10 = 4, so
            // "1234567894" is a valid organization INN.
            return sum % 11 % 10;
        }
    }

    public static class FileSizeTransformer
    {
        /// <summary>"512 байт", "1,5 КБ", "12 МБ"...</summary>
        public static string FileSizeToString(long size)
        {
            // Sizes below 1024 are shown exactly in bytes, negative ones included.
            if (size < 1024) return size + " байт";
            string[] units = {"КБ", "МБ", "ГБ", "ТБ"};
            double value = size;
            var unit = -1;
            do
            {
                // The value is divided by 1024 until it is below 1024 or reaches ТБ. 1536 gives
                // "1,5 КБ", and 5000000 gives 4882.8 and then 4.77, shown as "4,8 МБ" with the
                // ru-RU decimal comma and at most one decimal place.
                value /= 1024;
                unit++;
            } while (value >= 1024 && unit < units.Length - 1);
            return value.ToString("0.#", RussianEncodings.CultureInfo) + " " + units[unit];
        }
    }

    public static class TextNormalizer
    {
        /// <summary>Line ends as Windows writes them (\r\n), whatever they were.</summary>
        public static string DeNormalizeLineEndings(string text) =>
            text?.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");

        /// <summary>Line ends as \n.</summary>
        public static string NormalizeLineEndings(string text) => text?.Replace("\r\n", "\n").Replace("\r", "\n");
    }

    public static class FileNameCutter
    {
        /// <summary>
        /// The whole path, the folder and separator included, is kept to this many characters.
        /// </summary>
        public const int MaxPathLength = 259;

        /// <summary>
        /// A file name for the folder that keeps the whole path under MaxPathLength (cutting the name, not the
        /// extension) and differs from the reserved names (adding " (2)", " (3)"...); the name is reserved then.
        /// </summary>
        public static string GetCuttedFilename(string fileName, TelnoVik.LIT.Core.Directory directory, IList<string> reservedFilenames)
        {
            var extension = System.IO.Path.GetExtension(fileName);
            var name = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var candidate = fileName;
            for (var i = 1; ; i++)
            {
                var suffix = i == 1 ? "" : $" ({i})";
                // Room for the name part is the limit minus the folder path, one separator, the
                // extension and the suffix. For a 240-character folder and ".pdf", that is
                // 259-240-1-4 = 14 characters on the first try and 10 with " (2)".
                var room = MaxPathLength - directory.FullPath.Length - 1 - extension.Length - suffix.Length;
                // The folder alone leaves no room for even one character of name.
                if (room < 1) throw new System.IO.PathTooLongException("No room for a file name in " + directory.FullPath);
                candidate = (name.Length > room ? name.Substring(0, room) : name) + suffix + extension;
                // Names are compared with the reserved ones ignoring case; the loop ends at the
                // first name not taken.
                if (!reservedFilenames.Any(r => string.Equals(r, candidate, StringComparison.OrdinalIgnoreCase))) break;
            }
            // The caller's list is changed here, so the next call for the same name gets a " (2)"
            // suffix.
            reservedFilenames.Add(candidate);
            return candidate;
        }
    }

    public static class TextExtensions
    {
        /// <summary>
        /// Only the first character is lowered, using ru-RU rules; null and empty text are returned
        /// as they are.
        /// </summary>
        public static string ToLowerFirstChar(this string text) =>
            string.IsNullOrEmpty(text) ? text : char.ToLower(text[0], RussianEncodings.CultureInfo) + text.Substring(1);

        /// <summary>The text of bytes in the given encoding.</summary>
        public static string DecodeString(this byte[] bytes, Encoding encoding) => bytes == null ? null : encoding.GetString(bytes);

        /// <summary>The size of the widest and the tallest character of the font.</summary>
        public static System.Drawing.Size MeasureBiggestChar(this System.Drawing.Graphics graphics, System.Drawing.Font font)
        {
            // "Щ" gives the width and "Йy" adds the part above and below the line, so the height
            // covers both; NoPadding leaves out the extra space TextRenderer adds by default.
            var size = TextRenderer.MeasureText(graphics, "Щ", font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding);
            var tall = TextRenderer.MeasureText(graphics, "Йy", font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding);
            return new System.Drawing.Size(size.Width, Math.Max(size.Height, tall.Height));
        }
    }

    public static class RussianEncodings
    {
        /// <summary>
        /// GetCultureInfo returns a cached read-only culture, so this one instance is shared by
        /// every comparison and format here.
        /// </summary>
        public static readonly CultureInfo CultureInfo = CultureInfo.GetCultureInfo("ru-RU");
        public static Encoding Enc1251 => Encoding.GetEncoding(1251);
        public static Encoding Enc866 => Encoding.GetEncoding(866);
    }

    public static class TextHelper
    {
        /// <summary>Joins the non-empty parts with the separator.</summary>
        public static string Join(string separator, params string[] parts) =>
            string.Join(separator, (parts ?? new string[0]).Where(p => !string.IsNullOrEmpty(p)));

        /// <summary>
        /// A null sequence becomes a null array, which Join treats as empty, giving "".
        /// </summary>
        public static string Join(string separator, IEnumerable<string> parts) => Join(separator, parts?.ToArray());

        /// <summary>Russian noun ending after a number: ending1 for 1 (21, 31...), ending2 for 2-4, ending5 for 5-20 and 0.</summary>
        public static string GetWordSuffix(long count, string ending1, string ending2, string ending5)
        {
            // Only the last two digits of the absolute value count: 21 gives ending1, 3 gives
            // ending2, and 112 gives ending5 because 11 to 19 always take ending5.
            var n = Math.Abs(count) % 100;
            if (n >= 11 && n <= 19) return ending5;
            switch (n % 10)
            {
                case 1: return ending1;
                case 2:
                case 3:
                case 4: return ending2;
                default: return ending5;
            }
        }

        public static string GetSuitableWord(long count, string stem, string ending1, string ending2, string ending5) =>
            stem + GetWordSuffix(count, ending1, ending2, ending5);

        /// <summary>The masculine noun (документ, отчет): документ / документа / документов.</summary>
        public static string GetSuitableWord(long count, string word) => GetSuitableWord(count, word, "", "а", "ов");

        /// <summary>
        /// Each GUID is quoted in the default hyphenated form and the results are joined with
        /// commas, for example "'a...','b...'"; an empty sequence gives "".
        /// </summary>
        public static string GuidsToSqlString(IEnumerable<Guid> guids) => string.Join(",", guids.Select(g => "'" + g + "'"));
    }
}
