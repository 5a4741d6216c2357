using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// The options of one photo (PhotoOptionsViewModel): view, annotate, take, pick, remove.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoOptionsPopupPage : GarnoTecPopupPage
    {
        public PhotoOptionsPopupPage()
        {
            InitializeComponent();
        }
    }
}
