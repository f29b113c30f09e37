/*
 * Contract for writing a DataTreeNode to a file or stream and naming its file.
 */
using System.IO;

namespace TelnoVik.LIT.DOM
{
    public interface ISaver
    {
        void Save(DataTreeNode dataTreeNode, string filename);

        void Save(DataTreeNode dataTreeNode, Stream stream);

        string GetCorrectFileName(DataTreeNode dataTreeNode);
    }
}
