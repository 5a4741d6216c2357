using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// QR code category groups under their QR code number.
    /// </summary>
    public sealed class CategoryGroupProvider : BaseProvider<CategoryGroup>, ICategoryGroupProvider
    {
        public CategoryGroupProvider()
        {
            LexInstance.Map<CategoryGroup>().Automap(i => i.Id, false);
            LexInstance.Initialize();
        }
    }
}
