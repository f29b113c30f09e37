/*
 * Builds a message from the gfv and the form name looked up through classification.GetForm, for
 * example "gfv-name" followed by the fixed text, with an optional caller message on its own first
 * line.
 */
using System;

namespace Kontur.FormsClassification.Exceptions;

[Serializable]
public class FSDoesntSupportException :Exception
    {
        public FSDoesntSupportException(int gfv, IClassification classification) : base(string.Format("{0}-{1}\r\nFS doesn't support form", gfv, classification.GetForm(gfv).Name))
        {
        }

        public FSDoesntSupportException(string message, int gfv, IClassification classification) : base(string.Format("{0}\n{1}-{2}\r\nFS doesn't support form", message, gfv, classification.GetForm(gfv).Name))
        {
        }
    }
