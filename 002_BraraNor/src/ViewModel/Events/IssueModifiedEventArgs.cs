/*
 * Carries the id of a modified issue to event handlers; the id cannot change after construction.
 */
using System;

namespace BraraNor.ViewModel.Events
{
	public class IssueModifiedEventArgs : EventArgs
	{
		public IssueModifiedEventArgs(int issueId)
		{
			this.IssueId = issueId;
		}
		public int IssueId { get; private set; }
	}
}
