/*
 * Answers feature-flag queries from a FeatureSet read once, in the constructor, from the JSON
 * resource embedded in the executing assembly. Each instance keeps that parsed set for its
 * lifetime, so IsFeatureOn never rereads the resource.
 */
using System.IO;
using System.Reflection;

using Newtonsoft.Json;

using BraraNor.Model;
using BraraNor.Model.Features;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
    public class FeatureService : IFeatureService
    {
        private readonly FeatureSet featureSet;

        public FeatureService()
        {
            featureSet = GetFeatureSetFromJsonFile();
        }

        public bool IsFeatureOn(string key)
        {
            // A key is on only when the Features map exists, holds the key and that entry has
            // Enabled true; a null map or an unknown key gives false.
            return !(featureSet.Features is null)
                && featureSet.Features.TryGetValue(key, out AppFeature feature)
                    && feature.Enabled;
        }

        private FeatureSet GetFeatureSetFromJsonFile()
        {
            var assembly = Assembly.GetExecutingAssembly();

            var featureSetResourcePath = "BraraNor.Resources.Features.json";

            // The name must match the embedded resource exactly; if it is not found the stream is
            // null, StreamReader throws, and so does the constructor.
            using (var stream = assembly.GetManifestResourceStream(featureSetResourcePath))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<FeatureSet>(
                    value: reader.ReadToEnd());
            }
        }
    }
}
