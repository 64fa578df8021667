/*
 * End-to-end tests of each job, with one private Sandbox per test. TBExec is launched through the
 * stubs/tbexec script, and the menu tools are run under mono. Each test then checks either an
 * output line the launched programs print or the bytes of a file. The menu-tool tests drive their
 * dialogs on the X display through Screen, waiting for each window before sending keys, so their
 * steps must run in the order shown.
 */
using System.IO;
using Xunit;

namespace ThinkBoard.Tests
{
    /// <summary>
    /// One test a job, running the built programs as a user does.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The per-user settings file under the sandbox HOME that the export tool reads and the
        /// import tool writes. ErrorPathTests shares it.
        /// </summary>
        internal static string UserSettingFile(Sandbox box) =>
            Path.Combine(box.Home, ".config", "ThinkBoard-LSST", "ThinkBoardMenu", "_defaultSetting.setting");

        [Fact]
        public void LaunchPassesTheSwitchesToTheApp()
        {
            using (var box = new Sandbox())
            {
                // The 754 seconds in /time become "-rt 12:34" (12 × 60 + 34). The pen options not
                // given on the command line still appear in the expected string.
                var tbexec = box.TBExec("/mode=BlackBoard /file=lesson1 /time=754 /grid");
                Assert.Equal("-ras lesson1 -cm b -rt 12:34 -ds f -bs 2 -cs white -rs grid", tbexec.WaitLine("ThinkBoardSystem options:"));
                // The launched app waits for a line on stdin before ending, so WaitExit would time
                // out without this line.
                tbexec.SendLine();
                Assert.True(tbexec.WaitExit(), tbexec.Output);
            }
        }

        [Fact]
        public void PathSwitchSetsTheSaveFolderWhileTheAppRunsAndPutsTheFormerBack()
        {
            using (var box = new Sandbox())
            {
                Directory.CreateDirectory(Path.Combine(box.Home, "Desktop", "lessons"));
                // The saved state has P ending in a backslash and M=1. Its exact bytes are kept so
                // the file can be compared after TBExec ends.
                File.WriteAllText(box.Ini, "[S]\nP=" + box.Home + "/before\\\nM=1\n");
                byte[] before = File.ReadAllBytes(box.Ini);

                // The single quotes keep the $DESKTOP_FOLDER$ token intact, and TBExec expands it
                // to HOME/Desktop.
                var tbexec = box.TBExec("/mode=WhiteBoard '/path=$DESKTOP_FOLDER$/lessons'");
                // While the app runs, the ini holds M=0 and the new folder with a trailing
                // backslash.
                Assert.Equal("0", tbexec.WaitLine("M="));
                Assert.Equal(box.Home + "/Desktop/lessons\\", tbexec.WaitLine("P="));
                tbexec.SendLine();
                Assert.True(tbexec.WaitExit(), tbexec.Output);
                // Byte equality shows the former P and M were written back after the app ended.
                Assert.Equal(before, File.ReadAllBytes(box.Ini));
            }
        }

        [Fact]
        public void OpenFolderOpensTheSavedFolder()
        {
            using (var box = new Sandbox())
            {
                string saved = Path.Combine(box.Home, "saved");
                Directory.CreateDirectory(saved);
                File.WriteAllText(box.Ini, "[S]\nP=" + saved + "\nM=0\n");

                var tbexec = box.TBExec("/mode=OpenFolder");
                // The text after EXPLORER.EXE is the folder handed to the explorer, which must be
                // the saved P as written.
                Assert.Equal(saved, tbexec.WaitLine("EXPLORER.EXE"));
                Assert.True(tbexec.WaitExit(), tbexec.Output);
            }
        }

        [Fact]
        public void ExportCopiesTheUserSettingsToTheChosenFile()
        {
            using (var box = new Sandbox())
            {
                string userFile = UserSettingFile(box);
                Directory.CreateDirectory(Path.GetDirectoryName(userFile));
                File.WriteAllText(userFile, "<Setting>user</Setting>");
                string target = Path.Combine(box.Home, "exported.xml");

                var export = box.Mono(Sandbox.Built("002_ThinkBoardMenu", "ThinkBoardMenuExport.exe"));
                Screen.WaitWindow("^ThinkBoardMenuExport$");
                // Return alone at this first window copies nothing (see
                // CancelAtTheConfirmationCopiesNothing), so Tab first moves off the default
                // button.
                Screen.Key("Tab Return");
                Screen.WaitWindow("^File name:$");
                Screen.Type(target);
                Screen.Key("Return");
                // The same title shows again as the closing message, which Return dismisses.
                Screen.WaitWindow("^ThinkBoardMenuExport$");
                Screen.Key("Return");
                Assert.True(export.WaitExit(), export.Output);
                Assert.Equal(File.ReadAllBytes(userFile), File.ReadAllBytes(target));
            }
        }

        [Fact]
        public void ImportCopiesTheChosenFileOverTheUserSettings()
        {
            using (var box = new Sandbox())
            {
                string chosen = Path.Combine(box.Home, "chosen.xml");
                File.WriteAllText(chosen, "<Setting>chosen</Setting>");

                // No user settings file is made beforehand, so the final assertion also shows the
                // tool writes it where UserSettingFile points.
                var import = box.Mono(Sandbox.Built("003_ThinkBoardMenu", "ThinkBoardMenuImport.exe"));
                Screen.WaitWindow("^ThinkBoardMenuImport$");
                Screen.Key("Tab Return");
                Screen.WaitWindow("^File name:$");
                Screen.Type(chosen);
                Screen.Key("Return");
                Screen.WaitWindow("^ThinkBoardMenuImport$");
                Screen.Key("Return");
                Assert.True(import.WaitExit(), import.Output);
                Assert.Equal(File.ReadAllBytes(chosen), File.ReadAllBytes(UserSettingFile(box)));
            }
        }
    }
}
