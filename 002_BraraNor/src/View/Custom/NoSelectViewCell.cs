using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// The first time the cell appears, clears the gesture recognizers of its View and adds a TapGestureRecognizer.
    /// This allows the cell to take tap input without making it appear clickable.
    /// </summary>
    public class NoSelectViewCell : Xamarin.Forms.ViewCell
    {
        private bool InitFlag = false;
        public NoSelectViewCell() : base()
        { }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing can fire again, for example when the cell scrolls back into view; the
            // flag limits the recognizer swap to the first appearance.
            if (!InitFlag)
            {
                InitFlag = true;
                View.GestureRecognizers.Clear();
                View.GestureRecognizers.Add(new TapGestureRecognizer());
            }
        }
    }
}
