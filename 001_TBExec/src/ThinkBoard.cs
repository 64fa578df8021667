/*
 * Locates the installed program through its uninstall registry entry and starts its executable
 * with the parameter string built by the owned TBParameter. Each instance owns a TBParameter and a
 * TBSaveDirConfig that Program fills before calling SystemExec. GetInstallDir is static, rereads
 * the registry on every call, and is also how TBSaveDirConfig finds the ini file.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace TBExec
{
    /// <summary>
    /// ThinkBoard クラス
    /// </summary>
    class ThinkBoard
    {
        #region 定数

        /// <summary>実行ファイル名</summary>
        public const string ExeName = "ThinkBoardSystem.exe";

        #endregion

        #region パブリック メンバ

        /// <summary>
        /// インストールフォルダの取得
        /// </summary>
        /// <returns>string</returns>
        public static string GetInstallDir()
        {
            // インストールフォルダ
            string _installDir = "";

            // Any failure, including a missing registry entry, yields an empty string, which
            // callers treat as not installed.
            try
            {
                RegistryUtil ru = new RegistryUtil();

                string _subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
                string _readKey = "InstallLocation";

                //*****指定したキー値を読み込む（ユーザー情報用）******
                switch (Properties.Settings.Default.PRODUCT_TYPE)
                {
                    case Common.ProductTypeLSST:
                        // The uninstall subkey name depends on the product type; an unknown type
                        // reads nothing and keeps the empty string.
                        _installDir = ru.ReadRegistryKey(RegistryUtil.BASE_REGISTRY_KEY.HKEY_LOCAL_MACHINE, _subKey + @"ThinkBoard LSST", _readKey);
                        break;
                    case Common.ProductTypeLSSS:
                        _installDir = ru.ReadRegistryKey(RegistryUtil.BASE_REGISTRY_KEY.HKEY_LOCAL_MACHINE, _subKey + @"ThinkBoard LSSS", _readKey);
                        break;
                    default:
                        break;
                }

                // インストールフォルダをチェック
                if (!File.Exists(Path.Combine(_installDir, ExeName)))
                {
                    // A location is accepted only if the executable is actually there, so a stale
                    // registry value also gives an empty string.
                    _installDir = "";
                }
            }
            catch
            {
                _installDir = "";
            }
            return _installDir;
        }

        /// <summary>
        /// ThinkBoardを実行する
        /// </summary>
        public Process SystemExec()
        {
            string execFullPath = Path.Combine(ThinkBoard.GetInstallDir(), ExeName);
            string startupParameter = Parameter.GetStartupParameterString();
            Process p = null;
            // When the executable is missing, an error dialog is shown and null is returned, so
            // Program skips waiting and showing the taskbar.
            if (!File.Exists(execFullPath))
            {
                Common.ErrorMessageShow("ThinkBoard SchoolSet が正常にインストールされていません。", "実行ファイルが見つかりません。");
            }
            else
            {
                // 実行
                p = Process.Start(execFullPath, startupParameter);
            }
            return p;
        }
        #endregion

        #region 子クラス生成

        /// <summary>起動パラメータ</summary>
        public TBParameter Parameter = new TBParameter();
        /// <summary>起動フォルダ</summary>
        public TBSaveDirConfig SaveDirConfig = new TBSaveDirConfig();

        #endregion
    }
}
