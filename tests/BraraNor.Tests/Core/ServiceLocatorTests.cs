using BraraNor.DataProvider.Abstraction;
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

            Assert.Same(locator.Get<ISettingsService>(), locator.Get<ISettingsService>(false));
            using (var first = locator.Get<ILabelProvider>())
            using (var second = locator.Get<ILabelProvider>(false))
            {
                Assert.NotSame(first, second);
            }
        }
    }
}
