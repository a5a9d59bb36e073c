using System.Collections.Generic;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A smart filter, or one of its groups. Its Images hold everything that it shows.
    /// </summary>
    public class SmartFilterNodeModel : CatalogNodeModel
    {
        internal SmartFilterNodeModel(NodeManager manager, DefaultSmartFiltersEnum smartFilterType, string name, string identifier = null)
            : base(manager, name)
        {
            SmartFilterType = smartFilterType;
            Identifier = identifier;
        }

        public override NodeTypeEnum NodeType => NodeTypeEnum.SmartFilter;

        public DefaultSmartFiltersEnum SmartFilterType { get; }

        public string Identifier { get; }

        public float Order { get; internal set; }

        public override bool GetIsDropAllowed() => true;

        /// <summary>
        /// The place of a shortcut listed under Shortcuts. Null, which means last, for any other node.
        /// </summary>
        public FavoriteAlias GetFavoriteAlias() => Parent is RootFavoritesNodeModel ? new FavoriteAlias(Order) : null;

        public void AddChildImageModels(IEnumerable<IDAMImageModel> images, bool notify)
        {
            AddImages(images);
            if (notify)
            {
                RaiseImagesCountUpdated();
            }
        }
    }
}
