/*
 * Checks how the service locator hands out instances, and that a signed-in account is stored
 * rather than only held in memory. Both tests begin with TestApp.Start, which gives a fresh
 * private folder and a fresh set of registrations.
 */
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model.Authentication;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using Xunit;

namespace BraraNor.Tests.Core
{
    public class ServiceLocatorTests
    {
        [Fact]
        public void Registrations_ShareEachServiceButHandOutANewProviderEveryCall()
        {
            TestApp.Start();
            var locator = ServiceLocator.Current;

            // The default call and the explicit false argument return the very same login service.
            Assert.Same(locator.Get<ILoginService>(), locator.Get<ILoginService>(false));
            using (var first = locator.Get<ILabelProvider>())
            using (var second = locator.Get<ILabelProvider>(false))
            {
                Assert.NotSame(first, second);
            }
        }

        [Fact]
        public async Task SignedInAccount_SurvivesARestart()
        {
            TestApp.Start();
            await LoginService.Instance.SetCurrentUserAsync(new UserAccount("jsmith", "token-1", "Northwind", "demo.zone", 42, 101, "Jordan Smith"));

            // Dropping and re-registering everything empties the in-memory account, as the next
            // assertion checks. So whatever InitUserAsync restores must come from what
            // SetCurrentUserAsync stored.
            ServiceLocator.Current.UnregisterAll();
            App.RegisterServices();
            Assert.Null(LoginService.Instance.CurrentAccount);
            await LoginService.Instance.InitUserAsync();

            var account = LoginService.Instance.CurrentAccount;
            Assert.Equal("jsmith", account.Username);
            Assert.Equal("token-1", account.RegistrationKey);
            Assert.Equal(42, account.ZoneId);
            Assert.Equal(101, account.ContactId);
        }
    }
}
