/*
 * Lists the two observation kinds, safe and unsafe.
 */
namespace BraraNor.ViewModel.Enumerations
{
    public enum ObservationType
    {
        Safe,
        Unsafe,
    }
}
