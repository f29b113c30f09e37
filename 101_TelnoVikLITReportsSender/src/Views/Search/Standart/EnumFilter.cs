/*
 * Base for combo-box filters over an enum. Subclasses supply a label-to-values map through
 * CreateFilterDescriptors. The constructor fills the combo box with the any item followed by one
 * entry per label. GetDbExpression converts the selected entry's values to integer codes and
 * builds IN or NOT IN on the field. The constructor calls the virtual AddItems and the abstract
 * CreateFilterDescriptors before any subclass constructor body runs, so overrides must not depend
 * on subclass fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public abstract class EnumFilter<TValue> : IUIFilter
    {
        private readonly Field field;
        private readonly ComboBoxUserFriendly<TValue> comboBox;
        protected readonly string anyItemName;
        private Dictionary<string, HashSet<TValue>> filterDescriptors;
        protected abstract Dictionary<string, HashSet<TValue>> CreateFilterDescriptors();

        protected EnumFilter(ComboBoxUserFriendly<TValue> comboBox, string anyItemName, Field field)
        {
            // The generic parameter has no enum constraint, so a non-enum TValue is rejected here
            // at run time.
            if (!typeof(TValue).IsEnum)
            {
                throw new ArgumentException("enumType");
            }
            this.comboBox = comboBox;
            // DropDownList stops free typing, so Text always holds an item label and IsAnySelected
            // can compare it to anyItemName.
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.anyItemName = anyItemName;
            this.field = field;
            // Must follow the field assignments, because filling the items reads anyItemName and
            // the descriptors.
            InitComboBox();
        }

        public virtual DbExpression GetDbExpression()
        {
            return GetDbExpression(SqlOperator.Inset);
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

        public void SelectDefault()
        {
            // Index 0 is the any item, so this removes the restriction.
            comboBox.SelectedIndex = 0;
            Select();
        }

        public void Commit()
        {
        }

        #endregion

        internal DbExpression GetDbExpression(SqlOperator sqlOperator)
        {
            if (IsAnySelected)
            {
                return DbExpression.True;
            }

            // Operators other than Inset and NonInset add no restriction.
            switch (sqlOperator)
            {
                case SqlOperator.Inset:
                    return DbExpression.InExpression(field, GetSelectedItemsCodes());
                case SqlOperator.NonInset:
                    return DbExpression.NotInExpression(field, GetSelectedItemsCodes());
                default:
                    return DbExpression.True;
            }
        }

        internal ComboBoxUserFriendly<TValue> ComboBox
        {
            get { return comboBox; }
        }

        protected virtual void AddItems(ComboBoxUserFriendly<TValue> aComboBox)
        {
            foreach (var pair in FilterDesriptors)
            {
                aComboBox.Add(pair.Key, pair.Value.ToArray());
            }
        }

        protected Dictionary<string, HashSet<TValue>> FilterDesriptors
        {
            // Created on first access and then cached, so CreateFilterDescriptors runs at most
            // once.
            get { return filterDescriptors ?? (filterDescriptors = CreateFilterDescriptors()); }
        }

        #region Что этот класс не делает
        protected bool IsAnySelected
        {
            get { return comboBox.Text == anyItemName; }
        }

        protected Field Field
        {
            get { return field; }
        }

        #endregion

        #region Реализация

        private int[] GetSelectedItemsCodes()
        {
            // Each value's name is parsed back into the enum, unboxed and cast to int. For
            // example, Accepted becomes its numeric code. The unboxing cast only succeeds for
            // int-based enums.
            return Array.ConvertAll(comboBox.GetValuesForSelectedItem(), selectedItem => (int)Enum.Parse(typeof(TValue), selectedItem.ToString()));
        }

        private void InitComboBox()
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(anyItemName);
            AddItems(comboBox);
            // The any item is selected first, so a new filter starts unrestricted.
            comboBox.SelectedIndex = 0;
        }

        #endregion
    }
}
