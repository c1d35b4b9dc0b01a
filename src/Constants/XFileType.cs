/*
 * Lists kinds of file as enum members, numbered from zero upward.
 */
namespace xCommons.Constants
{
    /// <summary>
    /// File types
    /// </summary>
    public enum XFileType
    {
        Image,
        ProfileImasge,
        CoverImage,
        Audio,
        Video,
        Document
    }
}
