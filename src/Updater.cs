/*
 * Holds the application version as a shared static string that starts empty.
 */
namespace ScreenSnapr
{
    class Updater
    {
        public static string AppVersion = string.Empty;
    }
}
