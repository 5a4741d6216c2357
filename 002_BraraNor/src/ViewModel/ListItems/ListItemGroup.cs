/*
 * An ObservableCollection with a group name, used as a header for grouped lists. The name can only
 * be set through the constructors.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BraraNor.ViewModel.ListItems
{
	public class ListItemGroup<T> : ObservableCollection<T> {

        public ListItemGroup()
            : base()
        {

        }

        public ListItemGroup(string name)
            :base()
        {
            Name = name;
        }

		/// <summary>
		/// Starts with the given items copied into the collection.
		/// </summary>
		public ListItemGroup(string name, IEnumerable<T> listItems) : base(listItems) {
			Name = name;
		}

		public string Name { get; private set; }
	}
}
