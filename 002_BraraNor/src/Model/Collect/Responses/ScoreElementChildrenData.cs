/*
 * Plain carrier for one score element child: its value as text, its maximum value and its weight.
 */
using Newtonsoft.Json;

namespace BraraNor.Model.Collect.Responses
{
    public class ScoreElementChildrenData
    {
        public string Value { get; set; }
        public double MaxValue { get; set; }
        public double Weight { get; set; }

        public ScoreElementChildrenData(string value, double maxValue, double weight)
        {
            Value = value;
            MaxValue = maxValue;
            Weight = weight;
        }
    }
}
