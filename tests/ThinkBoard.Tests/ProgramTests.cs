/*
 * Tests of TBExec's parameter rules and of the error paths. TBExecParameterTests reads the options
 * line the launched app prints. ErrorPathTests sets up a failing condition, answers the dialog
 * that appears, and checks that no effect followed: no options line, no explorer line before the
 * dialog is dismissed, and no written xml file. Both classes rely on Sandbox for a private HOME,
 * install folder and registry folder, and on Screen to find and answer windows.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ThinkBoard.Tests
{
    /// <summary>
    /// TBExec's parameter rules, seen in the options the stand-in app gets.
    /// </summary>
    public class TBExecParameterTests
    {
        /// <summary>
        /// Returns the text after "ThinkBoardSystem options:". A line is then sent on stdin so the
        /// app ends and TBExec can exit before the next call.
        /// </summary>
        static string options(Sandbox box, string arguments)
        {
            var tbexec = box.TBExec(arguments);
            string options = tbexec.WaitLine("ThinkBoardSystem options:");
            tbexec.SendLine();
            Assert.True(tbexec.WaitExit(), tbexec.Output);
            return options;
        }

        [Fact]
        public void SwitchesOverTheModeDefaults()
        {
            using (var box = new Sandbox())
            {
                // explicit pen switches, /rec, a quoted name; /time over 59 minutes is ignored
                Assert.Equal("-ras lesson2 -ars -cm c -e -ds m -bs 0 -cs green",
                    options(box, "/mode=Capture /rec '/file=\"lesson2\"' /time=3541 /line=Marker /weight=Thin /color=Green"));
                // a name with a forbidden character is dropped; 59 minutes are kept
                Assert.Equal("-cm a -rt 59:00 -ds f -bs 1 -cs red", options(box, "/mode=Layer /file=a.b /time=3540"));
            }
        }

        [Fact]
        public void AutoNameIsMadeFromUserAndTime()
        {
            using (var box = new Sandbox())
            {
                // $AUTO$ yields TB_, the escaped user name, eight digits and six digits. Only this
                // prefix and the WhiteBoard "-cm w" that follows are checked, since the digits
                // depend on the clock.
                Assert.Matches("^-ras TB_" + Regex.Escape(Environment.UserName) + @"_\d{8}_\d{6} -cm w ",
                    options(box, "/mode=WhiteBoard '/file=$AUTO$'"));
            }
        }
    }

    /// <summary>
    /// Error paths, each seen as its dialog and the lack of effect.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void NotInstalledShowsTheErrorAndStartsNothing()
        {
            using (var box = new Sandbox())
            {
                // The sandbox's own registry folder holds the install entry, so pointing TBExec at
                // a folder that was never made leaves it without one.
                box.Registry = Path.Combine(box.Dir, "empty-registry");
                var tbexec = box.TBExec("/mode=Exec");
                Screen.WaitWindow("^ThinkBoard SchoolSet$");
                Screen.Key("Return");
                Assert.True(tbexec.WaitExit(), tbexec.Output);
                // Without the options line, the app was never launched after the dialog closed.
                Assert.DoesNotContain("ThinkBoardSystem options", tbexec.Output);
            }
        }

        [Fact]
        public void AppAlreadyRunningShowsTheMessageAndStartsNoSecond()
        {
            using (var box = new Sandbox())
            {
                var app = box.Start(Path.Combine(box.Install, "ThinkBoardSystem.exe"), "");
                // Waiting for the first app's options line ensures it is running before TBExec
                // checks for it.
                Assert.NotNull(app.WaitLine("ThinkBoardSystem options:"));

                var tbexec = box.TBExec("/mode=Exec");
                Screen.WaitWindow("^TBExec$");
                Screen.Key("Return");
                Assert.True(tbexec.WaitExit(), tbexec.Output);
                // tbexec.Output holds only TBExec's own output, so the first app's options line
                // does not show up here.
                Assert.DoesNotContain("ThinkBoardSystem options", tbexec.Output);
            }
        }

        [Fact]
        public void OpenFolderWithTheSavedFolderGoneFallsBackAfterTheMessage()
        {
            using (var box = new Sandbox())
            {
                // P names a folder that is never created.
                File.WriteAllText(box.Ini, "[S]\nP=" + Path.Combine(box.Home, "gone") + "\nM=0\n");
                string thinkBoard = Path.Combine(box.Home, "ThinkBoard");
                Directory.CreateDirectory(thinkBoard);
                // The order matters. The first run finds HOME/ThinkBoard and falls back to it.
                // That folder is then deleted, so the second run falls back further to HOME.
                foreach (string expected in new[] { thinkBoard, box.Home })
                {
                    var tbexec = box.TBExec("/mode=OpenFolder");
                    Screen.WaitWindow("^ThinkBoard SchoolSet$");
                    // Checked while the dialog is still open: the explorer starts only after the
                    // message is dismissed.
                    Assert.DoesNotContain("EXPLORER.EXE", tbexec.Output);
                    Screen.Key("Return");
                    Assert.Equal(expected, tbexec.WaitLine("EXPLORER.EXE"));
                    Assert.True(tbexec.WaitExit(), tbexec.Output);
                    // The guard keeps Delete from throwing if the folder is already gone.
                    if (Directory.Exists(thinkBoard))
                    {
                        Directory.Delete(thinkBoard);
                    }
                }
            }
        }

        [Fact]
        public void ExportWithNoSettingsFileShowsTheErrorAndWritesNothing()
        {
            using (var box = new Sandbox())
            {
                // the tool alone, without the shipped default file beside it
                string tool = Path.Combine(box.Dir, "tool", "ThinkBoardMenuExport.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(tool));
                File.Copy(Sandbox.Built("002_ThinkBoardMenu", "ThinkBoardMenuExport.exe"), tool);

                var export = box.Mono(tool);
                Screen.WaitWindow("^ThinkBoardMenuExport$");
                // The window lacks a Cancel button, so it is the error message and not the
                // confirmation that CancelAtTheConfirmationCopiesNothing sees.
                Assert.False(Screen.Shown("^Cancel$"));
                Screen.Key("Return");
                Assert.True(export.WaitExit(), export.Output);
                // No .xml file anywhere under HOME means the tool wrote nothing there.
                Assert.Empty(Directory.GetFiles(box.Home, "*.xml", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void CancelAtTheConfirmationCopiesNothing()
        {
            using (var box = new Sandbox())
            {
                string userFile = JobTests.UserSettingFile(box);
                Directory.CreateDirectory(Path.GetDirectoryName(userFile));
                File.WriteAllText(userFile, "<Setting>user</Setting>");
                string export = Sandbox.Built("002_ThinkBoardMenu", "ThinkBoardMenuExport.exe");
                string import = Sandbox.Built("003_ThinkBoardMenu", "ThinkBoardMenuImport.exe");
                // Both tools run in turn against the same user file. Each window title is the
                // tool's file name without extension.
                foreach (string tool in new[] { export, import })
                {
                    var running = box.Mono(tool);
                    Screen.WaitWindow("^" + Path.GetFileNameWithoutExtension(tool) + "$");
                    Assert.True(Screen.Shown("^Cancel$"));
                    // Return picks the default button, which here is Cancel.
                    Screen.Key("Return");
                    Assert.True(running.WaitExit(), running.Output);
                }
                Assert.Equal("<Setting>user</Setting>", File.ReadAllText(userFile));
                // The user file ends in .setting, so this search finds only a file a tool might
                // have written.
                Assert.Empty(Directory.GetFiles(box.Home, "*.xml", SearchOption.AllDirectories));
            }
        }
    }
}
