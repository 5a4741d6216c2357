/*
 * Answers whether a feature, named by a string key such as those in FeatureKeys, is on.
 */
namespace BraraNor.Services.Abstraction
{
    public interface IFeatureService
    {
        bool IsFeatureOn(string key);
    }
}
