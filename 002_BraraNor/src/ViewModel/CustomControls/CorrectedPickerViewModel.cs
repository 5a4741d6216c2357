/*
 * Backs a corrected/not corrected picker. Both labels come from LabelService for the given
 * inspection type. Each assignment to IsCorrected raises change notifications for both properties
 * and then calls the optional callback.
 */
using BraraNor.Services;
using System;

namespace BraraNor.ViewModel.CustomControls
{
    public class CorrectedPickerViewModel : BaseViewModel
    {

        public CorrectedPickerViewModel(int inspectionTypeId,bool isCorrected, Action pickerChangedAction, bool enabled = true)
        {
            // Writing the field directly means construction raises no notifications and does not
            // call the callback.
            this._IsCorrected = isCorrected;
            this.CorrectedText = LabelService.Instance.GetLabel("Gen.Corrected",inspectionTypeId);
            this.NotCorrectedText = LabelService.Instance.GetLabel("Safety.SafetyInspections.NotCorrected", inspectionTypeId);
            PickerChanged = pickerChangedAction;
            this.Enabled = enabled;
        }

		readonly Action PickerChanged;
        private bool _IsCorrected;
        public bool Enabled { get; set; }
        public string CorrectedText { get; set; }
        public string NotCorrectedText { get; set; }
        public bool IsCorrected 
        {
            set
            {
                _IsCorrected = value;
                this.NotifyPropertyChanged("IsCorrected");
                // IsNotCorrected is derived, so it needs its own notification for bound views to
                // refresh.
                this.NotifyPropertyChanged("IsNotCorrected");
                if (this.PickerChanged != null)
                    this.PickerChanged();
            }
            get
            {
                return _IsCorrected;
            }
        }
        public bool IsNotCorrected => !IsCorrected;

    }
}
