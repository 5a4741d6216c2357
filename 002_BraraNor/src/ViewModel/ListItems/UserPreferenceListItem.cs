/*
 * Describes a user preference by label, description and settings code. Its typed Value reads and
 * writes SettingsService under that code on every access, with no caching. Only bool is handled,
 * and any other T throws NotImplementedException on get or set.
 */
using BraraNor.Services;
using System;
using System.ComponentModel;

namespace BraraNor.ViewModel.ListItems
{
	public class UserPreferenceListItem<T> : UserPreferenceListItem
	{
		public UserPreferenceListItem(string label, string description, string code, T defaultValue)
		{
			this.Label = label;
			this.Description = description;
			this.Code = code;
			this.DefaultValue = defaultValue;
		}
		public T DefaultValue { get; set; }
		public T Value
		{
			get
			{
				return FetchValueFromUserPreferences();
			}
			set
			{
				var t = typeof(T);
				if (t == typeof(bool))
				{
					// The value is boxed as T, and Convert.ToBoolean returns the bool inside it.
					SettingsService.Instance.SetBoolValue(this.Code, Convert.ToBoolean(value));
				}
				else
					throw new NotImplementedException("Type " + t?.ToString() + " not implemented.");
			}
		}

		private T FetchValueFromUserPreferences()
		{
			var t = typeof(T);
			if (t == typeof(bool))
			{
				// With no stored value for the code, the read gives DefaultValue.
				var value = SettingsService.Instance.GetBoolValue(this.Code, (bool)(object)DefaultValue);
				TypeConverter converter = TypeDescriptor.GetConverter(t);
				// Casting through object lets the bool become T, which the type check above
				// guarantees is bool.
				return (T)(object)value;
			}
			else
				throw new NotImplementedException("Type " + t?.ToString() + " not implemented.");
		}
	}

	/// <summary>
	/// The non-generic base lets preferences with different T be held together by their shared text
	/// fields.
	/// </summary>
	public abstract class UserPreferenceListItem
	{
		public string Label { get; set; }
		public string Description { get; set; }
		public string Code { get; set; }
	}
}
