/*
 * Code-behind for a Grid-based control whose children are declared in XAML.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom {

  public partial class StringList : Grid {

    public StringList ( ) {
      // Loads the paired XAML markup, so it must run first.
      InitializeComponent ( );
    }
  }

}
