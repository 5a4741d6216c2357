using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// The comment history of an issue: one CommentHistoryItem per comment of the bound
    /// CommentHistoryViewModel, in its order (newest first).
    /// </summary>
    public class CommentHistory : StackLayout
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            Children.Clear();
            if (BindingContext is CommentHistoryViewModel viewModel)
            {
                foreach (var item in viewModel.Items)
                {
                    Children.Add(new CommentHistoryItem(item));
                }
            }
        }
    }
}
