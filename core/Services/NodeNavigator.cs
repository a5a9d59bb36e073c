using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Services
{
    /// <summary>
    /// Keeps the current node of the catalog.
    /// </summary>
    public class NodeNavigator
    {
        private CatalogNodeModel _currentNode;

        /// <summary>
        /// Without force, setting the current node again does nothing.
        /// </summary>
        public void SetCurrentNode(CatalogNodeModel node, bool force)
        {
            if (node == _currentNode && !force)
            {
                return;
            }

            if (_currentNode != null)
            {
                _currentNode.IsSelected = false;
            }

            _currentNode = node;
            node.IsSelected = true;
            node.RaiseNodeSelected();
        }
    }
}
