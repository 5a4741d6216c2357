/*
 * Checks how BaseWebServiceResponse.Validate maps a response code to a result: code zero returns
 * true, code one raises an auth exception, and any other code raises a sync exception.
 */
using BraraNor.ServiceModel;
using BraraNor.Services.Exceptions;
using Xunit;

namespace BraraNor.Tests.Rules
{
    public class WebServiceResponseTests
    {
        [Fact]
        public void Validate_AcceptsCodeZero()
        {
            Assert.True(new BaseWebServiceResponse { responseCode = 0 }.Validate());
        }

        [Fact]
        public void Validate_BadAuthThrowsAuthExceptionWithMessageOnly()
        {
            var response = new BaseWebServiceResponse { responseCode = 1, message = "Bad token", details = new[] { "expired" } };

            // Code 1 raises WebServiceAuthException carrying only the message field, and the
            // details array is left out of it.
            var e = Assert.Throws<WebServiceAuthException>(() => response.Validate());
            Assert.Equal("Bad token", e.Message);
        }

        [Fact]
        public void Validate_OtherCodesThrowSyncExceptionWithDetailsJoined()
        {
            var response = new BaseWebServiceResponse { responseCode = 2, message = "Failed", details = new[] { "A", "B" } };

            var e = Assert.Throws<SyncException>(() => response.Validate());
            // For any other code, the message and each detail are joined with "\n", so "Failed"
            // with details A and B becomes "Failed\nA\nB".
            Assert.Equal("Failed\nA\nB", e.Message);
        }
    }
}
