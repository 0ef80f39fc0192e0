// Stand-in for Fabric's Crashlytics crash reporting: the one member the game calls, printed to the console.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
            System.Console.Out.WriteLine("[crashlytics] " + name + ": " + reason);
        }
    }
}
