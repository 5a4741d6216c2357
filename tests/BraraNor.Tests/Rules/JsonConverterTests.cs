/*
 * Checks the JSON converters used when reading form definitions and user preferences. Form
 * elements become a type picked by their inputControl value, and preferences a type picked by
 * valueType. Unknown values throw; the tests show the match is case-sensitive, since "Rating" and
 * "Boolean" fail where the lowercase forms succeed. The preference test serializes and reads back
 * to check that the written form returns the same types and values.
 */
using System;
using BraraNor.Model.Collect;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.UserPreferences;
using Newtonsoft.Json;
using Xunit;

namespace BraraNor.Tests.Rules
{
    public class JsonConverterTests
    {
        [Fact]
        public void ElementConverter_PicksTheElementTypeByInputControl()
        {
            // One element per supported control: text, single select, date and time, and rating.
            var json = @"{ ""formDefinitionId"": ""jha-1"", ""name"": ""JHA"", ""elements"": {
                ""e1"": { ""elementId"": ""e1"", ""inputControl"": ""text"", ""label"": ""Task"", ""maxLength"": 40, ""required"": true },
                ""e2"": { ""elementId"": ""e2"", ""inputControl"": ""singleselect"", ""options"": [ { ""key"": ""k1"", ""value"": ""Low"" } ] },
                ""e3"": { ""elementId"": ""e3"", ""inputControl"": ""dateandtime"" },
                ""e4"": { ""elementId"": ""e4"", ""inputControl"": ""rating"" } } }";

            var definition = JsonConvert.DeserializeObject<FormDefinition>(json);

            var text = Assert.IsType<TextElement>(definition.Elements["e1"]);
            Assert.Equal(40, text.MaxLength);
            // IsRequired follows the required flag; an element without one, like e3, is not
            // required.
            Assert.True(text.IsRequired());
            var select = Assert.IsType<SingleSelectListElement>(definition.Elements["e2"]);
            // GetKeyByValue maps an option's shown value back to its key.
            Assert.Equal("k1", select.GetKeyByValue("Low"));
            Assert.IsType<DateTimeElement>(definition.Elements["e3"]);
            Assert.IsType<RatingElement>(definition.Elements["e4"]);
            Assert.False(definition.Elements["e3"].IsRequired());
        }

        [Fact]
        public void ElementConverter_RejectsAnUnknownInputControl()
        {
            // Capital R: the lowercase "rating" above is accepted, this is not.
            var json = @"{ ""elements"": { ""e1"": { ""elementId"": ""e1"", ""inputControl"": ""Rating"" } } }";

            Assert.Throws<NotSupportedException>(() => JsonConvert.DeserializeObject<FormDefinition>(json));
        }

        [Fact]
        public void UserPreferenceJsonConverter_RoundTripsBooleanAndStringPreferences()
        {
            var json = @"{ ""preferenceCategories"": { ""general"": { ""labelCode"": ""Prefs.General"", ""preferences"": {
                ""sound"": { ""valueType"": ""boolean"", ""defaultValue"": true, ""labelCode"": ""Prefs.Sound"" },
                ""name"": { ""valueType"": ""string"", ""defaultValue"": ""abc"" } } } } }";

            var collection = JsonConvert.DeserializeObject<UserPreferenceCollection>(json);
            // Read again from its own serialized output, so the checks cover writing as well as
            // reading.
            var again = JsonConvert.DeserializeObject<UserPreferenceCollection>(JsonConvert.SerializeObject(collection));

            var preferences = again.PreferenceCategories["general"].Preferences;
            var sound = Assert.IsType<BooleanUserPreference>(preferences["sound"]);
            Assert.True(sound.DefaultValue);
            Assert.True(sound.IsBoolean());
            Assert.Equal("Prefs.Sound", sound.LabelCode);
            Assert.Equal("abc", Assert.IsType<StringUserPreference>(preferences["name"]).DefaultValue);
        }

        [Fact]
        public void UserPreferenceJsonConverter_RejectsOtherValueTypes()
        {
            var json = @"{ ""preferenceCategories"": { ""g"": { ""preferences"": { ""x"": { ""valueType"": ""Boolean"" } } } } }";

            // An unknown valueType throws NotImplementedException, unlike the
            // NotSupportedException for unknown elements.
            Assert.Throws<NotImplementedException>(() => JsonConvert.DeserializeObject<UserPreferenceCollection>(json));
        }
    }
}
