using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// Combo box whose items are captions, each standing for a set of values. A caption added to
    /// Items directly (such as an "any" entry) stands for no values.
    /// </summary>
    public class ComboBoxUserFriendly<T> : ComboBox
    {
        public void Add(string text, params T[] values)
        {
            Items.Add(new Item(text, values ?? new T[0]));
        }

        /// <summary>
        /// Empty when nothing is selected or the selected caption carries no values.
        /// </summary>
        [NotNull]
        public T[] GetValuesForSelectedItem()
        {
            var item = SelectedItem as Item;
            return item == null ? new T[0] : item.Values.ToArray();
        }

        /// <summary>
        /// The default value of T when the selected caption carries no values.
        /// </summary>
        public T GetFirstValueForSelectedItem()
        {
            var values = GetValuesForSelectedItem();
            return values.Length > 0 ? values[0] : default(T);
        }

        /// <summary>
        /// Selects the last caption whose values hold the value; with none, the selection stays.
        /// </summary>
        public void SelectLastItemBy(T value)
        {
            var comparer = EqualityComparer<T>.Default;
            for (var index = Items.Count - 1; index >= 0; index--)
            {
                var item = Items[index] as Item;
                if (item != null && item.Values.Any(itemValue => comparer.Equals(itemValue, value)))
                {
                    SelectedIndex = index;
                    return;
                }
            }
        }

        private class Item
        {
            public Item(string text, T[] values)
            {
                Text = text;
                Values = values;
            }

            public string Text { get; }
            public T[] Values { get; }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
