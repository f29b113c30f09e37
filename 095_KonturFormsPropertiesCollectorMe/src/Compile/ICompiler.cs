using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile
{
    /// <summary>
    /// Компилятор сценария
    /// </summary>
    internal interface ICompiler
    {
        /// <summary>
        /// Компиляция заданного сценария сценария
        /// </summary>
        /// <param name="id">id сценария</param>
        /// <param name="propertySet">происходит проверка сценария</param>
        GetResult<ITreeNode> Compile(string id, IPropertySet propertySet);
    }

    /// <summary>
    /// Compiled scenario entry point; the plugin provider, global container and scenario name are
    /// supplied at call time.
    /// </summary>
    public delegate TResult GetResult<out TResult>(IPluginInstanceProvider pluginInstanceProvider, GlobalContainer globalContainer, string scenario);
    /// <summary>
    /// Builds a tree node for a given gfv number using a classification snapshot.
    /// </summary>
    public delegate ITreeNode GetTreeNodeByGfv(int gfv, object classificationSnapshot, GlobalContainer globalContainer, string scenario);
}
