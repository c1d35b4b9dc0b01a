/*
 * Tests how XException values become exceptions whose message carries an XError and are read back,
 * how added content fills a message's placeholder, and when text counts as an XError.
 */
using xCommons.Extensions;
using xExceptions.Constants;
using Xunit;

namespace xCommons.Tests
{
    public class ExceptionExtensionsTests
    {
        [Fact]
        public void XExceptionTravelsThroughAnExceptionAndBack()
        {
            var exception = XException.UNAUTHORIZED.ToException();
            var error = exception.FromException();

            Assert.True(exception.Message.IsXError());
            Assert.Equal((int)XException.UNAUTHORIZED, error.Id);
            Assert.Equal(XException.UNAUTHORIZED.ToXError().Message, error.Message);
            // An empty message holds no error, so reading it back gives null.
            Assert.Null(new Exception("").FromException());
        }

        [Fact]
        public void AddedContentFillsTheMessagePlaceholder()
        {
            Assert.Equal("User does not exist", XException.NOT_EXIST.AddContentToError("User").Message);
            Assert.Equal("User does not exist", XException.NOT_EXIST.AddContentToException("User").FromException().Message);
        }

        [Fact]
        public void ThrowFormatsOnlyWhenContentIsGiven()
        {
            var plain = Assert.Throws<Exception>(() => XException.NOT_EXIST.Throw());
            var filled = Assert.Throws<Exception>(() => XException.NOT_EXIST.Throw("Order"));

            // Without content the format string is kept as written, placeholder included.
            Assert.Equal("{0} does not exist", plain.FromException().Message);
            Assert.Equal("Order does not exist", filled.FromException().Message);
        }

        [Fact]
        public void IsXErrorFallsBackToTheWordsIdAndMessage()
        {
            Assert.False(((string)null).IsXError());
            Assert.False("plain failure".IsXError());
            // Text with no JSON still counts when it holds both the words Id and Message, while
            // ToXError on plain text gives null.
            Assert.True("no json, but an Id and a Message".IsXError());
            Assert.Null("plain failure".ToXError());
        }
    }
}
