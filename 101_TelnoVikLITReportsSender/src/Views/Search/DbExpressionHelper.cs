/*
 * Builds LIKE-style database filter expressions for text fields. The public overloads choose
 * case-sensitive or case-insensitive matching and all lead to one private builder that handles a
 * single text. When several texts are given, their expressions are joined with OR. Each text
 * either has its own wildcards translated or gets '%' added according to the LikeMode.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    internal static class DbExpressionHelper
    {
        public static DbExpression GetLikeTextExpression(Field field, SqlOperator sqlOperator, LikeMode likeMode, params string[] textValues)
        {
            return GetLikeTextCaseExpression(field, sqlOperator, LikeCase.Normal, likeMode, textValues);
        }

        public static DbExpression GetLikeTextCaseInsensitiveExpression(Field field, SqlOperator sqlOperator, LikeMode likeMode, params string[] textValues)
        {
            return GetLikeTextCaseExpression(field, sqlOperator, LikeCase.Insensitive, likeMode, textValues);
        }

        public static DbExpression GetLikeTextExpression(Field field, SqlOperator sqlOperator, LikeMode likeMode, string text)
        {
            return GetLikeTextExpression(field, sqlOperator, LikeCase.Normal, likeMode, text);
        }

        public static DbExpression GetLikeTextCaseInsensitiveExpression(Field field, SqlOperator sqlOperator, LikeMode likeMode, string text)
        {
            return GetLikeTextExpression(field, sqlOperator, LikeCase.Insensitive, likeMode, text);
        }

        public static DbExpression GetLikeTextCaseExpression(Field field, SqlOperator sqlOperator, LikeCase likeCase, LikeMode likeMode, params string[] textValues)
        {
            // Each text becomes its own expression and all of them are joined with OR, so a row
            // matches when any one text matches.
            var dbExpressions = textValues.Select(textValue => GetLikeTextExpression(field, sqlOperator, likeCase, likeMode, textValue)).ToArray();
            return DbExpression.LogicExpression(LogicOperator.Or, dbExpressions);
        }

        private static DbExpression GetLikeTextExpression([NotNull] Field field, SqlOperator sqlOperator, LikeCase likeCase, LikeMode likeMode, string text)
        {
            // A text containing '*' or '?' is taken as a pattern written by the user: '*' becomes
            // '%' and '?' becomes '_', so "77*" gives "77%", and likeMode is then ignored. Text
            // must not be null, since IndexOf is called on it.
            if(text.IndexOf("*") != -1 || text.IndexOf("?") != -1)
                text = text.Replace('*', '%').Replace('?', '_');
            else
            {
                // Without user wildcards, likeMode adds '%': Starts puts it in front, Ends puts it
                // behind, and Normal does both, so "ab" becomes "%ab%". Any other mode leaves the
                // text unchanged.
                switch(likeMode)
                {
                case LikeMode.Starts:
                    text = "%" + text;
                    break;
                case LikeMode.Ends:
                    text = text + "%";
                    break;
                case LikeMode.Normal:
                    text = "%" + text + "%";
                    break;
                }
            }
            ScalarSqlFunction function = null;
            // For case-insensitive matching the text is uppercased here, and UpperSqlFunction is
            // passed with it into the field expression.
            if(likeCase == LikeCase.Insensitive)
            {
                function = new UpperSqlFunction();
                text = text.ToUpper();
            }
            return DbExpression.FieldExpression(field, sqlOperator, text, function);
        }
    }
}
