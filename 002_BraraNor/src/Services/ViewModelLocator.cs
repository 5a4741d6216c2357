using System;
using System.Collections.Generic;

namespace BraraNor.Services
{
    /// <summary>
    /// The live view model of each screen that other parts of the app must reach (main menu, sync,
    /// open issues, support). Registering again replaces the earlier one.
    /// </summary>
    public class ViewModelLocator
    {
        private static readonly ViewModelLocator instance = new ViewModelLocator();

        private readonly Dictionary<Type, object> viewModels = new Dictionary<Type, object>();

        public static ViewModelLocator Instance => instance;

        private ViewModelLocator()
        {
        }

        public void Register<T>(T viewModel)
        {
            lock (viewModels)
            {
                viewModels[typeof(T)] = viewModel;
            }
        }

        public bool HasViewModel<T>()
        {
            lock (viewModels)
            {
                return viewModels.ContainsKey(typeof(T));
            }
        }

        /// <summary>
        /// Null (default) when none is registered.
        /// </summary>
        public T Get<T>()
        {
            lock (viewModels)
            {
                return viewModels.TryGetValue(typeof(T), out object viewModel) ? (T)viewModel : default(T);
            }
        }
    }
}
