// Stand-in for the Xam.Plugins.Clipboard package: SetText, handed to the IClipboard the device installs in Current.
namespace Plugin.Clipboard
{
    public interface IClipboard
    {
        void SetText(string text);
    }

    public static class CrossClipboard
    {
        public static IClipboard Current { get; set; }
    }
}
