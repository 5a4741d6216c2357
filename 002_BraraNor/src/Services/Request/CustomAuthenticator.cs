/*
 * Extends Xamarin.Auth's OAuth2Request so that each GetResponseAsync call first stamps the
 * account's access token as a Bearer Authorization header; CustomAuthenticator holds no state and
 * has no members beyond its constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace BraraNor.Services.Request
{
	public class CustomAuthenticator
    {
        public CustomAuthenticator()
        {
        }
    }

    public class OAuth2Request : Xamarin.Auth.OAuth2Request
    {
        public OAuth2Request(string method, Uri uri, Dictionary<string, string> parameters, Account account) : base(method, uri, parameters, account)
        {
        }

        public override Task<Xamarin.Auth.Response> GetResponseAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The account is checked first because the header below is read from it; without one,
            // the call stops here with InvalidOperationException.
            if (this.Account == null)
            {
                throw new InvalidOperationException("You must specify an Account for this request to proceed");
            }

            // Set on the prepared request before the base class sends it; Account.Properties must
            // contain an access_token key, otherwise the dictionary lookup throws.
            this.GetPreparedWebRequest().Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.Account.Properties["access_token"]);

            return base.GetResponseAsync(cancellationToken);
        }
    }
}
