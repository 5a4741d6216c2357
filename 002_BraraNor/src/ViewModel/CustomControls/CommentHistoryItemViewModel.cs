/*
 * Holds one comment's timestamp, author name and text for display; DateTimeDisplay formats the
 * current DateTime on every read instead of storing a copy.
 */
using BraraNor.ExtensionMethods;
using System;

namespace BraraNor.ViewModel.CustomControls
{
	public class CommentHistoryItemViewModel
	{
		public CommentHistoryItemViewModel(DateTime dateTime, string name, string comment)
		{
			DateTime = dateTime;
			Name = name;
			Comment = comment;
		}
		public DateTime DateTime { get; set; }
		public string DateTimeDisplay => DateTime.ToStringFriendly(true);
		public string Name { get; set; }
		public string Comment { get; set; }
	}
}
