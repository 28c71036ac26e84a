using System;
using System.Diagnostics;
using System.Drawing;
using Xunit;

namespace Xeno.Tests
{
    public class StartTests
    {
        /// <summary>
        /// XenoCraft as its users start it, on an X server of its own: it prints its frame rate,
        /// and Escape closes it.
        /// </summary>
        [Fact]
        public void XenoCraftRunsUntilEscape()
        {
            Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1600x1000x24")
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                string display = ":" + xvfb.StandardOutput.ReadLine().Trim();
                ProcessStartInfo start = new ProcessStartInfo("mono", "XenoCraft.exe")
                    { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = EditorFixture.Output };
                start.EnvironmentVariables["DISPLAY"] = display;
                using (Process craft = Process.Start(start))
                {
                    // FPS is printed at the first frame and once a second after it: two lines and
                    // the first, slow frames are past.
                    for (int frames = 0; frames < 2; frames++)
                    {
                        string line;
                        while ((line = craft.StandardOutput.ReadLine()) != null && !line.StartsWith("FPS:")) { }
                        Assert.NotNull(line);
                    }
                    craft.StandardOutput.ReadToEndAsync();

                    XInput input = new XInput(display);
                    input.MoveTo(new Point(800, 500));
                    // Held as a person holds it: the key is read once a frame.
                    input.Key(XInput.KeyEscape, true);
                    System.Threading.Thread.Sleep(1000);
                    input.Key(XInput.KeyEscape, false);
                    bool exited = craft.WaitForExit(30000);
                    if (!exited)
                        craft.Kill();
                    Assert.True(exited);
                }
            }
            finally
            {
                xvfb.Kill();
            }
        }
    }
}
