/*
 * Drives a change-password screen: it scores the new password as it is typed, loads the password
 * policy, checks the three entry fields and submits the change. GetPasswordPolicy either shows
 * policy lines from the server or, when there are none and enhanced security is off, downloads
 * settings and sets MinimumPasswordStrength, which turns on the strength meter. While that minimum
 * is above zero, each edit of NewPassword rescores the password and updates
 * CurrentPasswordStrength, the progress ratio and the pass flag. Submit runs ValidateInput, calls
 * the login service, saves the returned token on the current account and pops the page. Errors
 * from either call go to ErrorText, and LoadingVisible is on while each call runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Linq;
using System.Windows.Input;
using System.Text.RegularExpressions;

using Xamarin;
using Xamarin.Forms;

using Plugin.Media.Abstractions;
using Plugin.Media;
using Microsoft.AppCenter.Crashes;

using BraraNor.Model;
using BraraNor.View;
using BraraNor.Utility;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using BraraNor.ServiceModel;
using BraraNor.Interfaces;
using Rg.Plugins.Popup.Extensions;
using BraraNor.Model.Authentication;

namespace BraraNor.ViewModel
{
    public class PasswordChangeViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts ErrorText and PolicyText as empty strings, so IsVisibleErrorText and
        /// IsPolicyShown, which read Length, always have a string to check. The strength minimum
        /// starts at 0, so the meter stays off until GetPasswordPolicy sets one.
        /// </summary>
        public PasswordChangeViewModel()
            : base()
        {
            Title = "Change Password";
            ErrorText = string.Empty;
            this.LoadingVisible = false;
            PolicyText = string.Empty;
        }

        private ICommand _PasswordStrengthHelpCommand;
        public ICommand PasswordStrengthHelpCommand
        {
            get
            {
                // The command is built on the first read and kept in the field, so every binding
                // that reads the property gets the same command.
                return this._PasswordStrengthHelpCommand ?? (this._PasswordStrengthHelpCommand = new Command(async () => await this.ShowPasswordStrengthHelp()));
            }
        }

        /// <summary>
        /// Does nothing when no navigation delegate is attached. The symbols listed in the message
        /// are the same set that CalculatePasswordScore counts as symbols, so keep the two in step
        /// when changing either.
        /// </summary>
        private async Task ShowPasswordStrengthHelp()
        {
            if (this.NavigationDelegate != null)
            {
                await this.NavigationDelegate.ShowAlert("Password Strength", "Your password strength increases by using a combination of UPPERCASE, lowercase letters, numbers, and special characters such as [!@#$%^&*?_~]", "Got it, thanks!");
            }
        }

        private int _MinimumPasswordStrength;
        /// <summary>
        /// (Score 0..100) Minimum strength of password that should be set by User. This only divides the progress bar in Password Change, its not a Policy
        /// </summary>
        public int MinimumPasswordStrength
        {
            get
            {
                return _MinimumPasswordStrength;
            }
            set
            {
                // Both display strings and the pass flag depend on the minimum, so they are
                // refreshed here too; without that the "x / y" label would keep the old minimum.
                this._MinimumPasswordStrength = value;
                NotifyPropertyChanged("MinimumPasswordStrength");
                NotifyPropertyChanged("MinimumPasswordStrengthDisplay");
                NotifyPropertyChanged("CurrentPasswordStrengthDisplay");
                NotifyPropertyChanged("PasswordStrengthPassed");

                // A new password typed before the minimum arrived is scored now.
                if (value > 0)
                {
                    // Example: with "password" already typed and a minimum of 60, the score is 35
                    // and the progress becomes 35 / 60, about 0.58.
                    this.CurrentPasswordStrength = this.CalculatePasswordScore(this.NewPassword);
                    this.PasswordStrengthProgress = (double) this.CurrentPasswordStrength / (double) value;
                }
            }
        }

        /// <summary>
        /// Empty when no minimum is set, so a bound label shows nothing rather than a zero minimum;
        /// with 60 it reads "Min. strength = 60".
        /// </summary>
        public string MinimumPasswordStrengthDisplay
        {
            get
            {
                if (this.MinimumPasswordStrength <= 0)
                {
                    return string.Empty;
                }
                return string.Format("Min. strength = {0}", this.MinimumPasswordStrength);
            }
        }

        private int _CurrentPasswordStrength;
        /// <summary>
        /// (Score 0..100) Current strength of password being typed in.
        /// </summary>
        public int CurrentPasswordStrength
        {
            get
            {
                return _CurrentPasswordStrength;
            }
            set
            {
                this._CurrentPasswordStrength = value;
                NotifyPropertyChanged("CurrentPasswordStrengthDisplay");
                NotifyPropertyChanged("CurrentPasswordStrength");
                NotifyPropertyChanged("PasswordStrengthPassed");
            }
        }

        /// <summary>
        /// Gives score over minimum, for example "35 / 60"; both the current and the minimum
        /// setters raise change notices for it.
        /// </summary>
        public string CurrentPasswordStrengthDisplay
        {
            get
            {
                return (string.Format("{0} / {1}", this.CurrentPasswordStrength, this.MinimumPasswordStrength));
            }
        }

        private double _PasswordStrengthProgress;
        /// <summary>
        /// Ratio of the current score to the minimum, set by the NewPassword and
        /// MinimumPasswordStrength setters; 30 against a minimum of 60 gives 0.5, and a score above
        /// the minimum gives a value above 1.
        /// </summary>
        public double PasswordStrengthProgress
        {
            get
            {
                return _PasswordStrengthProgress;
            }
            set
            {
                this._PasswordStrengthProgress = value;
                NotifyPropertyChanged("PasswordStrengthProgress");
            }
        }

        /// <summary>
        /// True only when a minimum is set, the password scores above zero and the score reaches
        /// the minimum. With the minimum at 0 it stays false whatever is typed; a score of 60
        /// against a minimum of 60 passes.
        /// </summary>
        public bool PasswordStrengthPassed
        {
            get
            {
                return this.CurrentPasswordStrength > 0
                    && this.MinimumPasswordStrength > 0
                    && this.CurrentPasswordStrength >= this.MinimumPasswordStrength;
            }
        }


        private string _PolicyText;
        /// <summary>
        /// Holds the policy lines built by GetPasswordPolicy; setting it also refreshes
        /// IsPolicyShown, which depends on its length.
        /// </summary>
        public string PolicyText
        {
            get
            {
                return _PolicyText;
            }
            set
            {
                _PolicyText = value;
                NotifyPropertyChanged("PolicyText");
                NotifyPropertyChanged("IsPolicyShown");
            }
        }

        private string _CurrentPassword;
        public string CurrentPassword 
        {
            get
            {
                // Turns a null backing value into an empty string, so ValidateInput can call Trim
                // on it without a null check.
                if (this._CurrentPassword == null)
                {
                    return string.Empty;
                }
                return _CurrentPassword;
            }
			set
			{
                this._CurrentPassword = value;
			    // Any edit clears the last message, so an old validation or service error does not
			    // stay on screen while the user fixes the field.
			    this.ErrorText = string.Empty;
			}
		}

		private  string _NewPassword;
        public string NewPassword 
        {
            get
            {
                // As with the current password, null reads as empty, which also lets
                // CalculatePasswordScore read Length safely.
                if (this._NewPassword == null)
                {
                    return string.Empty;
                }
                return _NewPassword;
            }
            set
            {
                this._NewPassword = value;
                this.ErrorText = string.Empty;

                // Scoring runs only while a minimum is set; with the minimum at 0, the score,
                // progress and pass flag keep whatever values they last had.
                if (this.MinimumPasswordStrength > 0)
                {
                    // Example: "Abc12345!" scores 85, so against a minimum of 60 the pass flag
                    // turns true.
                    this.CurrentPasswordStrength = this.CalculatePasswordScore(value);

                    this.PasswordStrengthProgress = this.MinimumPasswordStrength > 0 ? ((double) this.CurrentPasswordStrength / (double) this.MinimumPasswordStrength) : 1;
                }
            }
        }

		private string _ConfirmPassword;
        public string ConfirmPassword 
        {
            get
            {
                // Null reads as empty so the emptiness and match checks in ValidateInput can use
                // it directly.
                if (this._ConfirmPassword == null)
                {
                    return string.Empty;
                }
                return _ConfirmPassword;
            }
			set
			{
                this._ConfirmPassword = value;
			    this.ErrorText = string.Empty;
			}
		}

		private  string _ErrorText;
        /// <summary>
        /// Setting this also refreshes IsVisibleErrorText. A null value here would make that
        /// property throw when read, because it reads Length.
        /// </summary>
        public string ErrorText 
        {
            get
            {
                return _ErrorText;
            }
            set
            {
                this._ErrorText = value;
                NotifyPropertyChanged("ErrorText");
                NotifyPropertyChanged("IsVisibleErrorText");
            }
        }

        public bool IsVisibleErrorText
        {
            get
            {
                if (this.ErrorText.Length > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsPolicyShown
        {
            get
            {
                if (this.PolicyText.Length > 0)
                {
                    return true;
                }
                return false;
            }
        }

		private bool _LoadingVisible;
        public bool LoadingVisible 
        {
            get
            {
                return _LoadingVisible;
            }
            set
            {
                this._LoadingVisible = value;
                NotifyPropertyChanged("LoadingVisible");
            }
        }


		private ICommand _SubmitCommand;
		public ICommand SubmitCommand 
        {
			get
			{
				// Wrapped once through GetCommand and kept in the field, like the help command.
				return this._SubmitCommand ?? (this._SubmitCommand = this.GetCommand(Submit));
			}
		}

        private async Task Submit()
        {
			// The analytics call is awaited before validation, so it also runs for taps that
			// ValidateInput then rejects.
			await RecordAnalyticsEvent("Change Password Submit Button");
            if (ValidateInput())
            {
                try
                {
                    // UI-bound flags are set through the main-thread dispatcher; the spinner is
                    // shown and any old error cleared before the network call.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.LoadingVisible = true;
                        this.ErrorText = string.Empty;
                    });

                    // Sends the new password untrimmed: Trim was used only to test for emptiness,
                    // so leading or trailing spaces are part of the password sent.
                    PasswordChangeResponse response = await LoginService.Instance.PasswordChangeAsync(this.CurrentPassword, this.NewPassword);

                    // The token returned by the change is written onto the current account and
                    // saved through SetCurrentUserAsync. When no account is signed in, this step
                    // is skipped and the change still reports success.
                    UserAccount account = LoginService.Instance.CurrentAccount;
                    if (account != null)
                    {
                        account.RegistrationKey = response.token;
                        await LoginService.Instance.SetCurrentUserAsync(account);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.LoadingVisible = false;
                    });

                    // Success
                    await this.NavigationDelegate.ShowAlert("Change Password", "Password changed successfully!", LabelService.Instance.GetLabel("Okay"));

                    // The page is popped only after the user dismisses the success alert.
                    await this.NavigationDelegate.PopAsync();

                }
                catch (Exception ex)
                {
                    // Exceptions of these known types show their own message. Anything else,
                    // including the NullReferenceException from a null response, gets the generic
                    // label.
                    if (ex is ConnectionException
                        || ex is WebServiceAuthException
                        || ex is WebServiceTimeoutException
                        || ex is SyncException
                        || ex is System.Net.WebException
                        || ex is System.FormatException)
                    {
                        this.ErrorText = ex.Message;
                    }
                    else
                    {
                        this.ErrorText = BraraNor.Services.LabelService.Instance.GetLabel("UnexpectedErrorMessage");
                    }
                }
                finally
                {
                    // Hides the spinner on every path, including when the call threw; on success
                    // it was already hidden before the alert.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.LoadingVisible = false;
                    });
                }
            }
        }

        /// <summary>
        /// Errors are reported through ErrorText rather than rethrown, so callers can await this
        /// without a try block. A null response ends in the generic error message.
        /// </summary>
        public async Task GetPasswordPolicy()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.LoadingVisible = true;
                    this.ErrorText = string.Empty;
                });

                PasswordPolicyResponse response = await LoginService.Instance.GetPasswordPolicyAsync();

                // Server policy lines come first. Each becomes a line that starts with an
                // asterisk, so ["8 characters", "1 digit"] gives "*8 characters\n*1 digit\n". The
                // strength minimum is left as it is in this branch.
                if (response.policies != null && response.policies.Length > 0)
                {
                    StringBuilder policyBuilder = new StringBuilder();
                    foreach (string policy in response.policies)
                    {
                        policyBuilder.Append("*");
                        policyBuilder.Append(policy);
                        policyBuilder.Append("\n");
                    }

                    PolicyText = policyBuilder.ToString();
                }

                else if (!response.enhancedSecurityEnabled)
                {
                    // With no server policies and enhanced security off, the handheld settings are
                    // downloaded before the zone settings below are read. The token source is
                    // never cancelled here, so the download runs until it finishes or throws.
                    var cancellationTokenSource = new CancellationTokenSource();
                    await DownloadService.Instance.DownloadHandheldSettingsAsync(cancellationTokenSource.Token);

                    // When zone validation is on, its strength becomes the minimum, and the setter
                    // then rescores any password already typed; otherwise 0 turns the meter off.
                    if (ZoneSettings.Instance.EnablePasswordValidation)
                    {
                        MinimumPasswordStrength = ZoneSettings.Instance.PasswordStrength;
                    }
                    else
                    {
                        MinimumPasswordStrength = 0;
                    }

                    this.PolicyText = string.Empty;
                }

                else
                {
                    // Enhanced security is on but there are no policy lines: nothing is shown, and
                    // the minimum keeps its current value.
                    this.PolicyText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                if (ex is ConnectionException
                    || ex is WebServiceAuthException
                    || ex is WebServiceTimeoutException
                    || ex is SyncException
                    || ex is System.Net.WebException
                    || ex is System.FormatException)
                {
                    this.ErrorText = ex.Message;
                }
                else
                {
                    this.ErrorText = LabelService.Instance.GetLabel("UnexpectedErrorMessage");
                }
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.LoadingVisible = false;
                });
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one message shows at a time.
        /// The match test compares the raw strings and is case-sensitive, so "abc " and "abc" do
        /// not match.
        /// </summary>
        private bool ValidateInput()
        {

            bool result = true;
            if (this.CurrentPassword.Trim().Length <= 0)
            {
                this.ErrorText = "Please enter current password";
                result = false;
            }
            else if (this.NewPassword.Trim().Length <= 0)
            {
                this.ErrorText = "Please enter new password";
                result = false;
            }
            else if (this.ConfirmPassword.Trim().Length <= 0)
            {
                this.ErrorText = "Please enter confirm password";
                result = false;
            }
            else if (!this.NewPassword.Equals(this.ConfirmPassword))
            {
                this.ErrorText = "New password and confirm password do not match";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Adds separate bonuses for length, letter case, digit count, symbol count and
        /// combinations. The highest total is 25 + 20 + 20 + 25 + 2 + 3 + 5 = 100. Example:
        /// "Abc12345!" gets 25 for length 9, 20 for mixed case, 20 for five digits, 10 for one
        /// symbol, then 2, 3 and 5 for the combinations, 85 in all. An empty string scores 0.
        /// </summary>
        private int CalculatePasswordScore(string pwd)
        {
            //Score 0..100
            int score = 0;

            int length = pwd.Length;

            // Character length
            // Short (between 5-7) passwords receive 10 points. Passwords with 8 or more characters receive the full 25 points.
            // Passwords of 4 characters or less receive 5 points.
            if (length <= 4 && length > 0)
            {
                score += 5;
            }
            else if (length >= 5 && length <= 7)
            {
                score += 10;
            }
            else if (length >= 8)
            {
                score += 25;
            }

            // Only ASCII letters count toward the case bonuses. Characters outside the bracketed
            // symbol set add nothing beyond length.
            Regex upperRegex = new Regex("[A-Z]");
            Regex lowerRegex = new Regex("[a-z]");
            Regex digitRegex = new Regex("\\d");
            Regex symbolRegex = new Regex("[!@#$%^&*?_~]");

            // Digits and symbols are counted per occurrence, so "!!" counts as two symbols and
            // earns the 25-point bonus.
            int numberCount = digitRegex.Matches(pwd).Count;
            int symbolCount = symbolRegex.Matches(pwd).Count;
            bool isUpper = upperRegex.IsMatch(pwd);
            bool isLower = lowerRegex.IsMatch(pwd);
            bool isDigit = numberCount > 0;
            bool isSymbol = symbolCount > 0;

            // Letters (mixed case)
            // 10 points bonus for lower case letters only, 20 points bonus if password contains both lower and upper case letters
            if (!isUpper && isLower)
                score += 10;
            else if (isUpper && isLower)
                score += 20;

            // Numbers
            // 1 number - 10pts bonus, 3 or more numbers 20pts bonus.
            if (numberCount >= 3)
                score += 20;
            else if (numberCount >= 1)
                score += 10;

            // Symbols
            // 1 symbol - 10pts bonus, more than 1 symbol 25pts bonus.
            if (symbolCount == 1)
                score += 10;
            else if (symbolCount > 1)
                score += 25;

            // Letters and Digits i.e. there are digits and letters (lower or upper case)
            // 2 bonus pts
            if (isDigit && (isLower || isUpper))
                score += 2;

            // Letters, Digits and special characters i.e.  there are digits, symbols and characters (lower or upper case)
            // 3 bonus pts
            if (isDigit && (isLower || isUpper) && isSymbol)
                score += 3;

            // Letters (Mixed case), Digits and Symbols
            // All categories are used.
            // 5 bonus pts
            if (isUpper && isLower && isDigit && isSymbol)
                score += 5;

            return score;
        }

    }
}
