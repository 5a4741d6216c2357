/*
 * Narrows the generic item picker to data dictionary values listed under SEVERITY, always shown
 * full size, and asks for confirmation before closing when the chosen severity counts as
 * life-threatening.
 */
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.Utility;

namespace BraraNor.ViewModel
{
    public class SeverityItemSelectViewModel : SimpleItemSelectViewModel
    {
        /// <summary>
        /// The constant "DDValue" becomes the base item type and "SEVERITY" the parent id. The
        /// inspection type code becomes the secondary id, and the factory receives all three when
        /// the items load.
        /// </summary>
        public SeverityItemSelectViewModel(IServiceLocator serviceLocator, string itemSelectedId, string title,
            bool nullSelectEnabled, System.Action<MultiSelectItem> action, string inspectionTypeCode)
            : base(serviceLocator, "DDValue", itemSelectedId, title, "SEVERITY", nullSelectEnabled, action,
                inspectionTypeCode, PopupSizeMode.Full)
        {
        }

        public override async Task<bool> ActionAndClose()
        {
            using (var ddValueProvider = serviceLocator.Get<IDataDictionaryValueProvider>(true)) {
                if (SelectedItem != null && SelectedItem.IsLifeThreat(ddValueProvider) && ZoneSettings.Instance.EnableLifeThreatPopup) {
                    // Answering No returns false, which keeps the popup open and skips the
                    // selection callback.
                    if (!await NavigationDelegate.ShowAlert(SelectedItem.DisplayValue, LabelCodes.LifeThreatConfirmMessage, LabelCodes.Yes, LabelCodes.No)) {
                        return false;
                    }
                }

                return await base.ActionAndClose();
            }
        }
    }
}
