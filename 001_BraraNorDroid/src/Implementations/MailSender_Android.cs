/*
 * Opens the user's email app through an ACTION_SEND intent, with recipient, subject, body and an
 * optional attachment already filled in. The message is sent from that app, not from this code.
 */
using System;

using Android.Content;
using Android.Net;
using Java.IO;
using Xamarin.Forms;
using BraraNor.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.MailSender_Android))]
namespace BraraNor.Droid.Implementations
{
    public class MailSender_Android : IEmailService
    {

        #region Constructors

        public MailSender_Android()
        {
        }

        #endregion

        #region Methods

        public void SendMail(string to, string subject, string body,
                             string attachmentPath = null)
        {
            var emailIntent = new Intent(Intent.ActionSend);
            // The message/rfc822 type limits the choice to apps that handle email.
            emailIntent.SetType("message/rfc822");
            emailIntent.PutExtra(Intent.ExtraEmail, new[] { to });
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.PutExtra(Intent.ExtraText, body);

            if (attachmentPath != null)
            {
                var file = new Java.IO.File(attachmentPath);
                if (file != null)
                {
                    // The file is made readable by everyone, not just its owner, so the mail app
                    // can open it through the file URI.
                    file.SetReadable(true, false);

                    //add file as attachment
                    var uri = Android.Net.Uri.FromFile(file);
                    emailIntent.PutExtra(Intent.ExtraStream, uri);

                }
            }
            try
            {
                Xamarin.Forms.Forms.Context.StartActivity(emailIntent);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                // No installed activity can take the intent, so this becomes an EmailSendException
                // carrying a message meant for the user.
                throw new EmailSendException("There are no e-mail applications installed or you have not yet set up an e-mail account on this device. Please configure an e-mail account on your device and try again.");
            }
        }

		#endregion

	} // MailSender_Android
} //BraraNor.Droid.Implementations
