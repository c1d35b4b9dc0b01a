/*
 * Two classes of identical shape, used as source and target when tests map, copy or compare
 * objects.
 */
namespace xCommons.Tests
{
    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    public class PersonDto
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }
}
