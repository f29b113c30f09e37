using System;
using System.IO;
using Microsoft.Win32;

using TelnoVik.LIT.KELite.Tools.ProcessWrapper;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    /// <summary> Обертка для блокнота</summary>
    public class NotepadWrapper: ProcessWrapper
    {
        #region Constructors

        /// <summary> Конструктор </summary>
        public NotepadWrapper()
            : base(GetNotepadPath())
        {
        }
        #endregion

        #region Methods

        /// <summary> Печать файла</summary>
        /// <param name="fileName">имя файла</param>
        public void Print(string fileName)
        {
            // The file name is wrapped in quotes so a path with spaces stays one argument after
            // /p.
            Run("/p \"" + fileName + "\"", false);
        }

        /// <summary> Получение пути к нотпаду </summary>
        protected static string GetNotepadPath()
        {
            // A missing windir variable reduces this to a bare "notepad.exe", which the
            // File.Exists check then tests against the current directory.
            var res = Path.Combine(Environment.GetEnvironmentVariable("windir") ?? string.Empty, notepadFileName);
            if (!File.Exists(res))
                res = GetNotepadPathFromRegistry();
            return res;
        }

        /// <summary> Получение пути к ностпаду из реестра </summary>
        protected static string GetNotepadPathFromRegistry()
        {
            var res = GetRegistryShellOpen(@"HKEY_CLASSES_ROOT\Applications\notepad.exe\shell\open\command");
            if (!File.Exists(res))
            {
                // if something is wrong, fall back to the txtfile association
                res = GetRegistryShellOpen(@"HKEY_CLASSES_ROOT\txtfile\shell\open\command");
                if (!File.Exists(res))
                    res = notepadFileName;
            }
            return res;
        }

        /// <summary> Преобразование пути к виду C:\..</summary>
        /// <param name="path">Пусть в реестре шелла</param>
        /// <returns>Путь</returns>
        protected static string ExpandPathFromShellOpen(string path)
        {
            if (String.IsNullOrEmpty(path))
                return string.Empty;
            string result;
            // A quoted command yields the text between the first pair of quotes. Example:
            // "\"%SystemRoot%\\system32\\NOTEPAD.EXE\" %1" gives
            // %SystemRoot%\system32\NOTEPAD.EXE, which is then expanded. A missing closing quote
            // takes everything after the opening one.
            if ('"' == path[0])
            {
                var quotesEnd = path.IndexOf('"', 1);
                result = quotesEnd > 0 ? path.Substring(1, quotesEnd - 1) : path.Substring(1);
            }
            else
            {
                // An unquoted command yields only the text up to the first space, dropping
                // arguments such as %1.
                result = path.Split(' ')[0];
            }
            return Environment.ExpandEnvironmentVariables(result);
        }

        /// <summary> Получение пути ассоциации  </summary>
        /// <param name="path">путь в реестре</param>
        private static string GetRegistryShellOpen(string path)
        {
            // Registry.GetValue returns null when the key is missing. The value read here is the
            // key's default (unnamed) value.
            return ExpandPathFromShellOpen(
                (string)Registry.GetValue(path, string.Empty, null)
                );
        }
        #endregion

        #region Constants
        private const string notepadFileName = "notepad.exe";
        #endregion
    }
}
