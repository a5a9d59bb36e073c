using System;
using System.IO;
using Common.Core.Helpers;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Models
{
    public interface IDAMImageModel
    {
        long LastEditTimestamp { get; }
    }

    /// <summary>
    /// One image file of the catalog. There is one instance per file, which folders, albums and
    /// filters share.
    /// </summary>
    public class DAMImageModel : IDAMImageModel
    {
        internal DAMImageModel(string filePath, FolderNodeModel folder)
        {
            FilePath = filePath;
            Folder = folder;
            LastEditTimestamp = DateTimeHelper.GetUnixTimeSeconds(File.GetLastWriteTime(filePath));
        }

        public string FilePath { get; internal set; }

        public long LastEditTimestamp { get; }

        internal DateTime Date => DateTimeHelper.GetDateTimeFromUnixSeconds(LastEditTimestamp).Date;

        internal FolderNodeModel Folder { get; set; }
    }
}
