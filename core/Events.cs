using Prism.Events;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with the catalog node that became selected.
    /// </summary>
    public class SelectedNodeModelChanged : PubSubEvent<CatalogNodeModel>
    {
    }
}

namespace Sydalin.DAM.Core.EventArgs
{
    public class NodeRemovedArgs
    {
        public NodeRemovedArgs(bool refreshImagesCount)
        {
            RefreshImagesCount = refreshImagesCount;
        }

        public bool RefreshImagesCount { get; }
    }
}

namespace Sydalin.DAM.Core.ResultArgs
{
    /// <summary>
    /// What a rename ended in: false when the name was left as it was.
    /// </summary>
    public class RenameResultArgs
    {
        public RenameResultArgs(bool isRenamed)
        {
            IsRenamed = isRenamed;
        }

        public bool IsRenamed { get; }
    }
}
