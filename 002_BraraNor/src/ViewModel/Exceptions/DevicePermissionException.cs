/*
 * Exception whose message is the PermissionsRequired label from LabelService, fetched when the
 * exception is constructed.
 */
using BraraNor.Services;
using System;

namespace BraraNor.ViewModel.Exceptions
{
	public class DevicePermissionException : Exception
	{
		public DevicePermissionException() : base(LabelService.Instance.GetLabel("PermissionsRequired")) { }
	}
}
