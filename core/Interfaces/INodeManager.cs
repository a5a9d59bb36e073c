/*
 * The contract through which callers reach the folder and album roots, the node navigator, and the
 * smart filter node for each default filter type.
 */
using System;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Interfaces
{
    public interface INodeManager
    {
        event Action RootNodesInitialized;

        FolderNodeModel RootFolder { get; }

        CollectionNodeModel RootCollection { get; }

        NodeNavigator NodeNavigator { get; }

        SmartFilterNodeModel GetSmartFilterModel(DefaultSmartFiltersEnum type);
    }
}
