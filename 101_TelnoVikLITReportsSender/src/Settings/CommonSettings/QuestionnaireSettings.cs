/*
 * Stores when the 2022 questionnaire may next be shown; its start value, DateTime.MinValue, is
 * earlier than any other DateTime.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    public class QuestionnaireSettings
    {
        public QuestionnaireSettings()
        {
            Questionnaire2022NextShowTime = DateTime.MinValue;
        }

        public DateTime Questionnaire2022NextShowTime { get; set; }
    }
}
