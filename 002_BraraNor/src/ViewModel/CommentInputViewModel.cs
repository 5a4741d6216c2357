/*
 * Backs a popup comment editor: it holds the text, trims it to a maximum length, and on dismissal
 * can pass the text to a callback before closing.
 */
using Newtonsoft.Json;
using BraraNor.Delegates;
using System;
using System.Threading.Tasks;

namespace BraraNor.ViewModel
{
    public class CommentInputViewModel : BaseViewModel
    {
        public bool ReadOnly { get; set; }

        [JsonIgnore]
        public Action<string> _Action { get; set; }

        private readonly int maxInputLength;

        public CommentInputViewModel(string comment, string title, Action<string> action = null, int maxInputLength = 255)
        {
            this._Action = action;
            this.maxInputLength = maxInputLength;
            Title = title;
            Comment = comment;
        }

        public string Comment { get; set; }

        public string NormalizeText(string text)
        {
            // A maxInputLength of zero or less turns trimming off; with 255, a 300-character text
            // returns its first 255 characters.
            if (text == null || maxInputLength <= 0 || text.Length <= maxInputLength)
            {
                return text;
            }
            else
            {
                return text.Substring(startIndex: 0, length: maxInputLength);
            }
        }

        public async Task Dismiss(bool saveChanges)
        {
            if (saveChanges)
            {
                // The callback runs before the popup is closed.
                _Action?.Invoke(Comment);
            }
            await NavigationDelegate.PopPopupAsync();
        }
    }
}
