using System.Collections.Generic;

namespace Sydalin.DAM.Core.Services
{
    /// <summary>
    /// The JSON catalog file: the folders on disk and the albums, whose images are file paths.
    /// </summary>
    internal class CatalogFile
    {
        public List<string> Folders { get; set; } = new List<string>();

        public List<AlbumEntry> Albums { get; set; } = new List<AlbumEntry>();

        internal class AlbumEntry
        {
            public string Name { get; set; }

            public List<string> Images { get; set; } = new List<string>();

            public List<AlbumEntry> Albums { get; set; } = new List<AlbumEntry>();
        }
    }
}
