/*
 * Tests the import tool's byte comparison of the temp and user settings files. The sandbox HOME
 * serves as ApplicationData, and XDG_CONFIG_HOME is restored afterwards.
 */
using System;
using System.IO;
using ThinkBoardMenu;
using Xunit;

namespace ThinkBoard.Tests
{
    /// <summary>
    /// The import tool's comparison of the temp settings file with the user settings file.
    /// </summary>
    public class UserXmlTests
    {
        [Fact]
        public void TempXmlIsChangedWhenLongerShorterOrDifferentInAnyByte()
        {
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            using (var box = new Sandbox())
            {
                try
                {
                    // ApplicationData under Mono
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", box.Home);
                    // Made after the variable is set, so its paths fall under the sandbox.
                    var xml = new UserXml();
                    Directory.CreateDirectory(Path.GetDirectoryName(xml.UserSettingXml));
                    File.WriteAllText(xml.UserSettingXml, "ab");
                    // Against a user file of "ab", only identical bytes count as unchanged. A
                    // longer file, a shorter file, and a one-byte difference at either end all
                    // count as changed.
                    foreach (var (temp, changed) in new[] { ("ab", false), ("abc", true), ("a", true), ("ac", true), ("xb", true) })
                    {
                        File.WriteAllText(xml.TempSettingXml, temp);
                        Assert.True(changed == xml.IsTempXmlChanged(), temp);
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                }
            }
        }
    }
}
