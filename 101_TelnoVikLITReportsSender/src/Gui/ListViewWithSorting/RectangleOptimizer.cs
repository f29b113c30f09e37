/*
 * Repeatedly replaces any two intersecting rectangles in a copied list with their bounding union,
 * until no pair intersects. Rectangles that only touch at an edge do not intersect.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class RectangleOptimizer
    {
        public IEnumerable<Rectangle> Optimize(IEnumerable<Rectangle> rectangles)
        {
            var result = new List<Rectangle>(rectangles);
            bool anyMatch;
            do
            {
                anyMatch = false;
                for (int i = 0; i < result.Count && !anyMatch; i++)
                    for (int j = i + 1; j < result.Count && !anyMatch; j++)
                    {
                        if (result[i].IntersectsWith(result[j]))
                        {
                            // A union can create new overlaps, so scanning restarts after every
                            // merge. For example, (0,0,10,10) and (5,5,10,10) become (0,0,15,15).
                            var newRect = Rectangle.Union(result[i], result[j]);
                            // Because j > i, removing j first keeps index i valid.
                            result.RemoveAt(j);
                            result.RemoveAt(i);
                            result.Add(newRect);
                            anyMatch = true;
                        }
                    }
            } while (anyMatch);

            return result;
        }
    }
}
