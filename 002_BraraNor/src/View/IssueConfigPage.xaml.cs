/*
 * Page titled Issue Config that creates its view model, binds to it and serves as that model's
 * navigation delegate.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraraNor.ViewModel;

namespace BraraNor.View
{
	public partial class IssueConfigPage : GarnoTecPage
	{
		public IssueConfigPage()
			{
			// Mandatory
			this.ViewModel = new IssueConfigViewModel();

			InitializeComponent();

            Title = "Issue Config"; 
            // Bindings declared in the XAML resolve against the view model created above.
            BindingContext = ViewModel;

            this.ViewModel.NavigationDelegate = this;
        }
        private void OnTapped(object sender, EventArgs e)
        {
        }
    
    }	        
}
