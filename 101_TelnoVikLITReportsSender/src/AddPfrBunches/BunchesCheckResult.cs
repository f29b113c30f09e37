/*
 * Summarises bunch-check problems into a verdict string, totals, and message lists. Problems with
 * no PfrBunch become common errors or warnings. Problems tied to a bunch are grouped by its form
 * name. Totals count both kinds, and the verdict depends only on the totals.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.AddPfrBunches
{
    public class BunchesCheckResult
    {
        public BunchesCheckResult(IList<Problem> problems)
        {
            // Only problems without a bunch count as common; bunch-specific ones are left for
            // formNameToProblems.
            var filteredProblems = problems.Where(problem => problem.PfrBunch == null).ToList();

            commonErrors = filteredProblems.Where(problem => problem.Type == ProblemType.Error).Select(problem => problem.Message).ToList();
            commonWarnings = filteredProblems.Where(problem => problem.Type == ProblemType.Warning).Select(problem => problem.Message).ToList();

            // Both counts cover all problems, not just common ones, so errorsCount can exceed
            // commonErrors.Count.
            errorsCount = problems.Count(problem => problem.Type == ProblemType.Error);
            warningsCount = problems.Count(problem => problem.Type == ProblemType.Warning);

            // Safe to call before the grouping loop, since the verdict reads only the two counts.
            Verdict = GenerateVerdict();

            foreach(var problem in problems)
            {
                if(problem.PfrBunch == null)
                    continue;
                var formName = problem.PfrBunch.FormName;
                // Messages for the same form name accumulate in input order, and duplicate
                // messages are kept.
                if(formNameToProblems.ContainsKey(formName))
                    formNameToProblems[formName].Add(problem.Message);
                else
                    formNameToProblems.Add(formName, new List<string>{problem.Message});
            }
        }

        public bool HasCommonErrors()
        {
            return commonErrors.Count > 0;
        }

        public bool HasCommonWarnings()
        {
            return commonWarnings.Count > 0;
        }

        public IList<string> commonErrors { get; private set; }
        public IList<string> commonWarnings { get; private set; }

        public readonly int errorsCount;
        public readonly int warningsCount;
        public readonly Dictionary<string, List<string>> formNameToProblems = new Dictionary<string, List<string>>();
        public string Verdict { get; private set; }

        private string GenerateVerdict()
        {
            string result;
            // For example, 2 errors and 1 warning give the "wrong" prefix followed by both parts
            // joined with ", ". Each number takes the word form GetWordSuffix picks for it, and a
            // zero count leaves its part out.
            if(errorsCount > 0 || warningsCount > 0)
            {
                var verdictDescriprion = new List<string>();
                if(errorsCount > 0)
                    verdictDescriprion.Add(string.Format("{0} ошиб{1}", errorsCount, TextHelper.GetWordSuffix(errorsCount, "ка", "ки", "ок")));
                if(warningsCount > 0)
                    verdictDescriprion.Add(string.Format("{0} предупрежден{1}", warningsCount, TextHelper.GetWordSuffix(warningsCount, "ие", "ия", "ий")));
                result = "Комплект сформирован неправильно: " + string.Join(", ", verdictDescriprion.ToArray());
            }
            else
                result = "Комплект сформирован правильно";
            return result;
        }
    }
}
