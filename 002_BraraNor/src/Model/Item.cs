namespace BraraNor.Model
{
    /// <summary>
    /// An item handed to IItemSelect when one is picked.
    /// </summary>
    public class Item
    {
    }
}
