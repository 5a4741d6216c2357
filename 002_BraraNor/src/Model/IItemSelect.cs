/*
 * Callback with one method that receives the selected Item.
 */
namespace BraraNor.Model
{
    public interface IItemSelect
    {
        void onItemSelect(Item item);
    }
}
