namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    /// <summary>Стратегия поиска текста в поле.</summary>
    public enum TextFindStrategy
    {
        /// <summary>Поле содержит любую подстроку.</summary>
        Contains,

        /// <summary>Поле начинается с подстроки.</summary>
        StartsWith,

        /// <summary>Поле начинается с первой подстроки.</summary>
        StartsWithGreedy
    }
}
