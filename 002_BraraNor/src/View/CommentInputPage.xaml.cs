/*
 * Popup page for entering a comment, with the view model supplied by the base page as its binding
 * context. Each edit is normalized through the view model and written back to the editor. Save and
 * cancel both unfocus the editor, then dismiss through the view model with true or false.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraraNor.ViewModel;
using static BraraNor.ViewModel.CommentInputViewModel;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentInputPage : GarnoTecPopupPage
    {
        public CommentInputPage()
        {
            InitializeComponent();

            BindingContext = this.ViewModel;

            //캐릭터 입력에 대한 제한은 pretreatment에서 진행한다.
            CommentEditor.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);

            //영역밖을 터치했을 때 팝업이 닫히지 않도록 변경.
            CloseWhenBackgroundIsClicked = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CommentEditor.Focus();
            if (this.BindingContext is CommentInputViewModel vm)
            {
                // Setting Text raises Handle_TextChanged, so the loaded comment also goes through
                // normalization.
                CommentEditor.Text = vm.Comment;
            }
        }

        async void OnSave_Clicked(object sender, System.EventArgs e)
        {
            CommentEditor.Unfocus();
            if (this.BindingContext is CommentInputViewModel vm)
            {
                await vm.Dismiss(true);
            }
        }

        async void OnCancel_Clicked(object sender, System.EventArgs e)
        {
            CommentEditor.Unfocus();
            if (this.BindingContext is CommentInputViewModel vm)
            {
                await vm.Dismiss(false);
            }
        }

        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (this.BindingContext is CommentInputViewModel vm)
            {
                // The view model always keeps the normalized text, even when the editor shows
                // something else.
                vm.Comment = vm.NormalizeText(e.NewTextValue);
                // Writing back only on a difference keeps unchanged text from raising TextChanged
                // again; the write re-enters this handler with the normalized value.
                if(vm.Comment != e.NewTextValue)
                {
                    CommentEditor.Text = vm.Comment;
                }
            }
        }
    }
}
