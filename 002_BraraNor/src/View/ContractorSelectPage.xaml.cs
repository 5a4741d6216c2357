/*
 * Shows a contractor selection page built on SimpleItemSelectPage and keeps its
 * ContractorSelectViewModel's IsLandscape flag in step with device orientation while the page is
 * visible. Appearing waits for FileAssets.IsReady, then subscribes to size changes and registers
 * the view model's events; disappearing undoes both. Tapping a contact image passes that row's
 * Identifier to the view model's SwitchToContact.
 */
using System;
using BraraNor.Assets;
using BraraNor.Interfaces;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View
{
    public partial class ContractorSelectPage : SimpleItemSelectPage
    {
        private double _width;
        private double _height;

        public ContractorSelectPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Handlers and view model events are hooked up only after this await completes.
            await FileAssets.IsReady();

            SizeChanged += HandleOrientation;

            var vm = ViewModel as ContractorSelectViewModel;
            vm?.RegisterEvents();
        }

        protected override void OnDisappearing()
        {
            // Removing the handler here keeps repeated appearances from stacking duplicate
            // subscriptions.
            SizeChanged -= HandleOrientation;

            var vm = ViewModel as ContractorSelectViewModel;
            vm?.UnregisterEvents();
        }

        private async void Contact_Click(object sender, EventArgs e)
        {
            var image = (Image)sender;
            // The tapped image's BindingContext is the row's MultiSelectItem.
            var item = (MultiSelectItem)image.BindingContext;
            await ((ContractorSelectViewModel)ViewModel).SwitchToContact(item.Identifier);
        }

        void HandleOrientation(object sender, EventArgs e)
        {
            var orientation = DependencyService.Get<IDeviceOrientation>().GetOrientation();
            switch (orientation)
            {
                case DeviceOrientations.Landscape:
                    // Tablets report false even in landscape, so only phones get the landscape
                    // layout; orientations other than these two leave the flag unchanged.
                    if (Device.Idiom == TargetIdiom.Tablet)
                        ((ContractorSelectViewModel)ViewModel).IsLandscape = false;
                    else
                        ((ContractorSelectViewModel)ViewModel).IsLandscape = true;
                    break;
                case DeviceOrientations.Portrait:
                    ((ContractorSelectViewModel)ViewModel).IsLandscape = false;
                    break;
            }
        }
    }
}
