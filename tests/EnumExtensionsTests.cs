/*
 * Tests enum name and value conversions and the Iterate helper over an enumerator.
 */
using xCommons.Extensions;
using xCommons.Helpers;
using Xunit;

namespace xCommons.Tests
{
    public class EnumExtensionsTests
    {
        [Fact]
        public void EnumNamesAndValuesConvert()
        {
            Assert.Equal("XLinux", XOSType.XLinux.GetKey());
            Assert.Equal(XOSType.XMacOs, "XMacOs".GetValue<XOSType>());
            // Name matching is case sensitive: lower-case input throws ArgumentException rather
            // than finding XMacOs.
            Assert.Throws<ArgumentException>(() => "xmacos".GetValue<XOSType>());
        }

        [Fact]
        public void IterateStartsAtTheEnumeratorsPosition()
        {
            var enumerator = ((IEnumerable<int>)new[] { 1, 2, 3 }).GetEnumerator();
            // Moving once consumes the first item, so Iterate continues from there and sees only 2
            // and 3.
            enumerator.MoveNext();
            var seen = new List<int>();

            enumerator.Iterate(seen.Add);

            Assert.Equal(new[] { 2, 3 }, seen);
        }
    }
}
