/*
 * Text combo filter backed by aliases. Each alias maps a display label to the strings searched
 * for. The combo items are the alias keys in comparer order, with the any item first.
 * GetDbExpression resolves the current text to its alias values, or to the text itself. It then
 * builds one LIKE-style condition per field and combines them. Commit turns typed text into a new
 * alias at its sorted position. Losing focus with blank text restores the any item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class TextFilter : IUIFilter
    {
        /// <summary>
        /// Columns searched; each gets its own condition in GetDbExpression.
        /// </summary>
        protected readonly Field[] fields;
        /// <summary>
        /// Sorted with filterItemNameComparer so key order matches combo item order. Commit relies
        /// on this when it inserts at IndexOfKey.
        /// </summary>
        private SortedList<string, string[]> aliases;
        private readonly ComboBox comboBox;
        private readonly LikeMode likeMode;
        /// <summary>
        /// May be null. Then no any entry is added, but blank text still counts as any.
        /// </summary>
        [CanBeNull]
        private readonly string anyItemName;
        private readonly LikeCase likeCase;
        [NotNull]
        private readonly TextFilterItemNameComparer filterItemNameComparer;

        /// <summary>
        /// Each distinct non-null value becomes an alias that maps to itself.
        /// </summary>
        public TextFilter(ComboBox comboBox, IEnumerable<string> values, string anyItemName, LikeCase likeCase, LikeMode likeMode, params Field[] fields)
            : this(comboBox, GetTrivialHashtable(values), anyItemName, likeCase, likeMode, fields)
        {
        }

        protected TextFilter(ComboBox comboBox, IDictionary<string, string[]> aliases, string anyItemName, LikeCase likeCase, LikeMode likeMode, params Field[] fields)
        {
            this.comboBox = comboBox;
            this.anyItemName = anyItemName;
            this.likeCase = likeCase;
            this.likeMode = likeMode;
            this.fields = fields;
            // Must come before InitInternal, which throws when the comparer is not yet set.
            filterItemNameComparer = new TextFilterItemNameComparer(anyItemName);
            InitInternal(aliases);
            comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox.LostFocus += OnLostFocus;
        }

        #region IUIFilter Members

        public void Select()
        {
            if (comboBox.Visible)
                comboBox.Select(0, comboBox.Text.Length);
        }

        public void DeSelect()
        {
            if (comboBox.Visible)
                comboBox.Select(0, 0);
        }

        public DbExpression GetDbExpression()
        {
            return GetDbExpression(SqlOperator.Like);
        }

        public void SelectDefault()
        {
            comboBox.SelectedIndex = 0;
            Select();
        }

        public void Commit()
        {
            // For example, typing "abc" when it is not a key adds "abc" mapped to ["abc"], inserts
            // it into the combo at the same index and selects it.
            var newAlias = comboBox.Text;
            if (IsNewAlias(newAlias))
            {
                aliases.Add(newAlias, new[] { newAlias });
                var index = aliases.IndexOfKey(newAlias);
                comboBox.Items.Insert(index, newAlias);
                comboBox.SelectedIndex = index;
            }
        }
        #endregion

        /// <summary>
        /// Every field must be empty, since the per-field tests are joined with AND.
        /// </summary>
        public DbExpression GetEmptyDbExpression()
        {
            var expressions =
                GetFieldsForEmptyExpression()
                .Select(field => DbExpression.IsEmptyExpression(field, string.Empty))
                .ToArray();
            return DbExpression.LogicExpression(LogicOperator.And, expressions);
        }

        public DbExpression GetDbExpression(SqlOperator sqlOperator)
        {
            if (IsAnySelected)
            {
                // With the any item chosen, the operator alone decides the expression and no text
                // is matched.
                return DbExpression.AnyExpression(sqlOperator);
            }
            return GetDbExpression(sqlOperator, GetSelectedTextValues());
        }

        #region Что не делает этот класс

        public bool IsAnySelected
        {
            get
            {
                // Blank or whitespace-only text counts as any even when anyItemName is null.
                return (comboBox.Text == anyItemName) || comboBox.Text.Trim() == string.Empty;
            }
        }

        public ComboBox InnerControl
        {
            get { return comboBox; }
        }

        protected virtual Field[] GetFieldsForEmptyExpression()
        {
            return GetFields();
        }

        protected virtual Field[] GetFields()
        {
            return fields;
        }

        protected void Init(IList<string> values)
        {
            InitInternal(GetTrivialHashtable(values));
        }

        #endregion

        #region Реализация
        protected bool IsAliasSelected
        {
            get
            {
                var selectedTextValues = GetSelectedTextValues();
                // True when the text maps to several values or to one value that differs from it.
                // The any item maps to [""], so selecting it makes this true.
                return selectedTextValues.Length > 1 || (selectedTextValues.Length == 1 && !selectedTextValues[0].Equals(comboBox.Text));
            }
        }

        private bool IsNewAlias(string text)
        {
            // Blank text, the any item and existing keys are never added as aliases. The key
            // lookup uses the comparer.
            return text != null &&
                   text.Trim() != string.Empty &&
                   text != anyItemName &&
                   !aliases.ContainsKey(text);
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            var senderComboBox = sender as ComboBox;
            if (senderComboBox != null)
            {
                if (string.IsNullOrEmpty(senderComboBox.Text.Trim()))
                {
                    senderComboBox.Text = anyItemName;
                }
            }
        }

        /// <summary>
        /// An alias mapped to an empty array would throw here. GetSelectedTextValues otherwise
        /// returns at least the text itself.
        /// </summary>
        private DbExpression GetDbExpression(SqlOperator sqlOperator, params string[] values)
        {
            if (values.Length < 1)
                throw new ArgumentNullException("values");
            var expressions =
                GetFields().Select(
                    field => DbExpressionHelper.GetLikeTextCaseExpression(field, sqlOperator, likeCase, likeMode, values)).ToArray();
            // With Like, the per-field matches are joined with OR. With any other operator, such
            // as NotLike, every per-field condition must hold.
            return DbExpression.LogicExpression(sqlOperator == SqlOperator.Like ? LogicOperator.Or : LogicOperator.And, expressions);
        }

        private string[] GetSelectedTextValues()
        {
            string[] selectedTextValues;
            // Text that is not an alias key becomes the single search value.
            return aliases.TryGetValue(comboBox.Text, out selectedTextValues) ? selectedTextValues : new[] { comboBox.Text };
        }

        private static Dictionary<string, string[]> GetTrivialHashtable(IEnumerable<string> keys)
        {
            var hashtableAliases = new Dictionary<string, string[]>();
            // The ContainsKey check is evaluated lazily as keys are added, so a duplicate keeps
            // its first occurrence. Nulls are skipped.
            foreach (var key in keys.Where(key => key != null).Where(key => !hashtableAliases.ContainsKey(key)))
            {
                hashtableAliases.Add(key, new[] { key });
            }
            return hashtableAliases;
        }

        private void InitInternal(IDictionary<string, string[]> newAliases)
        {
            if (filterItemNameComparer == null)
            {
                throw new InvalidOperationException("Компаратор filterItemNameComparer еще не был проинициализирован.");
            }
            aliases = new SortedList<string, string[]>(newAliases, filterItemNameComparer);
            if (anyItemName != null)
            {
                // Any existing empty-string key is removed. The any item is set to [""], replacing
                // any entry of the same name.
                aliases.Remove(string.Empty);
                aliases[anyItemName] = new[] { string.Empty };
            }
            comboBox.Items.Clear();
            // Items are added in sorted key order, so a combo index equals the alias index.
            comboBox.Items.AddRange(aliases.Keys.ToArray());
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        #endregion
    }
}
