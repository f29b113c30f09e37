/*
 * Turns the problems recorded on a submission file group into an AddDocumentErrorException for the
 * user, or returns quietly when the group has none. Only the first problem decides the message.
 * For attachment problems, the comment also lists every file that has that same problem type.
 */
using System;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class Fns534SubmissionFileGroupsProblemsChecker : IFns534SubmissionFileGroupsProblemsChecker
    {
        public void Check([NotNull] SubmissionFilesGroup group)
        {
            if (group == null)
                throw new ArgumentNullException("group");

            var firstProblem = group.Problems.FirstOrDefault();
            if (firstProblem == null)
                return;

            // A problem type not covered by these cases falls out of the switch to the generic
            // error below. Every listed case throws, so none of them reaches it.
            switch (firstProblem.ProblemType)
            {
                case SubmissionAdditionProblemType.MissingParentSubmission:
                    throw new AddDocumentErrorException("Нет представления для этого приложения.", "Добавьте это приложение вместе с представлением.");
                case SubmissionAdditionProblemType.UnknownFile:
                    throw new AddDocumentErrorException("Неизвестный тип файла.", "Если это приложение к представлению, то добавьте его вместе с представлением.");
                case SubmissionAdditionProblemType.DuplicateAttachment:
                    throw new AddDocumentErrorException("Найдено несколько одинаковых приложений к этому представлению.", GetCommentForAttachmentsProblem("Добавьте это представление без лишних копий приложений:", SubmissionAdditionProblemType.DuplicateAttachment, group));
                case SubmissionAdditionProblemType.MissingAttachment:
                    throw new AddDocumentErrorException("Не найдены приложения к этому представлению.", GetCommentForAttachmentsProblem("Добавьте это представление вместе с приложениями:", SubmissionAdditionProblemType.MissingAttachment, group));
            }
            throw new AddDocumentErrorException("Неизвестная ошибка при проверке файлов");
        }

        private static string GetCommentForAttachmentsProblem(string firstString, SubmissionAdditionProblemType problemType, SubmissionFilesGroup group)
        {
            var comment = new StringBuilder();
            comment.AppendLine(firstString);
            // Builds the heading followed by one bulleted line per matching problem. For example,
            // two DuplicateAttachment problems for a.xml and b.xml give the heading plus two
            // lines, each ended by AppendLine.
            foreach (var problem in group.Problems.Where(x => x.ProblemType == problemType))
                comment.AppendLine("• " + problem.FileName);
            return comment.ToString();
        }
    }
}
