/*
 * Tracks the element path during a sequential walk and runs actions registered for exact full
 * paths. StartElement pushes the name and then fires the start actions for the new path.
 * EndElement fires the end actions for that same path before popping, so calls must come in
 * matched pairs. Several actions on one path run in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class PathLocator
    {
        private readonly Stack<string> currentPath = new Stack<string>();

        private readonly Dictionary<string, Action> onStart = new Dictionary<string, Action>();

        private readonly Dictionary<string, Action> onEnd = new Dictionary<string, Action>();

        public string CurrentPath
        {
            // The stack enumerates newest first, so it is reversed to join names from root to
            // leaf.
            get { return PathHelper.JoinPath(currentPath.Reverse()); }
        }

        public void AddOnStart(string path, Action action)
        {
            if (!onStart.ContainsKey(path))
                onStart[path] = () => { };
            onStart[path] += action;
        }

        public void AddOnEnd(string path, Action action)
        {
            if (!onEnd.ContainsKey(path))
                onEnd[path] = () => { };
            onEnd[path] += action;
        }

        public void StartElement(string elementName)
        {
            currentPath.Push(elementName);
            Action action;
            if (onStart.TryGetValue(CurrentPath, out action))
                action();
        }

        public void EndElement()
        {
            Action action;
            if (onEnd.TryGetValue(CurrentPath, out action))
                action();
            currentPath.Pop();
        }
    }
}
