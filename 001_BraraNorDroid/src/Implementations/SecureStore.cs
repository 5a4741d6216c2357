/*
 * Keeps the signed-in User as UTF-8 JSON under the key "SNUser" through the storage methods of its
 * AndroidSecureStorage base. Reading returns the cached user when set, otherwise deserializes the
 * stored bytes, and any failure is logged and yields null.
 */
using System;
using System.Text;
using BraraNor.Logging;
using BraraNor.Model;
using BraraNor.Utility;
using Newtonsoft.Json;

namespace BraraNor.Droid.Implementations
{
	public class SecureStore : AndroidSecureStorage, ISecureStore
	{
	    private User CachedUser = null;

		public SecureStore()
		{

		}

		public void ClearCredentials()
		{
			try
			{
				CachedUser = null;
				Delete("SNUser");
			}
			catch (Exception)
			{
			}
		}

		public User User
		{
			get
			{
			    // The cached user is returned without reading storage.
			    if (CachedUser != null)
			    {
			        return CachedUser;
			    }

			    try
			    {
			        // Any exception from reading or parsing is caught below, so callers get null
			        // instead.
			        var bytes = Retrieve("SNUser");
			        return JsonConvert.DeserializeObject<User>(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
			    }
			    catch (Exception ex)
			    {
			        BraraNor.Logging.Log.Instance.Write(ex.Message);
			        return null;
			    }

			}
			set
			{
				var user = value;
				// A null user is written as the JSON text "null", which reads back as null.
				Store("SNUser", System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(user)));
			}
		}
	}
}
