/*
 * Shows one comment-history entry as a single label built from three styled spans. The first is
 * the name in bold blue with a " - " separator. The second is the comment text in black. The third
 * is the timestamp from ToStringFriendly, in silver on its own line.
 */
using BraraNor.ExtensionMethods;
using BraraNor.ViewModel.CustomControls;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    public partial class CommentHistoryItem : ContentView
    {
        public CommentHistoryItem()
        {
            Init();
        }
        public CommentHistoryItem(CommentHistoryItemViewModel viewModel)
        {
            // InitializeComponent must run before CommentLabel is assigned below, since it creates
            // that XAML-named element.
            Init();
            var nameCommentFormattedString = new FormattedString();
            nameCommentFormattedString.Spans.Add(new Span { Text = $"{viewModel.Name} - ", ForegroundColor = Color.Blue, FontAttributes = FontAttributes.Bold ,FontSize =16 });
            nameCommentFormattedString.Spans.Add(new Span { Text = viewModel.Comment, ForegroundColor = Color.Black, FontSize = 16 });
            var dateTime = viewModel.DateTime.ToStringFriendly();
            nameCommentFormattedString.Spans.Add(new Span { Text = $"\n{dateTime}", ForegroundColor = Color.Silver, FontSize = 14 });
            CommentLabel.FormattedText = nameCommentFormattedString;
        }
        /// <summary>
        /// Shared by both constructors, so the parameterless one still loads the XAML layout.
        /// </summary>
        private void Init()
        {
            InitializeComponent();
        }
    }
}
