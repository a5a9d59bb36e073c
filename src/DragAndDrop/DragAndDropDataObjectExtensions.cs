/*
 * Reads drag-and-drop data stored under the format of type T. It succeeds only when the stored
 * object is a T. A null data object or a missing format gives false and the default value.
 */
using System.Windows;

namespace Sydalin.DAM.Library.DragAndDrop
{
    public static class DragAndDropDataObjectExtensions
    {
        public static bool TryGetData<T>(this IDataObject data, out T collection)
        {
            var result = false;
            collection = default;

            // The lookup key is typeof(T), so T must be the type the data was stored under, such
            // as the runtime type used by DataObject(item.GetType(), item).
            var collectionData = data?.GetData(typeof(T));
            if (collectionData is T specifiedCollection)
            {
                result = true;
                collection = specifiedCollection;
            }
            
            return result;
        }
    }
}
