using BraraNor.ServiceModel;
using BraraNor.Services.Exceptions;
using Xunit;

namespace BraraNor.Tests.Rules
{
    public class WebServiceResponseTests
    {
        [Fact]
        public void Validate_AcceptsOnlyCodeZero()
        {
            Assert.True(new BaseWebServiceResponse { responseCode = 0 }.Validate());
        }

        [Fact]
        public void Validate_BadAuthThrowsAuthExceptionWithMessageOnly()
        {
            var response = new BaseWebServiceResponse { responseCode = 1, message = "Bad token", details = new[] { "expired" } };

            var e = Assert.Throws<WebServiceAuthException>(() => response.Validate());
            Assert.Equal("Bad token", e.Message);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(7)]
        public void Validate_OtherCodesThrowSyncExceptionWithDetailsJoined(int code)
        {
            var response = new BaseWebServiceResponse { responseCode = code, message = "Failed", details = new[] { "A", "B" } };

            var e = Assert.Throws<SyncException>(() => response.Validate());
            Assert.Equal("Failed\nA\nB", e.Message);
        }
    }
}
