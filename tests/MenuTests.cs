using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Yukon.Tests
{
    public class MenuTests
    {
        [Fact]
        public void HelpHandsTheViewerThePageAtItsMainContents()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string viewer = Path.Combine(dir, "viewer"), seen = Path.Combine(dir, "seen");
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + seen + ".part && mv " + seen + ".part " + seen + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            using (Board board = new Board())
            {
                board.Menu("miHelp");
                for (int i = 0; i < 100 && !File.Exists(seen); i++) { Thread.Sleep(50); }
                string page = File.ReadAllText(seen).Trim();
                Assert.Equal("/Windows/Yukon-Help.htm#Main_Contents", page);
                string file = Path.Combine(Path.GetDirectoryName(typeof(YukonForm).Assembly.Location), Path.GetFileName(page.Split('#')[0]));
                Assert.Contains("<a name=\"Main_Contents\">", File.ReadAllText(file));
            }
        }
    }
}
