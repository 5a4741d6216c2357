/*
 * Event data carrying the MultiSelectItem that a selection refers to.
 */
using System;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View
{
    public class ItemSelectEventArgs : EventArgs
    {
        public MultiSelectItem ItemSelect { get; set; }
    }
}
