/*
 * Tests the general extension methods: JSON and XML conversion, mapping between types, hashes,
 * validators, list parsing, timestamps, stream reading and writing, async enumerables, collection
 * and task helpers, and string, URL and enum shaping.
 */
using System.Dynamic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using Newtonsoft.Json.Linq;
using xCommons.Constants;
using xCommons.Extensions;
using xCommons.Helpers;
using xExceptions.Constants;
using Xunit;

namespace xCommons.Tests
{
    // One test changes the process's local time zone, so this class runs apart from the others.
    [CollectionDefinition(nameof(CommonExtensionsTests), DisableParallelization = true)]
    public class LocalTimeZoneCollection { }

    [Collection(nameof(CommonExtensionsTests))]
    public class CommonExtensionsTests
    {
        public enum Shade
        {
            /// <summary>
            /// ToHttpParamString uses this value instead of the member name; Blue has none and
            /// falls back to its name.
            /// </summary>
            [EnumMember(Value = "dark-red")] DarkRed,
            Blue
        }

        /// <summary>
        /// A fresh sample on each call, so no assertion sees another's changes.
        /// </summary>
        private static Person Ann() => new Person { Name = "Ann", Age = 3 };

        [Fact]
        public void ToJSONWritesObjectsCompactlyAndConvertsXmlText()
        {
            // Default output keeps property names as declared; passing true turns them to camel
            // case, and a null object gives an empty string.
            Assert.Equal("{\"Name\":\"Ann\",\"Age\":3}", Ann().ToJSON());
            Assert.Equal("{\"name\":\"Ann\",\"age\":3}", Ann().ToJSON(true));
            Assert.Equal("", ((Person)null).ToJSON());

            // On a string, ToJSON reads the text as XML, so nested elements become nested objects.
            var json = JObject.Parse("<a><b>1</b></a>".ToJSON());
            Assert.Equal("1", (string)json["a"]["b"]);
            // Unclosed XML gives an empty string instead of an exception.
            Assert.Equal("", "<a><b>".ToJSON());
            Assert.Equal("Status: ok", (string)JObject.Parse("<a><b>Status: ok</b></a>".ToJSON())["a"]["b"]);
            // Namespace prefixes are dropped from element names, so s:Envelope is read as
            // Envelope.
            Assert.Equal("1", (string)JObject.Parse("<s:Envelope xmlns:s=\"urn:x\"><s:Body>1</s:Body></s:Envelope>".ToJSON())["Envelope"]["Body"]);
        }

        [Fact]
        public void JsonReadersTakeBackWhatIsWritten()
        {
            Assert.Equal("Ann", Ann().ToJSON().FromJSON<Person>().Name);
            Assert.Equal(3, ((Person)Ann().ToJSON().FromJSON(typeof(Person))).Age);
            Assert.Equal("1", "{\"a\":\"1\"}".JSONToDictionary()["a"]);
            // A nested object cannot become a string-to-string dictionary, so the result is null.
            Assert.Null("{\"a\":{\"b\":1}}".JSONToDictionary());
            Assert.Equal(new Dictionary<string, string> { ["Name"] = "Ann", ["Age"] = "3" }, Ann().ToDictionary());
            // A null property stays in the dictionary as a null value rather than being left out.
            Assert.Null(new Person { Age = 3 }.ToDictionary()["Name"]);

            dynamic token = "{\"a\":{\"b\":2}}".ToDynamicObject();
            Assert.Equal(2, (int)token.a.b);

            // FindTokens searches the whole tree, so ids at every depth are found, in document
            // order.
            var ids = JToken.Parse("{\"id\":1,\"items\":[{\"id\":2,\"sub\":{\"id\":3}}]}").FindTokens("id");
            Assert.Equal(new[] { 1, 2, 3 }, ids.Select(t => (int)t));
        }

        [Fact]
        public void XmlNodeToStringIndentsItsContent()
        {
            var document = new XmlDocument();
            document.LoadXml("<a><b><c /></b></a>");

            var nl = Environment.NewLine;
            // ToString writes the node's content rather than the node itself: for the root a the
            // text starts at b, and each level is indented by the given count of spaces.
            Assert.Equal($"<b>{nl}    <c />{nl}</b>", document.DocumentElement.ToString(4));
        }

        [Fact]
        public void MappingCopiesValuesBetweenTypes()
        {
            // The first type argument is the target and the second the source.
            var dto = Ann().MapConvert<PersonDto, Person>();
            Assert.Equal(("Ann", 3), (dto.Name, dto.Age));
            Assert.Equal("Ann", Ann().MapConvert().Name);
            Assert.Equal("Ann", ((IList<Person>)new List<Person> { Ann() }).MapConvert<PersonDto, Person>().Single().Name);
            // For dictionaries the key type comes first, and keys are kept.
            Assert.Equal(3, new Dictionary<string, Person> { ["k"] = Ann() }.MapConvert<string, PersonDto, Person>()["k"].Age);

            dynamic expando = new ExpandoObject();
            expando.Name = "Bob";
            expando.Age = 4;
            Assert.Equal("Bob", ((object)expando).FromDynamicObject<PersonDto>().Name);
            Assert.Equal(4, ((object)expando).ToStatic<PersonDto>().Age);
            // An object with no matching members gives a target left at default values.
            Assert.Null(new object().ToStatic<PersonDto>().Name);

            Assert.Equal(5, "5".ConvertTo<int>());
            // Text that does not parse gives the type's default, 0 for int.
            Assert.Equal(0, "x".ConvertTo<int>());
        }

        [Fact]
        public void HashesHaveTheirKnownValues()
        {
            // The hex form has 32 lowercase digits, two for each of the 16 digest bytes.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".ToMd5String());
            Assert.Equal(16, "abc".ToMd5Bytes().Length);
            Assert.True("abc".ToMd5String().IsMD5String());
            Assert.False("900150983cd24fb0d6963f7d28e17f7z".IsMD5String());
            // Sha256 returns Base64 text; blank input gives an empty string instead of a hash.
            Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", "abc".Sha256());
            Assert.Equal("", " ".Sha256());
            Assert.Equal("héllo", "héllo".ToBytes().FromBytes());
        }

        [Fact]
        public void ValidatorsAcceptOnlyWellFormedValues()
        {
            Assert.True("ann@example.com".IsValidEmail());
            // A display name in angle brackets is refused; only a bare address passes.
            Assert.False("Ann <ann@example.com>".IsValidEmail());
            Assert.True("+16502530000".IsValidMobileNumber());
            // The same digits without a leading plus and country code fail.
            Assert.False("6502530000".IsValidMobileNumber());
            Assert.True("https://example.com/a".IsValidUrl());
            Assert.False("http://exa mple.com".IsValidUrl());

            Assert.True(Guid.NewGuid().ToString().IsGuid());
            Assert.False("not-a-guid".IsGuid());
            Assert.True(Guid.Empty.ToString().IsDefaultGuid());
            // On text, IsDefaultGuid accepts the hyphenated form of the empty Guid but not the
            // 32-digit N form.
            Assert.False(Guid.Empty.ToString("N").IsDefaultGuid());
            Assert.True(Guid.Empty.IsDefaultGuid());

            Assert.Equal("1555", "+1 (555)".GetDigits());
            Assert.True("123".IsDigits());
            Assert.False("12a".IsDigits());

            Assert.True(1.IsValidIntId());
            // Id 0 is invalid, so the exception's message carries the ObjectNotFound error, read
            // back with FromException.
            var error = Assert.Throws<Exception>(() => 0.ValidateIntId()).FromException();
            Assert.Equal((int)XException.ObjectNotFound, error.Id);

            Assert.True(" ".IsMissing());
            Assert.True("a".IsPresent());
        }

        [Fact]
        public void ListsParseAndJoin()
        {
            // Items that fail to convert are dropped rather than defaulted: 1,x,3 gives 1 and 3.
            Assert.Equal(new[] { 1, 3 }, "1,x,3".ParseListString<int>());
            Assert.Equal(new[] { "a", "b" }, "a;b".ParseListString<string>(';'));

            var guid = Guid.NewGuid();
            // Bad text and the empty Guid are both skipped; null input gives an empty list.
            Assert.Equal(new[] { guid }, $"{guid},bad,{Guid.Empty}".ParseListGuid());
            Assert.Empty(((string)null).ParseListGuid());

            Assert.Equal("1,2", new[] { 1, 2 }.ToListString());
            Assert.Equal("", new int[0].ToListString());
        }

        [Fact]
        public void TimestampsRoundTripAndOffsetsNeedCountAndUnit()
        {
            var time = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The timestamp reads back to the same instant, whether given as a number or as its
            // text.
            var timestamp = time.ToTimestamp();
            Assert.Equal(time, timestamp.FromTimestamp());
            Assert.Equal(time, timestamp.ToString().FromTimestamp());
            // Zero is the Unix epoch, written in round-trip form without an offset suffix.
            Assert.Equal("1970-01-01T00:00:00.0000000", 0L.ISODateString());

            Assert.True(DateTime.UtcNow.AddMinutes(-1).IsExPired());
            Assert.False(DateTime.UtcNow.AddMinutes(1).IsExPired());
            Assert.True(0L.IsExpired());
            // On text, IsExpired parses the value; an ISO text with a Z suffix an hour ahead is
            // not expired.
            Assert.False(DateTime.UtcNow.AddHours(1).ToString("o").IsExpired());
            var zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // In a zone ahead of UTC, a UTC text half an hour old must still count as expired,
                // so the Z suffix must be honoured rather than the time read as local.
                Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
                // Cached zone data is cleared so the new TZ takes effect, and cleared again after
                // restoring it so later tests see the original zone.
                TimeZoneInfo.ClearCachedData();
                Assert.True(DateTime.UtcNow.AddMinutes(-30).ToString("o").IsExpired());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }

            // 15m means fifteen minutes from now, in Unix milliseconds; the range allows 5000 ms
            // for time passing between the two reads.
            var expected = DateTimeOffset.UtcNow.AddMinutes(15).ToUnixTimeMilliseconds();
            Assert.InRange("15m".GenerateDateTimeOffset(), expected, expected + 5000);
            // A missing count, a missing unit, null, or a count too large all give 0.
            Assert.Equal(0L, "m".GenerateDateTimeOffset());
            Assert.Equal(0L, "15".GenerateDateTimeOffset());
            Assert.Equal(0L, ((string)null).GenerateDateTimeOffset());
            Assert.Equal(0L, "99999999999m".GenerateDateTimeOffset());
        }

        [Fact]
        public async Task ModelsRoundTripThroughStreams()
        {
            var written = new MemoryStream();
            await written.WriteModelToStream(Ann());
            var bytes = written.ToArray();
            Assert.Equal("{\"name\":\"Ann\",\"age\":3}", bytes.FromBytes());

            var read = await new MemoryStream(bytes).ReadModelFromStream<Person>();
            Assert.Equal(("Ann", 3), (read.Name, read.Age));
            // Text that is not JSON reads back as null instead of throwing.
            Assert.Null(await new MemoryStream("not json".ToBytes()).ReadModelFromStream<Person>());

            var models = new List<Person>();
            await foreach (var model in new MemoryStream(bytes).ToModelAsyncEnumerable<Person>())
            {
                models.Add(model);
            }
            Assert.Equal("Ann", Assert.Single(models).Name);

            models.Clear();
            // Newline-separated objects yield one model each, in order.
            await foreach (var model in new MemoryStream("{\"name\":\"Ann\"}\n{\"name\":\"Bob\"}\n".ToBytes()).ToModelAsyncEnumerable<Person>())
            {
                models.Add(model);
            }
            Assert.Equal(new[] { "Ann", "Bob" }, models.Select(m => m.Name));

            var texts = new List<string>();
            await foreach (var text in new MemoryStream("{\"a\":1}".ToBytes()).ToStringAsyncEnumerable())
            {
                texts.Add(text);
            }
            Assert.Equal("{\"a\":1}", Assert.Single(texts));
        }

        [Fact]
        public async Task AsyncEnumerableStopsQuietlyOnCancellation()
        {
            using var cancellation = new CancellationTokenSource();
            var seen = new List<int>();
            await foreach (var item in new[] { 1, 2, 3 }.ToAsyncEnumerable(cancellation.Token))
            {
                seen.Add(item);
                // Cancelling after the second item ends the loop quietly, with no
                // OperationCanceledException, so 3 is never seen.
                if (item == 2) { cancellation.Cancel(); }
            }

            Assert.Equal(new[] { 1, 2 }, seen);
        }

        [Fact]
        public async Task CollectionsAndTasksHelpers()
        {
            Assert.Equal(new[] { "a", "d", "a", "c" }, new List<string> { "a", "b", "a", "c" }.Update("b", "d"));
            Assert.Empty(new List<string>().Update("b", "d"));

            var items = new List<string> { "x", "y", "z" };
            // GetNthItems returns the first n items; asking for more than there are gives an empty
            // result, not a shorter one.
            Assert.Equal(new[] { "x", "y" }, items.GetNthItems(2));
            Assert.Empty(items.GetNthItems(4));
            // With the throw flag set, a count of 0 throws instead of returning.
            Assert.Throws<Exception>(() => items.GetNthItems(0, true));

            Assert.False(((List<int>)null).HasChild());
            Assert.True(new[] { 1 }.HasChild());

            Assert.Equal(new[] { 2, 4 }, await new[] { 1, 2 }.SelectAsync(async i => { await Task.Yield(); return i * 2; }));
            Assert.Equal(5, Task.FromResult(5).RunTask());
            // RunTask waits for the task and rethrows its own exception, not an
            // AggregateException.
            Assert.Throws<InvalidOperationException>(() => Task.FromException(new InvalidOperationException()).RunTask());
        }

        [Fact]
        public void StringsAndUrlsAreShaped()
        {
            Assert.Equal("abc", "  AbC ".ToNormalString());
            Assert.Equal("Hello", "hello".Capitalize());
            Assert.Equal("A", "a".Capitalize());
            // Markdown images are removed first, then the text is cut after five characters and
            // the suffix appended.
            Assert.Equal("Hello...", "![x](y.png)Hello world".SummarizeContent(5, "..."));
            Assert.Null(((string)null).SummarizeContent(5));

            Assert.Equal("http://a/", "http://a".NormalizeUrl());
            Assert.Equal("http://a/", "http://a/".EnsureTrailingSlash());
            Assert.Equal("a+b%26c", "a b&c".ToUrlEncoded());
            Assert.Equal("a b&c", "a+b%26c".ToUrlDecoded());

            // Enums use their EnumMember value when present and the member name otherwise; bools
            // are lowercase and bytes become Base64.
            Assert.Equal("dark-red", Shade.DarkRed.ToHttpParamString(CultureInfo.InvariantCulture));
            Assert.Equal("Blue", Shade.Blue.ToHttpParamString(CultureInfo.InvariantCulture));
            Assert.Equal("true", true.ToHttpParamString(CultureInfo.InvariantCulture));
            Assert.Equal("AQI=", new byte[] { 1, 2 }.ToHttpParamString(CultureInfo.InvariantCulture));
            // Arrays join with commas, and the comma is then URL-encoded.
            Assert.Equal("1%2C2", new[] { 1, 2 }.AsHttpParamString());
        }

        [Fact]
        public void EnumStringValuesAndImageKinds()
        {
            Assert.Equal("Linux", XOSType.XLinux.GetStringValue());
            Assert.Null(XFileType.Image.GetStringValue());
            // IsImageKind covers more kinds than Image itself.
            Assert.True(XFileType.ProfileImasge.IsImageKind());
            Assert.False(XFileType.Audio.IsImageKind());
        }
    }
}
