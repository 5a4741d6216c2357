/*
 * Keeps the signed-in user as JSON in device secure storage and mirrors it in CurrentAccount. It
 * also drives login, credential change, logout and password requests against web services resolved
 * through ServiceLocator. Both LoginAsync overloads and ModifyLoginAsync send a request,
 * deserialize and validate a RegistrationResponse, build a UserAccount from it and persist it
 * through SetCurrentUserAsync. A completed login then registers the device notification token and
 * resets support items. InitUserAsync is the only step that restores a stored user, so
 * CurrentAccount stays null until it or a login has run. LogOutAsync undoes all of this and ends
 * by raising the logout event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BraraNor.DataProvider;
using BraraNor.Events;
using BraraNor.ExtensionMethods;
using BraraNor.Logging;
using BraraNor.Model.Authentication;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Abstraction.WebServices;
using BraraNor.Services.Exceptions;
using BraraNor.ServiceModel;
using BraraNor.ViewModel;
using Xamarin.Auth;
using Xamarin.Essentials;

// ReSharper disable once CheckNamespace
namespace BraraNor.Services
{
    /// <summary>
    /// Service for establishing login with the server.
    /// </summary>
    public class LoginService : BaseService, ILoginService
    {
        /// <summary>
        /// Every read, write and removal of the stored user in this class uses this key, so
        /// changing it leaves any account already saved under the old key unreachable.
        /// </summary>
        private const string CurrentUserStorageKey = "96f9aa9b-73c5-4a8f-9029-94dcaf8786f6";

        /// <summary>
        /// Resolves the registered ILoginService on every access rather than caching it;
        /// GetNewRegistrationKeyFromAccountAsync logs in through it, so whichever implementation is
        /// registered performs that login.
        /// </summary>
        public static ILoginService Instance => ServiceLocator.Current.Get<ILoginService>();
        /// <summary>
        /// Assigned only by InitUserAsync, SetCurrentUserAsync and LogOutAsync, which sets it to
        /// null; ModifyLoginAsync reads it without a null check.
        /// </summary>
        public UserAccount CurrentAccount { get; private set; }

        /// <summary>
        /// Initializes the login service from the stored user.
        /// </summary>
        /// <returns></returns>
        public async Task InitUserAsync()
        {
            var currString = await SecureStorage.GetAsync(CurrentUserStorageKey);
            // SecureStorage gives null for a missing key; in that case CurrentAccount is left as
            // it was, which is null on a fresh instance.
            if (currString != null)
            {
                CurrentAccount = JsonConvert.DeserializeObject<UserAccount>(currString);
            }
        }

        public async Task ModifyLoginAsync(RegistrationRequest registrationRequest)
        {
            // The old username and zone URL are captured before the request, because storing the
            // new account overwrites CurrentAccount; this line throws if no user is signed in.
            // Unlike LoginAsync, this method neither checks the connection nor maps timeout or web
            // exceptions.
            var oldUsername = CurrentAccount.Username;
            var oldZoneUrl = CurrentAccount.ZoneUrl;
            var response = await GetRegistrationResponseFromCredentialsAsync(registrationRequest);
            var account =
                new UserAccount(response.username, response.token, response.zoneName,
                    registrationRequest.zoneURL, response.zoneID, response.contactID, response.name);

            await StoreUserFromRegistrationResponse(account);

            //check if current username or zone was changed
            if (!oldUsername.Equals(registrationRequest.username) || !oldZoneUrl.Equals(registrationRequest.zoneURL))
            {
                // Runs only when the request's username or zone URL differs from the previous
                // account. For example, the same username with a new zone URL still resets the UI.
                // The comparison uses the request values, not response.username.
                await ResetUIForNewUserAsync();
            }

            //login key renewal could part of modify credentials process -- do push notifications in that case
            var token = SettingsService.Instance.DeviceNotificationToken;
            // The token is registered again on every modification, even when neither the username
            // nor the zone changed.
            await RemoteNotificationService.Instance.RegisterWithCloudNotificationService(token);
        }

        /// <summary>
        /// Logs in silently from the Android account key secure store.
        /// </summary>
        /// <param name="registrationRequest">The registration request - contains Zone URL, SSO ID</param>
        /// <param name="zoneUrl">The zone URL.</param>
        /// <param name="jwtAuth">The check key</param>
        /// <param name="account">The account to store in database in same transaction.</param>
        /// <returns></returns>
        /// <exception cref="WebServiceTimeoutException"></exception>
        /// <exception cref="ConnectionException"></exception>
        public async Task LoginAsync(RegistrationSsoRequest registrationRequest, string zoneUrl, string jwtAuth,
            Account account)
        {
            // After logging, TaskCanceledException becomes WebServiceTimeoutException and
            // WebException becomes ConnectionException; any other exception, including one from
            // response validation, reaches the caller unchanged.
            try
            {
                // The flag is cleared before any network step, so it is false even if this attempt
                // later fails.
                SettingsService.Instance.LastSyncFailed = false;
                CheckConnection();

                // The request body carries only the caller's sessionTimeout; the identity travels
                // in the JWT placed in the auth header.
                var response = await GetRegistrationResponseFromCredentialsAsync(registrationRequest, jwtAuth);

                // Starts from the passed Account and overwrites its identity fields with the
                // server's answer, while the zone URL comes from the argument rather than the
                // response.
                var userAccount = new UserAccount(account)
                {
                    Username = response.username,
                    RegistrationKey = response.token,
                    ZoneName = response.zoneName,
                    ZoneUrl = zoneUrl,
                    ZoneId = response.zoneID,
                    ContactId = response.contactID,
                    ContactName = response.name
                };

                // The user is persisted before LoginCompletedAsync, so a failure in notification
                // registration still leaves the new user stored and current.
                await StoreUserFromRegistrationResponse(userAccount);

                await LoginCompletedAsync();
            }
            catch (TaskCanceledException ex)
            {
                await BraraNor.Logging.Log.Instance.Write("Login error - TaskCanceledException - " + ex.Message);
                throw new WebServiceTimeoutException();
            }
            catch (WebException ex)
            {
                await BraraNor.Logging.Log.Instance.Write("Login error - WebException - " + ex.Message);
                throw new ConnectionException();
            }
        }

        /// <summary>
        /// Logs user in (adds as current user to database). Requires actual internet connection, so meant for new users (username, password, Zone URL, auth key).
        /// </summary>
        /// <param name="registrationRequest">The registration request.</param>
        /// <returns></returns>
        /// <exception cref="WebServiceTimeoutException"></exception>
        /// <exception cref="ConnectionException"></exception>
        public async Task LoginAsync(RegistrationRequest registrationRequest)
        {
            // Uses the same exception mapping as the SSO overload; CheckConnection runs before the
            // request is sent.
            try
            {
                SettingsService.Instance.LastSyncFailed = false;
                CheckConnection();

                var response = await GetRegistrationResponseFromCredentialsAsync(registrationRequest);

                // The zone URL is taken from the request; every other field comes from the
                // validated response.
                var account =
                    new UserAccount(response.username, response.token, response.zoneName,
                        registrationRequest.zoneURL, response.zoneID, response.contactID, response.name);

                await StoreUserFromRegistrationResponse(account);

                await LoginCompletedAsync();
            }
            catch (TaskCanceledException ex)
            {
                await BraraNor.Logging.Log.Instance.Write("Login error - TaskCanceledException - " + ex.Message);
                throw new WebServiceTimeoutException();
            }
            catch (WebException ex)
            {
                await BraraNor.Logging.Log.Instance.Write("Login error - WebException - " + ex.Message);
                throw new ConnectionException();
            }
        }

        /// <summary>
        /// Signs a fresh SSO token for an existing account and logs in again with it, which
        /// replaces the stored registration key.
        /// </summary>
        public async Task GetNewRegistrationKeyFromAccountAsync(UserAccount account)
        {
            var timestampExpires = 0L;
            var timestampExpiresIn = 0L;

            if (account.Properties.TryGetValue("expires_on", out var prop))
                long.TryParse(prop, out timestampExpires);
            else
                timestampExpires = 0;

            // If expires_in is missing or not numeric, timestampExpiresIn ends up 0, because
            // long.TryParse writes 0 on failure.
            if (account.Properties.TryGetValue("expires_in", out prop))
                long.TryParse(prop, out timestampExpiresIn);
            else
                timestampExpiresIn = 0;

            // Chooses the signing secret by environment; the server must check the token against
            // the same secret.
            var secret = SettingsService.Instance.IsProduction()
                ? "PRODUCTION_JWT_SECRET_PLACEHOLDER"
                : "DEMO_JWT_SECRET_PLACEHOLDER";

            var algorithm = new JWT.Algorithms.HMACSHA256Algorithm();

            // The token's claims carry the username and the zone URL, and exp is a Unix timestamp
            // taken from local time.
            var jwt = new JWT.Builder.JwtBuilder()
                .AddClaim("exp", DateTime.Now.AddMinutes(10).ToUnixTimestamp()) // expires 10 minutes into the future
                .AddClaim("sso_id", account.Username)
                .AddClaim("sso_zone_url", account.ZoneUrl)
                .WithSecret(secret)
                .WithAlgorithm(algorithm)
                .Build();

            // The integer division turns seconds into minutes: expires_in 3600 gives 60, while 59
            // or a missing value gives 0.
            var registrationRequest = new RegistrationSsoRequest
            {
                sessionTimeout = timestampExpiresIn / 60
            };

            // The original account is passed along, so the UserAccount built in LoginAsync starts
            // from it and only its identity fields are replaced.
            await Instance.LoginAsync(registrationRequest, account.ZoneUrl, jwt, account);
        }

        /// <summary>
        /// Gets the registration response from the specified credentials.
        /// </summary>
        /// <param name="registrationRequest">The registration request.</param>
        /// <param name="authJwt">The JWT authentication key.</param>
        /// <returns></returns>
        private async Task<RegistrationResponse> GetRegistrationResponseFromCredentialsAsync(RegistrationSsoRequest registrationRequest, string authJwt)
        {
            var jsonRequest = JsonConvert.SerializeObject(registrationRequest);

            var service = ServiceLocator.Current.Get<IRegisterSsoWebService>();
            // The JWT is sent in a custom header with the SSO_TOKEN prefix, not as a bearer token.
            service.SetAuthHeader(new KeyValuePair<string, string>("snt-authorization", "SSO_TOKEN " + authJwt));

            var jsonResponse = await service.Execute(jsonRequest);
            var registrationResponse = JsonConvert.DeserializeObject<RegistrationResponse>(jsonResponse);
            // Validate runs before the response is returned, and whatever it throws for a rejected
            // response is not caught here.
            registrationResponse.Validate();
            return registrationResponse;
        }

        /// <summary>
        /// Gets the registration response from the specified json.
        /// </summary>
        /// <param name="jsonRequest">The json request.</param>
        /// <param name="authHeader">The check header.</param>
        /// <returns></returns>
        private async Task<RegistrationResponse> GetRegistrationResponseFromCredentialsAsync(string jsonRequest, KeyValuePair<string, string> authHeader)
        {
            // Username and password logins go to ILoginWebService, a different endpoint from the
            // SSO service.
            var service = ServiceLocator.Current.Get<ILoginWebService>();
            service.SetAuthHeader(authHeader);

            var jsonResponse = await service.Execute(jsonRequest);
            var registrationResponse = JsonConvert.DeserializeObject<RegistrationResponse>(jsonResponse);
            registrationResponse.Validate();
            return registrationResponse;
        }

        private async Task<RegistrationResponse> GetRegistrationResponseFromCredentialsAsync(RegistrationRequest registrationRequest)
        {
            var jsonRequest = JsonConvert.SerializeObject(registrationRequest);
            // A default KeyValuePair is passed, so SetAuthHeader receives a null key and a null
            // value for these logins.
            return await GetRegistrationResponseFromCredentialsAsync(jsonRequest, new KeyValuePair<string, string>());
        }

        private async Task StoreUserFromRegistrationResponse(UserAccount userAccount)
        {
            await SetCurrentUserAsync(userAccount);
        }

        public async Task SetCurrentUserAsync(UserAccount user)
        {
            var currentString = JsonConvert.SerializeObject(user);

            // Storage is written before CurrentAccount is assigned, so if SetAsync throws, the
            // previous user stays current.
            await SecureStorage.SetAsync(CurrentUserStorageKey, currentString);
            CurrentAccount = user;
        }

        /// <summary>
        /// Logs user out by clearing entire db contents and removing current user record.
        /// </summary>
        /// <returns></returns>
        public async Task LogOutAsync()
        {
            // Settings are reset first. Then the notification token is unregistered, the database
            // is purged, photo and collect files are deleted, and the stored user is removed.
            await SettingsService.Instance.ResetOnLogout();
            
            await RemoteNotificationService.Instance.UnregisterWithCloudNotificationService(SettingsService.Instance.DeviceNotificationToken);

            AppDB.Instance.Purge();

            var storageService = ServiceLocator.Current.Get<IStorageService>();

            storageService.DeleteAllPhotoFiles();
            storageService.DeleteAllCollectFolders();
            
            SecureStorage.Remove(CurrentUserStorageKey);
            // Cleared before the UI reset, so view models re-initialized below run with no current
            // user.
            CurrentAccount = null;

            await ResetUIForNewUserAsync();

            // The logout event is raised last, after every store and view model has been reset.
            DispatcherService.Instance.OnLogout(this, new EventArgs());
        }

        private async Task ResetUIForNewUserAsync()
        {
            OpenIssuesListSettingsService.Instance.Settings.Init();

            // Only view models already known to the locator are reset; any not yet created are
            // skipped.
            if (ViewModelLocator.Instance.HasViewModel<OpenIssuesListViewModel>())
            {
                ViewModelLocator.Instance.Get<OpenIssuesListViewModel>().Reset();
            }
            if (ViewModelLocator.Instance.HasViewModel<SupportViewModel>())
            {
                ViewModelLocator.Instance.Get<SupportViewModel>().ResetSupportItems();
            }

            if (ViewModelLocator.Instance.HasViewModel<MainViewModel>())
            {
                var viewModel = ViewModelLocator.Instance.Get<MainViewModel>();
                // ResetPages is awaited before Initialize runs, so pages are rebuilt only after
                // the old ones are reset.
                await viewModel.ResetPages();
                viewModel.Initialize();
            }
        }

        /// <summary>
        /// Sends a password change request when a user forces a password reset.
        /// </summary>
        /// <param name="currentPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns></returns>
        public async Task<PasswordChangeResponse> PasswordChangeAsync(string currentPassword, string newPassword)
        {
            var request = new PasswordChangeRequest(currentPassword, newPassword);
            var jsonRequest = JsonConvert.SerializeObject(request);

            var service = ServiceLocator.Current.Get<IChangePasswordWebService>();
            // No connection check is made here, unlike GetPasswordPolicyAsync, so connectivity
            // errors come from the web service call itself.
            var jsonResponse = await service.Execute(jsonRequest);
            var passwordChangeResponse = JsonConvert.DeserializeObject<PasswordChangeResponse>(jsonResponse);
            passwordChangeResponse.Validate();
            return passwordChangeResponse;
        }

        /// <summary>
        /// Gets the password policy from the server.
        /// </summary>
        public async Task<PasswordPolicyResponse> GetPasswordPolicyAsync()
        {
            CheckConnection();

            var service = ServiceLocator.Current.Get<IPasswordPolicyWebService>();
            // The policy request has no body, so null is passed to Execute.
            var jsonResponse = await service.Execute(null);
            var passworfPolicyResponse = JsonConvert.DeserializeObject<PasswordPolicyResponse>(jsonResponse);
            passworfPolicyResponse.Validate();
            return passworfPolicyResponse;
        }

        /// <summary>
        /// Sends a password recovery request to the server.
        /// </summary>
        /// <param name="zoneUrl">The Zone URL.</param>
        /// <param name="userName">The userName name.</param>
        /// <param name="emailAddress">The email address.</param>
        public async Task<bool> RecoverPasswordAsync(string zoneUrl, string userName, string emailAddress)
        {
            var request = new PasswordRecoveryRequest(zoneUrl, userName, emailAddress);
            var jsonRequest = JsonConvert.SerializeObject(request);

            // Returns true only when the response validates. A SyncException is passed back to the
            // caller, and any other exception is logged and gives false.
            try
            {
                var service = ServiceLocator.Current.Get<IPasswordRecoveryWebService>();
                var jsonResponse = await service.Execute(jsonRequest);
                var passwordRecoveryResponse = JsonConvert.DeserializeObject<BaseWebServiceResponse>(jsonResponse);
                passwordRecoveryResponse.Validate();
                // The server's message is logged only for a successful recovery request.
                await BraraNor.Logging.Log.Instance.Write(passwordRecoveryResponse.message);
                return true;
            }
            catch (SyncException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                await BraraNor.Logging.Log.Instance.LogException(ex);
                return false;
            }
        }

        private async Task LoginCompletedAsync()
        {
            var token = SettingsService.Instance.DeviceNotificationToken;
            // Registration happens outside the try, so a failure here propagates to the login
            // caller even though the user is already stored.
            await RemoteNotificationService.Instance.RegisterWithCloudNotificationService(token);
            try
            {
                // Failures while resetting support items are only logged, so they never fail a
                // login that has already been stored.
                ViewModelLocator.Instance.Get<SupportViewModel>().ResetSupportItems();
            }
            catch (Exception exception)
            {
                await BraraNor.Logging.Log.Instance.LogException(exception);
            }
        }
    }
}
