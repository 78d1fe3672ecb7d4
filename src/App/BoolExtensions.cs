/*
 * Turns a boolean into a signed byte of 1 or 0, or into one of several fixed word pairs.
 */
namespace App
{
    public static class BoolExtensions
    {
        public static sbyte ToSByte(this bool value)
        {
            return (sbyte)(value ? 1 : 0);
        }


        public static string ToYesNo(this bool value)
        {
            return value ? "Yes" : "No";
        }


        public static string ToYN(this bool value)
        {
            return value ? "Y" : "N";
        }


        public static string ToOnOff(this bool value)
        {
            return value ? "On" : "Off";
        }


        public static string ToOkText(this bool value)
        {
            return value ? "Ok" : "Not ok";
        }


        public static string ToUpDown(this bool value)
        {
            // Maps true to "Down" and false to "Up".
            return value ? "Down" : "Up";
        }
    }
}
