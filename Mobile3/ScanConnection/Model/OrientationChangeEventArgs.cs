using System;

namespace Mobile3.ScanConnection.Model
{
    /// <summary>
    /// The new screen size, in density-independent pixels, after the device was rotated.
    /// </summary>
    public class OrientationChangeEventArgs : EventArgs
    {
        public OrientationChangeEventArgs(int screenWidthDp, int screenHeightDp)
        {
            ScreenWidthDp = screenWidthDp;
            ScreenHeightDp = screenHeightDp;
        }

        public int ScreenWidthDp { get; }
        public int ScreenHeightDp { get; }
    }
}
