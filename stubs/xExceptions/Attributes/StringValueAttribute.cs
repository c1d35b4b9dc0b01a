// Stand-in for the xExceptions package: only what xCommons uses.
using System;

namespace xExceptions.Attributes
{
    /// <summary>
    /// Attaches a text to an enum field, read back by CommonExtensions.GetStringValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; }

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }
}
