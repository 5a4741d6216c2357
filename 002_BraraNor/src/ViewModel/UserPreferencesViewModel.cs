/*
 * Builds the preferences screen from the preference service's JSON file. Each category becomes a
 * named group of list items, with names and descriptions taken from resource labels.
 */
using BraraNor.ViewModel.ListItems;
using System.Collections.Generic;
using BraraNor.Model.UserPreferences;
using BraraNor.Services;
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.ViewModel
{
    public class UserPreferencesViewModel : BaseViewModel
    {
        public UserPreferencesViewModel()
            : base()
        {
            this.Title = Strings.enUS.LabelCodes.Preferences;
            this.ListItems = new List<ListItemGroup<UserPreferenceListItem>>();
            // The preferences are read once, in the constructor. Later changes to the file are not
            // picked up by this instance.
            var userPreferenceHandler = ServiceLocator.Current.Get<Services.Abstraction.IUserPreferenceService>();
            var userPreferenceContainer = userPreferenceHandler.GetUserPreferencesFromJsonFile();
            foreach (var category in userPreferenceContainer.PreferenceCategories)
            {
                // The group name is the category's resource label, not its dictionary key.
                ListItemGroup<UserPreferenceListItem> listItemGroup = new ListItemGroup<UserPreferenceListItem>(LabelService.Instance.GetLabelFromResourceFile(category.Value.LabelCode));
                foreach (var pref in category.Value.Preferences)
                {
                    var labelUserPref = LabelService.Instance.GetLabelFromResourceFile(pref.Value.LabelCode);
                    var descriptionUserPref = LabelService.Instance.GetLabelFromResourceFile(pref.Value.DescriptionCode);
                    // Only boolean preferences get a row. Any other kind is skipped without
                    // notice.
                    if(pref.Value.IsBoolean())
                    {
                        var boolPref = pref.Value as BooleanUserPreference;
                        if (boolPref != null)
                        {
                            // The row starts from the preference's DefaultValue, and the
                            // dictionary key identifies the preference.
                            UserPreferenceListItem<bool> boolListItem = new UserPreferenceListItem<bool>(labelUserPref, descriptionUserPref, pref.Key, boolPref.DefaultValue);
                            listItemGroup.Add(boolListItem);
                        }                        
                    }                 
                }

                // A category with no boolean preferences still adds an empty group.
                ListItems.Add(listItemGroup);
            }          
        }


        public List<ListItemGroup<UserPreferenceListItem>> ListItems { get; set; }
       
    }
}
