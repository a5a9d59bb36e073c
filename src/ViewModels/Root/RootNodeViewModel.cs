/*
 * Base for top-level tree nodes. These nodes have no parent and report IsRoot as true. They are
 * never selectable, so BindableSelectedItemBehavior does not take them as SelectedItem, and they
 * refuse drops unless a subclass allows them. Subclasses decide whether the add button shows and
 * what adding a child does.
 */
using Sydalin.DAM.Core.Models.Nodes;
using Prism.Commands;
using System.Windows;

namespace Sydalin.DAM.Library.ViewModels.Root
{
    public abstract class RootNodeViewModel : NodeViewModel
    {
        private DelegateCommand _addChildNodeCommand;

        public abstract bool AddButtonIsVisible { get; }
        protected abstract void AddChildNodeCommandExecute();

        public override bool IsRoot => true;

        public override bool IsSelectable => false;

        /// <summary>
        /// Created on first access and reused after that, so every binding shares one command
        /// instance.
        /// </summary>
        public DelegateCommand AddChildNodeCommand => _addChildNodeCommand ?? (_addChildNodeCommand = new DelegateCommand(AddChildNodeCommandExecute));

        protected RootNodeViewModel(CatalogNodeModel model)
            : base(model, null)
        {

        }

        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            return false;
        }
    }
}
