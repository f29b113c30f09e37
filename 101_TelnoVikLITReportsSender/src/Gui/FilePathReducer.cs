/*
 * Shortens a Windows file path to fit a pixel width by replacing trailing directories with "...\",
 * keeping the drive segment and the file name. GetReducedFileName splits the path with
 * GetPathSegments and remeasures with the given Graphics and Font after each cut.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    internal class FilePathReducer
    {
        public static string GetReducedFileName(Graphics graphics, Font font, string originalFileName, int maxSize)
        {
            var segments = GetPathSegments(originalFileName);
            var reducedFileName = originalFileName;
            var diskLetter = segments[0];
            var fileName = String.Format(@"...\{0}", segments[segments.Length - 1]);
            var pathPartIndex = segments.Length - 2;

            var size = graphics.MeasureString(reducedFileName, font);

            // Each pass keeps directories 1 to pathPartIndex-1. For C:\a\b\f.txt it tries
            // C:\a\...\f.txt, then C:\...\f.txt, and the result may still exceed maxSize.
            while(size.Width > maxSize && pathPartIndex >= 1)
            {
                reducedFileName = diskLetter + String.Join("", segments, 1, pathPartIndex - 1) + fileName;
                pathPartIndex--;
                size = graphics.MeasureString(reducedFileName, font);
            }

            return reducedFileName;
        }

        private static string[] GetPathSegments(string fullFileName)
        {
            var segments = new List<string>();
            var starIndex = 0;

            while(starIndex < fullFileName.Length)
            {
                var backSlashIndex = fullFileName.IndexOf("\\", starIndex);
                if(backSlashIndex == -1)
                    backSlashIndex = fullFileName.Length - 1;

                // Each segment keeps its trailing backslash, so joining segments with no separator
                // rebuilds the path.
                segments.Add(fullFileName.Substring(starIndex, backSlashIndex - starIndex + 1));
                starIndex = backSlashIndex + 1;
            }

            return segments.ToArray();
        }
    }
}
