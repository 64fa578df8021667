/*
 * Unit tests that call TBExec's types directly rather than running the programs. ProgramArgument
 * turns switches into typed fields, TBParameter formats the startup option string per edition, and
 * TBSaveDirConfig writes and reads OCS.ini in the install folder named by an uninstall registry
 * entry. Mono's registry is redirected to a temp folder, so these tests write their registry
 * entries there.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using TBExec;
using Xunit;
using Mode = TBExec.ProgramArgument.EnumExecMode;
using FolderOption = TBExec.TBSaveDirConfig.EnumSpecificFolderOption;

namespace ThinkBoard.Tests
{
    /// <summary>
    /// The switch parsing of ProgramArgument.
    /// </summary>
    public class ProgramArgumentTests
    {
        [Fact]
        public void MalformedSwitchesAreIgnored()
        {
            // Each switch here has a value where none belongs, lacks one, or has one that does not
            // parse, and all fields keep their defaults. The well-formed /mode is still applied.
            var argument = new ProgramArgument(new[] { "/mode=Capture", "/rec=x", "/path", "/time=abc", "/grid=1" });
            Assert.Equal(Mode.Capture, argument.Mode);
            Assert.False(argument.AutoSave);
            Assert.Equal("", argument.SaveFolderPath);
            Assert.Equal(0, argument.RecordSec);
            Assert.Equal(TBParameter.EnumGuideLine.Undefine, argument.GuideLine);
        }

        [Fact]
        public void ModeTakesANumberAndAnUnknownNameGivesInvalid()
        {
            // A number is accepted as the enum value, and 1 is Capture.
            Assert.Equal(Mode.Capture, new ProgramArgument(new[] { "/mode=1" }).Mode);
            Assert.Equal(Mode.Invalid, new ProgramArgument(new[] { "/mode=Draw" }).Mode);
        }

        [Fact]
        public void LaterSwitchWinsAndABadLineResetsToUndefine()
        {
            // /grid after /guide replaces it. An unknown /line value does not keep the earlier
            // Marker but resets LineType to Undefine.
            var argument = new ProgramArgument(new[] { "/mode=Exec", "/mode=Layer", "/guide", "/grid", "/line=Marker", "/line=Zigzag" });
            Assert.Equal(Mode.Layer, argument.Mode);
            Assert.Equal(TBParameter.EnumGuideLine.Grid, argument.GuideLine);
            Assert.Equal(TBParameter.EnumLineType.Undefine, argument.LineType);
        }
    }

    /// <summary>
    /// The option string of TBParameter for each edition.
    /// </summary>
    public class TBParameterTests
    {
        /// <summary>
        /// Sets every field so that each option appears in the string.
        /// </summary>
        static TBParameter allSet() => new TBParameter
        {
            SaveName = "lesson",
            AutoRecStart = true,
            StartupMode = TBParameter.EnumStartupMode.Layer,
            RecordSec = 3600,
            AutoExit = true,
            LineType = TBParameter.EnumLineType.Rectangle,
            LineWeight = TBParameter.EnumLineWeight.Thin,
            LineColor = TBParameter.EnumLineColor.Pink,
            GuideLine = TBParameter.EnumGuideLine.Guide,
        };

        [Fact]
        public void LsssGivesEveryOptionInItsOrder()
        {
            // RecordSec 3600 is formatted as 60:00 here, so the 59-minute limit seen through
            // TBExec's switches is applied in argument handling, not by TBParameter.
            Assert.Equal("-ras lesson -ars -cm a -rt 60:00 -e -ds r -bs 0 -cs pink -rs guide", allSet().GetStartupParameterString());
        }

        [Fact]
        public void LsstGivesNoOptions()
        {
            // The setting is written through the indexer of the shared Default instance. The
            // finally block restores LSSS for the other tests, which expect LSSS output.
            TBExec.Properties.Settings.Default["PRODUCT_TYPE"] = "LSST";
            try
            {
                Assert.Equal("", allSet().GetStartupParameterString());
            }
            finally
            {
                TBExec.Properties.Settings.Default["PRODUCT_TYPE"] = "LSSS";
            }
        }
    }

    /// <summary>
    /// OCS.ini in the install folder that the registry names (Mono's registry in a folder of the test's).
    /// </summary>
    public class TBSaveDirConfigTests : IDisposable
    {
        static TBSaveDirConfigTests()
        {
            // The static constructor sets this before any test touches Registry, so LocalMachine
            // writes go into a temp folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "tb-test-registry-" + Guid.NewGuid().ToString("N")));
        }

        readonly string install = Path.Combine(Path.GetTempPath(), "tb-test-install-" + Guid.NewGuid().ToString("N"));

        public TBSaveDirConfigTests()
        {
            Directory.CreateDirectory(Path.Combine(install, "sData"));
            File.WriteAllText(Path.Combine(install, TBExec.ThinkBoard.ExeName), "");
            // Each test points the same uninstall entry at its own install folder, which holds
            // sData and a file named after ThinkBoard.ExeName.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\ThinkBoard LSSS"))
            {
                key.SetValue("InstallLocation", install);
            }
        }

        public void Dispose() => Directory.Delete(install, true);

        [Fact]
        public void CreateThenLoadKeepsANonAsciiFolderInShiftJisAndTheDesktopOption()
        {
            string folder = Path.Combine(install, "授業ノート");
            Assert.True(TBSaveDirConfig.Create(folder, FolderOption.Desktop));

            var config = new TBSaveDirConfig();
            Assert.True(config.Load());
            // Load appends a trailing backslash to the saved folder.
            Assert.Equal(folder + "\\", config.SavePath);
            Assert.Equal(FolderOption.Desktop, config.SpecificFolderOption);
            // The file is read back as Shift_JIS, which shows the non-ASCII folder was written in
            // that encoding.
            Assert.Contains("P=" + folder, File.ReadAllText(Path.Combine(install, "sData", "OCS.ini"), Encoding.GetEncoding("Shift_JIS")));
        }

        [Fact]
        public void WithoutAnIniLoadGivesDocumentsThinkBoard()
        {
            var config = new TBSaveDirConfig();
            Assert.False(config.Load());
            // Without an OCS.ini, Load returns false but still supplies Documents/ThinkBoard and
            // its matching option.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ThinkBoard"), config.SavePath);
            Assert.Equal(FolderOption.MyDocumentThinkBoard, config.SpecificFolderOption);
        }
    }
}
