/*
 * Keeps one ObservationState as JSON text in the settings service under a single key, through a
 * lazily created singleton. Reads deserialize the text back into a state, and clearing stores a
 * serialized null.
 */
using System;
using Newtonsoft.Json;
using BraraNor.Model;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
	public class StateService
	{
		private static readonly Lazy<StateService> _Instance = new Lazy<StateService>(() => new StateService());

		public static StateService Instance
		{
			get
			{
				return _Instance.Value;
			}
		}

		private readonly string ObservationStateKey = "ObservationState";


		private StateService()
		{

		}

		public ObservationState GetObservationDetailsState()
		{
			var serializedValue = ServiceLocator.Current.Get<ISettingsService>(false).GetValue(ObservationStateKey);

			// A missing or empty entry returns null without deserializing.
			if (string.IsNullOrEmpty(serializedValue))
			{
				return null;
			}

			var state = JsonConvert.DeserializeObject<ObservationState>(serializedValue);

			return state;
		}

		public void SetObservationDetailsState(ObservationState state)
		{
			var serializedValue = JsonConvert.SerializeObject(state);


			ServiceLocator.Current.Get<ISettingsService>(false).SetValue(ObservationStateKey, serializedValue);

		}

		public void ClearState()
		{
			// Json.NET serializes null as the text "null", which the getter deserializes back to
			// null, so a cleared state reads as null.
			SetObservationDetailsState(null);
		}
	}
}
