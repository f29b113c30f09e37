using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Images.tasks
{
    /// <summary>
    /// Task-status icons are kept apart from ReportsSenderImagesAccessor and sit in a nested
    /// namespace. Because Create anchors on this type, error.ico, successful.ico and warning.ico
    /// here can resolve to files other than the same-named ones used there.
    /// </summary>
    internal class TaskImageAccessor
    {
        #region Статус задачи

        /// <summary>
        /// Each property returns only the Small image of the accessor, so callers never get a
        /// larger size from this class. A new accessor is requested on every read.
        /// </summary>
        internal static Image Error
        {
            get { return Create("error.ico").Small; }
        }

        internal static Image Successful
        {
            get { return Create("successful.ico").Small; }
        }

        internal static Image Executing
        {
            get { return Create("executing.ico").Small; }
        }

        internal static Image Warning
        {
            get { return Create("warning.ico").Small; }
        }

        internal static Image Skipped
        {
            get { return Create("skipped.ico").Small; }
        }

        #endregion

        /// <summary>
        /// Создает IImageAccessor исходя из пути файла. imageName - это путь к иконке.
        /// формат imageName:  section/image.ico где
        /// section - подраздел относительно папки icons сборки ReportsSender.Images.
        /// image.ico - имя файла иконки, которую нужно отобразить
        /// </summary>
        private static IImageAccessor Create([NotNull] string imageName)
        {
            // The lookup is anchored on TaskImageAccessor so that names resolve relative to this
            // class, not to ReportsSenderImagesAccessor.
            return ImageAccessorFactory.Get(typeof(TaskImageAccessor), imageName);
        }
    }
}
