/*
 * Album nodes. An album counts its own images plus those of its sub-albums, and accepts drops
 * everywhere except the Albums root. It accepts any name that RenameAsync lets through, and only
 * in memory. Binding adds references to the shared image objects, so one image can sit in several
 * albums as well as in its folder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// An album, or the Albums root. An album holds its images by reference.
    /// </summary>
    public class CollectionNodeModel : CatalogNodeModel
    {
        internal CollectionNodeModel(NodeManager manager, string name)
            : base(manager, name)
        {
        }

        public event Action<CollectionNodeModel> CollectionCreated;

        public override NodeTypeEnum NodeType => NodeTypeEnum.Album;

        public override int GetImagesCount() => GetImagesCountWithChildren();

        public override bool GetIsDropAllowed() => !IsRoot;

        public override Task BindImagesToNodeAsync(IReadOnlyCollection<IDAMImageModel> images)
        {
            // Counts refresh up the branch only when at least one image was new to this album.
            if (AddImages(images))
            {
                NodeManager.RaiseImagesCountUpdated(GetBranch());
            }

            return Task.CompletedTask;
        }

        public override void CreateChildNode()
        {
            var album = new CollectionNodeModel(Manager, "New Album");
            AddChild(album);
            CollectionCreated?.Invoke(album);
        }

        protected override Task<bool> TryRenameAsync(string name)
        {
            Name = name;
            return Task.FromResult(true);
        }
    }
}
