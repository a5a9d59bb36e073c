/*
 * Builds the node commands that views bind to, from a NodeManager. Selecting a node goes through
 * the manager's navigator. Importing asks for image files in a dialog and copies them into the
 * given folder. The container makes one NodeCommandManager when it is built and exposes it through
 * its interface.
 */
using System.Linq;
using Microsoft.Win32;
using Prism.Commands;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Mediators
{
    public interface IDAMCommandMediatorContainer
    {
        NodeCommandManager NodeCommands { get; }
    }

    public class DAMCommandMediatorContainer : IDAMCommandMediatorContainer
    {
        public DAMCommandMediatorContainer(NodeManager nodeManager)
        {
            NodeCommands = new NodeCommandManager(nodeManager);
        }

        public NodeCommandManager NodeCommands { get; }
    }

    /// <summary>
    /// The node commands that the views share.
    /// </summary>
    public class NodeCommandManager
    {
        public NodeCommandManager(NodeManager nodeManager)
        {
            // Passes true as the second argument, the same call that CatalogNodeModel.Select
            // makes.
            SelectNode = new DelegateCommand<CatalogNodeModel>(node => nodeManager.NodeNavigator.SetCurrentNode(node, true));
            ImportImages = new DelegateCommand<FolderNodeModel>(ImportImagesExecute);
        }

        public DelegateCommand<CatalogNodeModel> SelectNode { get; }

        public DelegateCommand<FolderNodeModel> ImportImages { get; }

        private static void ImportImagesExecute(FolderNodeModel folder)
        {
            // The filter is built from FolderNodeModel.ImageExtensions, for example
            // "*.jpg;*.jpeg;…". The dialog therefore offers the same extensions that a folder
            // reads from disk.
            var dialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "Images|" + string.Join(";", FolderNodeModel.ImageExtensions.Select(extension => "*" + extension))
            };

            // ShowDialog returns a nullable bool, and only an explicit true imports; a cancelled
            // dialog leaves the folder unchanged.
            if (dialog.ShowDialog() == true)
            {
                folder.ImportImages(dialog.FileNames);
            }
        }
    }
}
