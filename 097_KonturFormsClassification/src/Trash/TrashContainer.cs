/*
 * Holds the four lookup maps between allforms file names, form codes and GFV ids that
 * ClassificationTrash queries; the constructor keeps the given dictionaries by reference, so later
 * edits by their owner show through.
 */
using System.Collections.Generic;

namespace Kontur.FormsClassification.Trash
{
    public class TrashContainer
    {
        public TrashContainer(
            Dictionary<string, int> allFormsFilenameToGfv,
            Dictionary<string, int> formCodeToGfv,
            Dictionary<int, string> gfvToAllFormsFilename,
            Dictionary<int, string> gfvToFormCode)
        {
            AllFormsFilenameToGfv = allFormsFilenameToGfv;
            FormCodeToGfv = formCodeToGfv;
            GfvToAllFormsFilename = gfvToAllFormsFilename;
            GfvToFormCode = gfvToFormCode;
        }
        
        /// <summary>
        /// GetGFV looks keys up exactly, while GetGfvByFormFileName scans every key here.
        /// </summary>
        public Dictionary<string, int> AllFormsFilenameToGfv { get; }

        public Dictionary<string, int> FormCodeToGfv { get; }

        public Dictionary<int, string> GfvToAllFormsFilename { get; }
        
        public Dictionary<int, string> GfvToFormCode { get; }
    }
}
