/*
 * Immutable description of one stage in a circulation's progress: number, icon accessor, optional
 * text, text colour and whether it is the last stage. Only the attached document list can be set
 * later.
 */
using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class StageInfo
    {
        public StageInfo(int stageNumber, [NotNull] IImageAccessor imageAccessor, [CanBeNull] string text, bool isEnd = false)
            : this(stageNumber, imageAccessor, text, SystemColors.WindowText, isEnd)
        {
        }

        public StageInfo(int stageNumber, [NotNull] IImageAccessor imageAccessor, [CanBeNull] string text, Color foreColor, bool isEnd = false)
        {
            StageNumber = stageNumber;
            ImageAccessor = imageAccessor;
            Text = text;
            ForeColor = foreColor;
            IsEnd = isEnd;
        }

        [NotNull]
        public int StageNumber { get; private set; }

        [NotNull]
        public IImageAccessor ImageAccessor { get; private set; }

        [NotNull]
        public string Text { get; private set; }

        [NotNull]
        public Color ForeColor { get; private set; }

        [NotNull]
        public bool IsEnd { get; private set; }

        /// <summary>
        /// The only settable member, so documents can be attached after construction.
        /// </summary>
        [CanBeNull]
        public DocumentOrderedList DocumentOrderedList { get; set; }
    }
}
