/*
 * Search filter element that yields a DbExpression and supports select, deselect, default
 * selection and commit.
 */
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public interface IUIFilter
    {
        DbExpression GetDbExpression();
        void Select();
        void DeSelect();
        void SelectDefault();
        void Commit();
    }
}
