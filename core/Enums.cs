/*
 * Enumerations that name the default smart filters, the kinds of catalog node, and the disk
 * operation that a folder node reports while it runs one.
 */
namespace Sydalin.DAM.Core.Enums
{
    public enum DefaultSmartFiltersEnum
    {
        Shortcuts,
        AllPhotos,
        OnThisDay,
        Search,
        LRTrash,
        SFPicked,
        RecentAdded,
        RecentEdits,
        OpenInSydalin,
        LostEdits
    }

    public enum FileSystemOperationEnum
    {
        None,
        MoveToTrash
    }

    public enum NodeTypeEnum
    {
        Folder,
        Album,
        SmartFilter,
        Calendar
    }
}
