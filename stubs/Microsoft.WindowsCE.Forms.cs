// Stand-in for the Compact Framework's Microsoft.WindowsCE.Forms: holds the orientation that the
// device would turn its screen to.
namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0 = 0,
        Angle270 = 270
    }

    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation { get; set; }
    }
}
