// Stand-in for the Android toast plugin (ToastPlugin): a toast is a line on standard output.
namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string msg, bool isLong)
        {
            System.Console.WriteLine("[toast] " + msg);
        }
    }
}
