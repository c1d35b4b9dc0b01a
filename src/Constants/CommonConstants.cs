/*
 * Holds the default list separator, a comma, as a static field.
 */
namespace xCommons.Constants
{
    public class CommonConstants
    {
        public CommonConstants() { }

        public static char DEFAULT_LIST_SEPERATOR = ',';
    }
}
