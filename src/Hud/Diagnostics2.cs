/*
 * Returns fixed true or false results; PassWith and FailWith first write their message as a Log2
 * banner, and FailWith prefixes it with "Not ".
 */
#region

using App;

#endregion

namespace Hud
{
    public static class Diagnostics2
    {

        public static bool Pass()
        {
            return true;
        }

        public static bool PassWith(string message)
        {
            Log2.WriteBanner(0, message);
            return true;
        }

        public static bool Fail()
        {
            return false;
        }

        public static bool FailWith(string message)
        {
            Log2.WriteBanner(0, "Not " + message);
            return false;
        }
    }

}
