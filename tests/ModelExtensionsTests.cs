/*
 * Tests the reflection-based model helpers: UpdateData copies chosen properties from a source onto
 * a target, IsSameContent compares them, and other helpers find, read, write and list members by
 * name or map property values.
 */
using xCommons.Extensions;
using Xunit;

namespace xCommons.Tests
{
    public class ModelExtensionsTests
    {
        /// <summary>
        /// A nullable long target, used to show UpdateData converting a source int into the
        /// property's type.
        /// </summary>
        public class Counter
        {
            public long? Count { get; set; }
        }

        /// <summary>
        /// Holds a private field so the field helpers are seen reaching non-public members; Reveal
        /// proves a write took effect.
        /// </summary>
        public class Holder
        {
            private string secret = "s";
            public string Reveal() => secret;
        }

        private static Person Ann() => new Person { Name = "Ann", Age = 3 };

        [Fact]
        public void UpdateDataCopiesOnlyTheListedProperties()
        {
            var bob = new Person { Name = "Bob", Age = 4 };

            // A black list keeps Age out, so only Name comes from the source; a white list with
            // Age copies Age alone.
            var blackListed = Ann().UpdateData(bob, propertyBlackList: new[] { "Age" });
            Assert.Equal(("Bob", 3), (blackListed.Name, blackListed.Age));

            var whiteListed = Ann().UpdateData(bob, propertyWhiteList: new[] { "Age" });
            Assert.Equal(("Ann", 4), (whiteListed.Name, whiteListed.Age));
        }

        [Fact]
        public void UpdateDataRulesForNullsProvidersAndTypes()
        {
            var noName = new Person { Name = null, Age = 4 };
            // A null source value is skipped unless updateWithNullOrEmptyValues is set.
            Assert.Equal("Ann", Ann().UpdateData(noName).Name);
            Assert.Null(Ann().UpdateData(noName, updateWithNullOrEmptyValues: true).Name);

            var providers = new[] { new KeyValuePair<string, Func<Person, object>>("Name", p => p.Name + "!") };
            // A value provider replaces the copied value with what it computes from the source,
            // here the name plus an exclamation mark.
            Assert.Equal("Bob!", Ann().UpdateData(new Person { Name = "Bob" }, propertyValueProviders: providers).Name);

            Assert.Equal(5L, new Counter().UpdateData(new { Count = 5 }).Count);

            var missing = new[] { "Missing" };
            Assert.Equal("Ann", Ann().UpdateData(noName, propertyWhiteList: missing).Name);
            // A white-listed name with no matching property is ignored quietly, but with
            // throwExceptionOnFails the NullReferenceException escapes.
            Assert.Throws<NullReferenceException>(() => Ann().UpdateData(noName, propertyWhiteList: missing, throwExceptionOnFails: true));
        }

        [Fact]
        public void IsSameContentComparesTheCheckedProperties()
        {
            var older = new Person { Name = "Ann", Age = 4 };

            Assert.True(Ann().IsSameContent(Ann()));
            Assert.False(Ann().IsSameContent(older));
            Assert.True(Ann().IsSameContent(older, propertyBlackList: new[] { "Age" }));

            var checkers = new[] { new KeyValuePair<string, Func<Person, Person, bool>>("Age", (a, b) => Math.Abs(a.Age - b.Age) < 2) };
            // A checker for Age replaces plain equality; ages 3 and 4 differ by less than 2, so
            // they count as the same.
            Assert.True(Ann().IsSameContent(older, propertyValueCheckers: checkers));
        }

        [Fact]
        public void MembersAreFoundReadAndWrittenByName()
        {
            var person = Ann();
            Assert.True(person.HasProperty("Name"));
            // Property lookup is case sensitive, and getters show up as methods named get_Name.
            Assert.False(person.HasProperty("name"));
            Assert.True(person.HasMethod("get_Name"));
            Assert.True(person.SetProperty("Name", "Bob"));
            Assert.Equal("Bob", person.GetProperty<Person, string>("Name"));
            // Setting returns false rather than throwing when the value's type does not fit or the
            // property does not exist.
            Assert.False(person.SetProperty("Age", "old"));
            Assert.False(person.SetProperty("Missing", 1));
            Assert.Null(person.GetProperty<Person, string>("Missing"));

            var holder = new Holder();
            Assert.True(holder.HasField("secret"));
            Assert.True(holder.SetField("secret", "t"));
            Assert.Equal("t", holder.GetField<Holder, string>("secret"));
            Assert.Equal("t", holder.Reveal());

            Assert.Contains("Age", person.GetPropertiesNames());
            Assert.Contains("secret", holder.GetFieldsNames());
            Assert.Contains("Reveal", holder.GetMethodsNames());
            Assert.Contains("Reveal", holder.GetMembersNames());
        }

        [Fact]
        public void PropertyValuesAreListedAndMapped()
        {
            // Values are written as a JSON array in property order, and the contains check ignores
            // case.
            Assert.Equal("[\"Ann\",3]", Ann().GetPropValues());
            Assert.True(Ann().PropValuesContains("ANN"));
            Assert.False(Ann().PropValuesContains("Bob"));

            Assert.Equal(3, Ann().GetDefaultColumnsMap()["Age"].Compile()(Ann()));
            Assert.Null(((Person)null).GetDefaultColumnsMap());

            var values = Ann().GetPropValuesDictionary();
            // Dictionary values are JSON texts, so strings keep their quotes and numbers do not.
            Assert.Equal("\"Ann\"", values["Name"]);
            Assert.Equal("3", values["Age"]);
        }
    }
}
