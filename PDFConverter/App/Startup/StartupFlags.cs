/*
 * Holds three shared static boolean flags, all starting false until some code sets them.
 */
namespace App.Startup
{
    class StartupFlags
    {
        public static bool IsActiveFlag = false;

        public static bool IsReadyFlag = false;

        public static bool IsEnabledFlag;


        static StartupFlags()
        {
        }
    }
}
