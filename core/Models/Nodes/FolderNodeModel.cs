using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A folder on disk. The Folders root is one too, without a path. Its operations act on disk,
    /// and leave the catalog as it was where the disk refuses them.
    /// </summary>
    public class FolderNodeModel : CatalogNodeModel
    {
        internal static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp", ".gif" };

        internal FolderNodeModel(NodeManager manager, string path)
            : base(manager, GetFolderName(path))
        {
            FolderPathModel = new FolderPathModel(path);
        }

        public event Action<FolderNodeModel> FolderAdded;
        public event Action<bool> AllowDropChanged;

        public override NodeTypeEnum NodeType => NodeTypeEnum.Folder;

        public FolderPathModel FolderPathModel { get; }

        public FileSystemOperationEnum CurrentFileSystemOperation { get; private set; }

        public override int GetImagesCount() => GetImagesCountWithChildren();

        public override bool GetIsDropAllowed() => !IsRoot && FolderPathModel.IsAccessible;

        /// <summary>
        /// On the Folders root, this adds a folder that the user picks, with its subfolders and
        /// images, as one import.
        /// </summary>
        public override void CreateChildNode()
        {
            var dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() != true || Manager.FindFolder(dialog.FolderName) != null)
            {
                return;
            }

            var folder = new FolderNodeModel(Manager, dialog.FolderName);
            AddChild(folder);
            var images = folder.ReadFromDisk();
            FolderAdded?.Invoke(folder);
            Manager.AddToCatalog(images, true, GetBranch());
        }

        public void CreateSubfolder()
        {
            string path = Path.Combine(FolderPathModel.Path, "New Folder");
            for (int i = 2; Directory.Exists(path) || File.Exists(path); i++)
            {
                path = Path.Combine(FolderPathModel.Path, $"New Folder ({i})");
            }

            if (TryDisk(() => Directory.CreateDirectory(path)))
            {
                var subfolder = new FolderNodeModel(Manager, path);
                AddChild(subfolder);
                FolderAdded?.Invoke(subfolder);
            }
        }

        /// <summary>
        /// Moves the directory into the destination's directory. It returns false, and changes
        /// nothing, when the destination is this folder or lies below it, already has an entry of
        /// this name, or the disk refuses.
        /// </summary>
        public async Task<bool> MoveToAsync(CatalogNodeModel destination)
        {
            if (!(destination is FolderNodeModel folder) || folder.GetBranch().Contains(this))
            {
                return false;
            }

            string path = FolderPathModel.Path;
            string newPath = Path.Combine(folder.FolderPathModel.Path, Path.GetFileName(path));
            if (Directory.Exists(newPath) || File.Exists(newPath) || !await Task.Run(() => TryDisk(() => Directory.Move(path, newPath))))
            {
                return false;
            }

            var formerParent = Parent;
            SetPath(newPath);
            MoveTo(folder);
            NodeManager.RaiseImagesCountUpdated(formerParent.GetBranch().Concat(folder.GetBranch()));
            return true;
        }

        /// <summary>
        /// Takes the folder, its subfolders and their images out of the catalog, but not off the
        /// disk.
        /// </summary>
        public void RemoveFromCatalog()
        {
            Detach();
            var images = GetSubtree().SelectMany(node => node.ImageList).ToList();
            Manager.RemoveFromCatalog(images, Parent.GetBranch());
        }

        public void DeleteFolder()
        {
            CurrentFileSystemOperation = FileSystemOperationEnum.MoveToTrash;
            if (TryDisk(() => Directory.Delete(FolderPathModel.Path, true)))
            {
                RemoveFromCatalog();
            }

            CurrentFileSystemOperation = FileSystemOperationEnum.None;
        }

        public void ShowInExplorer() => Process.Start("explorer.exe", $"\"{FolderPathModel.Path}\"");

        /// <summary>
        /// The folder takes the place that the user picks, with the images and subfolders there.
        /// </summary>
        public void LocateFolder()
        {
            var dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            FolderPathModel.Path = dialog.FolderName;
            var images = ReadFromDisk();
            foreach (var subfolder in ChildList.OfType<FolderNodeModel>())
            {
                FolderAdded?.Invoke(subfolder);
            }

            FolderPathModel.RefreshIsAccessible();
            AllowDropChanged?.Invoke(FolderPathModel.IsAccessible);
            Manager.AddToCatalog(images, false, GetBranch());
        }

        /// <summary>
        /// The image files move into this folder's directory, and leave their old folder. A file
        /// that the disk refuses stays where it is.
        /// </summary>
        public override async Task BindImagesToNodeAsync(IReadOnlyCollection<IDAMImageModel> images)
        {
            string path = FolderPathModel.Path;
            var moving = images.OfType<DAMImageModel>().Where(image => image.Folder != this).ToList();
            var moved = await Task.Run(() => moving.Where(image => TryDisk(() => File.Move(image.FilePath, GetImagePath(path, image)))).ToList());

            var changed = GetBranch().ToList();
            foreach (var image in moved)
            {
                image.Folder.ImageList.Remove(image);
                changed.AddRange(image.Folder.GetBranch());
                image.Folder = this;
                image.FilePath = GetImagePath(path, image);
                ImageList.Add(image);
            }

            NodeManager.RaiseImagesCountUpdated(changed);
        }

        /// <summary>
        /// Copies the files into this folder's directory and adds them to the catalog as one import.
        /// </summary>
        internal void ImportImages(IEnumerable<string> files)
        {
            var images = new List<IDAMImageModel>();
            foreach (var file in files)
            {
                string path = Path.Combine(FolderPathModel.Path, Path.GetFileName(file));
                if (TryDisk(() => File.Copy(file, path)))
                {
                    images.Add(new DAMImageModel(path, this));
                }
            }

            ImageList.AddRange(images);
            Manager.AddToCatalog(images, true, GetBranch());
        }

        /// <summary>
        /// Reads the folder's image files and subfolders from disk, and returns the images of the
        /// whole subtree.
        /// </summary>
        internal List<IDAMImageModel> ReadFromDisk()
        {
            var images = new List<IDAMImageModel>();
            TryDisk(() =>
            {
                ImageList.AddRange(Directory.EnumerateFiles(FolderPathModel.Path)
                    .Where(file => ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
                    .Select(file => new DAMImageModel(file, this)));
                foreach (var directory in Directory.EnumerateDirectories(FolderPathModel.Path))
                {
                    var subfolder = new FolderNodeModel(Manager, directory);
                    AddChild(subfolder);
                    images.AddRange(subfolder.ReadFromDisk());
                }
            });

            images.AddRange(ImageList);
            return images;
        }

        protected override async Task<bool> TryRenameAsync(string name)
        {
            RaiseNodeRenameOperationStarted(name);
            string path = FolderPathModel.Path;
            string newPath = Path.Combine(Path.GetDirectoryName(path), name);
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !await Task.Run(() => TryDisk(() => Directory.Move(path, newPath))))
            {
                return false;
            }

            Name = name;
            SetPath(newPath);
            return true;
        }

        private void SetPath(string path)
        {
            FolderPathModel.Path = path;
            foreach (DAMImageModel image in ImageList)
            {
                image.FilePath = GetImagePath(path, image);
            }

            foreach (FolderNodeModel subfolder in ChildList)
            {
                subfolder.SetPath(Path.Combine(path, Path.GetFileName(subfolder.FolderPathModel.Path)));
            }
        }

        private static string GetImagePath(string folderPath, DAMImageModel image) => Path.Combine(folderPath, Path.GetFileName(image.FilePath));

        private static string GetFolderName(string path)
        {
            string name = Path.GetFileName(Path.TrimEndingDirectorySeparator(path ?? string.Empty));
            return string.IsNullOrEmpty(name) ? path : name;
        }

        private static bool TryDisk(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
