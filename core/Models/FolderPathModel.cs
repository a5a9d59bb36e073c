using System;
using System.IO;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// A folder's place on disk. IsAccessible is read when the folder loads and after it is located.
    /// </summary>
    public class FolderPathModel
    {
        internal FolderPathModel(string path)
        {
            Path = path;
            IsAccessible = Directory.Exists(path);
        }

        public event Action<bool> PathAccessibleChanged;

        public string Path { get; internal set; }

        public bool IsAccessible { get; private set; }

        internal void RefreshIsAccessible()
        {
            IsAccessible = Directory.Exists(Path);
            PathAccessibleChanged?.Invoke(IsAccessible);
        }
    }
}
