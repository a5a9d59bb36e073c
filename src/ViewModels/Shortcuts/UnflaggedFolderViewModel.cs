/*
 * Smart-filter shortcut using ShortcutNodeViewModel behaviour unchanged, so it stays shown when
 * empty and offers the base drop handling and hide menu.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
    using Common.Infrastructure.ApplicationEnvironment;
    using Sydalin.DAM.Core.Models.Nodes;

    internal class UnflaggedFolderViewModel : ShortcutNodeViewModel
    {
        public UnflaggedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher) : base(smartFilterModel, parent, dispatcher)
        {
        }
    }
}
