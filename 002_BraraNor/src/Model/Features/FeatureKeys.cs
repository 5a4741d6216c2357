/*
 * Holds the string keys passed to feature checks such as IFeatureService.IsFeatureOn.
 */
namespace BraraNor.Model.Features
{
    public static class FeatureKeys
    {
        public const string UserPreferencesConfig = "UserPreferencesConfig";
        public const string UnusedFeature = "UnusedFeature";
    }
}
