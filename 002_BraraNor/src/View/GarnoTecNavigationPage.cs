/*
 * Navigation page whose two constructors share Init, so both get the bar colours from Constants
 * and the pop-to-root hook.
 */
using Xamarin.Forms;

namespace BraraNor.View
{
    public class GarnoTecNavigationPage : NavigationPage
    {
        public GarnoTecNavigationPage()
        {
            Init();
        }

        public GarnoTecNavigationPage(Page page) : base(page)
        {
            Init();
        }

        private void Init()
        {
            BarBackgroundColor = Constants.NavigationMenuBgColor;
            BarTextColor = Constants.NavigationMenuTextColor;
            // Each new instance adds one subscription.
            PoppedToRoot += App.OnPoppedToRoot;
        }
    }
}
