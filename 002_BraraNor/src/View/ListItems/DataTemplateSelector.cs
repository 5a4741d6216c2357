/*
 * Two Xamarin.Forms template selectors choose a row template for each list item from templates
 * assigned to their properties beforehand. Observation rows go to the safe or unsafe template by
 * observation type, and boolean preference rows go to a switch-cell template. Any other item type
 * throws NotImplementedException.
 */
using System;
using BraraNor.ViewModel;
using BraraNor.ViewModel.ListItems;
using Xamarin.Forms;

namespace BraraNor.View.ListItems
{
    public class ObservationListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SafeTemplate
        {
            get;
            set;
        }

        public DataTemplate UnsafeTemplate
        {
            get;
            set;
        }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            
            // A null item or one of another type fails the cast and throws. Any observation type
            // other than Safe, not just Unsafe, falls through to UnsafeTemplate.
            var observationVM = item as ObservationListItemViewModel; if (observationVM != null)
            {
                // Only Safe gets SafeTemplate; Unsafe gets UnsafeTemplate.
                if (observationVM.ObservationType != ViewModel.Enumerations.ObservationType.Safe) return UnsafeTemplate;
                return SafeTemplate;
            }
            else
                throw new NotImplementedException(string.Format("Invalid type for argument '{0}'. Expected {1}", "item", typeof(ObservationListItemViewModel).ToString()));
        }
    }

    public class UserPreferencesDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SwitchCellTemplate
        {
            get;
            set;
        }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Only UserPreferenceListItem<Boolean> matches. Other type arguments or null throw,
            // with a message naming the non-generic UserPreferenceListItem.
            if(item is UserPreferenceListItem<Boolean>) return SwitchCellTemplate;
            else
            throw new NotImplementedException(string.Format("Invalid type for argument '{0}'. Expected {1}", "item", typeof(UserPreferenceListItem).ToString()));
        }
    }
}
