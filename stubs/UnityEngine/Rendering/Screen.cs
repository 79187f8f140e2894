// Stand-in for Unity's Screen, Display, Cursor and ScreenCapture (UnityEngine.CoreModule): a 1920x1080 60 Hz desktop whose settings are kept; a screenshot is a real PNG of blank pixels.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public enum RenderMode
    {
        ScreenSpaceCamera = 1
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        internal static readonly Resolution desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        private static Resolution set;

        static Screen()
        {
            EngineLoop.OnReset += Defaults;
            Defaults();
        }

        private static void Defaults()
        {
            set = desktop;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        public static int width => set.width;
        public static int height => set.height;
        public static FullScreenMode fullScreenMode { get; set; }
        public static Resolution currentResolution => fullScreenMode == FullScreenMode.ExclusiveFullScreen ? set : desktop;

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 1024, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            desktop
        };

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            set = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : desktop.refreshRate };
            fullScreenMode = fullscreenMode;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth => Screen.desktop.width;
        public int systemHeight => Screen.desktop.height;
    }

    public static class Cursor
    {
        static Cursor()
        {
            EngineLoop.OnReset += () =>
            {
                visible = true;
                lockState = CursorLockMode.None;
            };
        }

        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = Screen.width * Mathf.Max(1, superSize), h = Screen.height * Mathf.Max(1, superSize);
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var header = new byte[13];
            Int(header, 0, w);
            Int(header, 4, h);
            header[8] = 8;
            header[9] = 2;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
            using FileStream f = File.Create(filename);
            f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(f, "IHDR", header);
            Chunk(f, "IDAT", data.ToArray());
            Chunk(f, "IEND", new byte[0]);
        }

        private static void Int(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            Int(b, 0, data.Length);
            s.Write(b);
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(t);
            s.Write(data);
            uint c = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data })
            {
                foreach (byte x in part)
                {
                    c ^= x;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            Int(b, 0, (int)~c);
            s.Write(b);
        }
    }
}
