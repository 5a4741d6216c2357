/*
 * Declares a GridView subtype that adds no members of its own.
 */
namespace BraraNor.View.Custom
{
    public class GridViewUsingAndroidLayout : GridView
    {
    }
}
