/*
 * Connects library views to the node manager and the event aggregator. The root folder and root
 * collection are read from INodeManager on every access. Selection changes published as the Prism
 * SelectedFolderViewModelChanged event are re-raised as the plain SelectedNodeChanged event.
 * Setting a node as selected is passed on to the manager's navigator, and smart filter models are
 * obtained from the manager.
 */
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Library.Events;
using Sydalin.DAM.Library.ViewModels;
using Prism.Events;
using System;

namespace Sydalin.DAM.Library.Models
{
    internal class LibraryModel
    {
        public event Action<NodeViewModel> SelectedNodeChanged;

        public FolderNodeModel RootFolder => _nodeManager.RootFolder;
        public CollectionNodeModel RootCollection => _nodeManager.RootCollection;

        private readonly INodeManager _nodeManager;
        private IEventAggregator _eventAggregator;

        public LibraryModel(INodeManager nodeManager, IEventAggregator eventAggregator)
        {
            _nodeManager = nodeManager;
            _eventAggregator = eventAggregator;
            // Subscribes during construction, so events published after that are relayed; when no
            // handler is attached, the ?. call skips them.
            Init();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<SelectedFolderViewModelChanged>().Subscribe(OnSelectedNodeChanged);
        }

        private void OnSelectedNodeChanged(NodeViewModel nodeViewModel)
        {
            SelectedNodeChanged?.Invoke(nodeViewModel);
        }

        public void SetSelectedNode(CatalogNodeModel selectedNode)
        {
            // Passes false as the second argument to SetCurrentNode unchanged.
            _nodeManager.NodeNavigator.SetCurrentNode(selectedNode, false);
        }

        public SmartFilterNodeModel CreateSmartFilterModel(DefaultSmartFiltersEnum type)
        {
            return _nodeManager.GetSmartFilterModel(type);
        }
    }
}
