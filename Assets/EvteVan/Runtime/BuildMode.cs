/*
 * Lists the three build modes a BuildContext can carry.
 */
namespace EvteVan.Runtime
{
    public enum BuildMode
    {
        Local,
        Remote,
        Apply,
    }
}
