/*
 * Expands %NAME% environment variables, returns rooted paths unchanged, and resolves relative
 * paths against the application's base directory.
 */
using System;
using System.IO;

namespace Kontur.FormsClassification.Tools
{
    public static class PathTools
    {
        public static string ConvertToAbsolute(string resourcePath)
        {
            resourcePath = Environment.ExpandEnvironmentVariables(resourcePath);
            return Path.IsPathRooted(resourcePath) ? resourcePath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, resourcePath);
        }
    }
}
