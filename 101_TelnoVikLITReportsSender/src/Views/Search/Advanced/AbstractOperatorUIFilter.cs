/*
 * Base for advanced-search filters that edit their condition inside a shared
 * OperatorFilterContainer. The operator choice is read from the container's SqlOperatorControl,
 * and removing controls is handed to the container. Subclasses place their own value editors and
 * build the DbExpression.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
	internal abstract class AbstractOperatorUIFilter : IAdvancedUIFilter
	{
		protected OperatorFilterContainer OperatorFilterContainer { get; private set;}
		private readonly string fieldFriendlyName;

		protected AbstractOperatorUIFilter(OperatorFilterContainer operatorFilterContainer, string fieldFriendlyName)
		{
			this.fieldFriendlyName = fieldFriendlyName;
			OperatorFilterContainer = operatorFilterContainer;
		}

		public abstract void PlaceControls(int width);
		public abstract DbExpression GetDbExpression();

		/// <summary>
		/// Reads the operator picked in the container's selector at the moment of the call, so it
		/// reflects the user's latest edit.
		/// </summary>
		protected Enum SelectedOperator { get { return OperatorFilterContainer.SqlOperatorControl.SelectedItem; } }
		protected SqlOperatorControl SqlOperatorControl { get { return OperatorFilterContainer.SqlOperatorControl; } }

		/// <summary>
		/// The container keeps its operator selector and drops only the value controls that
		/// subclasses added.
		/// </summary>
		public virtual void RemoveControls()
		{
			OperatorFilterContainer.RemoveControls();
		}
		public virtual void Commit()
		{
		}
		public abstract void Select();
		public abstract void DeSelect();
		public abstract void SelectDefault();
		public abstract string GetFilterDescription();
		public abstract bool IsEqualToSelected { get; }

		public string GetColumnFriendlyName()
		{
			return fieldFriendlyName;
		}

		/// <summary>
		/// The column combo box in SearchViewAdvancedBase is bound to a filter list with no display
		/// member, so this text is what it shows.
		/// </summary>
		public override string ToString()
		{
			return fieldFriendlyName;
		}

		protected enum AdditionalOperator
		{
			Empty = 0,
		}
	}
}
