/*
 * Checks how ExchangeError reads an XML error body: the code attribute, the friendly and debug
 * messages, the failing field, and the client, server and quota flags. It also checks that a body
 * which is not such XML leaves the tag and messages empty with neither flag set.
 */
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class ExchangeErrorTests
    {
        [Fact]
        public void ParsesAServerErrorBody()
        {
            ExchangeError ee = new ExchangeError(500,
                "<error code=\"CLIENT_ERROR\"><message type=\"friendly\">Over your limit.</message>" +
                "<message type=\"debug\">QUOTA_EXCEEDED: size</message><failure cause=\"QUOTA_EXCEEDED\" field=\"size\"/></error>");

            Assert.Equal(500, ee.ErrorCode);
            Assert.Equal("CLIENT_ERROR", ee.ErrorTag);
            Assert.Equal("Over your limit.", ee.FriendlyMessage);
            Assert.Equal("QUOTA_EXCEEDED: size", ee.DebugMessage);
            Assert.Equal("size", ee.Field);
            // The CLIENT_ERROR tag sets IsClientError, and IsServerError stays false.
            Assert.True(ee.IsClientError);
            Assert.False(ee.IsServerError);
            // The body carries a QUOTA_EXCEEDED cause, and IsQuotaExceeded reports true.
            Assert.True(ee.IsQuotaExceeded);
        }

        [Fact]
        public void ABodyThatIsNoErrorLeavesTheFieldsEmpty()
        {
            // Code 0 with plain text, as when no server answered at all.
            ExchangeError ee = new ExchangeError(0, "Unable to connect to the remote server");

            Assert.Equal(string.Empty, ee.ErrorTag);
            Assert.Equal(string.Empty, ee.FriendlyMessage);
            Assert.False(ee.IsServerError || ee.IsClientError);
        }
    }
}
