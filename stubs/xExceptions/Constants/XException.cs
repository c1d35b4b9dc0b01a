// Stand-in for the xExceptions package: only what xCommons uses.
using xExceptions.Attributes;

namespace xExceptions.Constants
{
    /// <summary>
    /// Known errors; each message is a format string for the content added to it.
    /// </summary>
    public enum XException
    {
        [StringValue("The request is invalid")] INVALID_REQUEST = 1,
        [StringValue("{0} does not exist")] NOT_EXIST = 2,
        [StringValue("Unauthorized")] UNAUTHORIZED = 3,
        [StringValue("The object was not found")] ObjectNotFound = 4
    }
}
