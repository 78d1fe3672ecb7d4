/*
 * Treats both the backslash and the forward slash as path separators, whatever platform the code
 * runs on.
 */
namespace App
{
    public static class CharExtensions
    {
        public static bool IsPathSeparator(this char value)
        {
            switch (value)
            {
                case '\\':
                    return true;

                case '/':
                    return true;

                default:
                    return false;
            }
        }
    }
}
