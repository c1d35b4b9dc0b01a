// Stand-in for the xExceptions package: only what xCommons uses.
namespace xExceptions.Models
{
    /// <summary>
    /// An error as an id and a message; it travels as JSON in an exception's message.
    /// </summary>
    public class XError
    {
        public int Id { get; set; }
        public string Message { get; set; }
    }
}
