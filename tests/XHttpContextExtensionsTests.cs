/*
 * Checks that turning an uploaded form file into a byte array yields exactly the bytes it was
 * built from.
 */
using Microsoft.AspNetCore.Http;
using xCommons.Extensions;
using Xunit;

namespace xCommons.Tests
{
    public class XHttpContextExtensionsTests
    {
        [Fact]
        public void UploadIsReadWhole()
        {
            var bytes = "uploaded data".ToBytes();
            // Offset 0 and the full buffer length make the file span the whole stream.
            var file = new FormFile(new MemoryStream(bytes), 0, bytes.Length, "file", "file.txt");

            Assert.Equal(bytes, file.ToByteArray());
        }
    }
}
