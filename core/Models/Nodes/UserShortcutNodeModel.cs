using System.Collections.Generic;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A user's shortcut to a folder or an album. It shows the original's name and images.
    /// </summary>
    public class UserShortcutNodeModel : SmartFilterNodeModel
    {
        internal UserShortcutNodeModel(NodeManager manager, CatalogNodeModel originalModel)
            : base(manager, DefaultSmartFiltersEnum.Shortcuts, null)
        {
            OriginalModel = originalModel;
        }

        public CatalogNodeModel OriginalModel { get; }

        public override string Name => OriginalModel.Name;

        public override IReadOnlyCollection<IDAMImageModel> Images => OriginalModel.Images;

        public override int GetImagesCount() => OriginalModel.GetImagesCount();
    }
}
