// Stand-in for DBCoreWinWrapper, the catalog database's wrapper: the record of a shortcut's place.
namespace DBCoreWinWrapper
{
    public class FavoriteAlias
    {
        public FavoriteAlias(float order)
        {
            Order = order;
        }

        public float Order { get; }
    }
}
