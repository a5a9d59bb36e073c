using System;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// One import of this run under Recently Added, named by its time.
    /// </summary>
    public class RecentImportNodeModel : SmartFilterNodeModel
    {
        internal RecentImportNodeModel(NodeManager manager, string name)
            : base(manager, DefaultSmartFiltersEnum.RecentAdded, name)
        {
        }

        /// <summary>
        /// Raised when all of the import's images have left the catalog.
        /// </summary>
        public event Action RecentImportNodeRemoved;

        internal void RaiseRecentImportNodeRemoved() => RecentImportNodeRemoved?.Invoke();
    }
}
