/*
 * Declares the login contract: setting and reading the current user account, getting a new
 * registration key, password policy and change, password recovery, logging out, and logging in
 * either by plain registration or by single sign-on. The single sign-on login also takes a zone
 * URL, a JWT string and a Xamarin.Auth account.
 */
using BraraNor.Model.Authentication;
using BraraNor.ServiceModel;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace BraraNor.Services.Abstraction
{
    public interface ILoginService
    {
        Task SetCurrentUserAsync(UserAccount user);
        Task GetNewRegistrationKeyFromAccountAsync(UserAccount account);
        Task<PasswordPolicyResponse> GetPasswordPolicyAsync();
        Task LoginAsync(RegistrationSsoRequest registrationRequest, string zoneUrl, string jwtAuth, Account account);
        Task LoginAsync(RegistrationRequest registrationRequest);
        Task LogOutAsync();
        Task ModifyLoginAsync(RegistrationRequest registrationRequest);
        Task<PasswordChangeResponse> PasswordChangeAsync(string currentPassword, string newPassword);
        /// <summary>
        /// Returns only a bool, unlike the two password calls above that return response objects.
        /// </summary>
        Task<bool> RecoverPasswordAsync(string zoneUrl, string userName, string emailAddress);

        UserAccount CurrentAccount { get; }
        Task InitUserAsync();
    }
}
