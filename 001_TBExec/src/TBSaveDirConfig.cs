/*
 * Reads and writes a small Shift_JIS ini file under the install folder that holds a save folder
 * (P=) and a folder option (M=). The file exists only for the LSSS product type: getIniPath
 * returns null for LSST and unknown types, so Load, Create and Delete all return false there. The
 * constructor fills defaults and records whether the file exists. Load overwrites SavePath and
 * SpecificFolderOption from the file, while the static Create and Delete act on the file directly
 * without touching any instance. Program loads, overrides with Create, and later writes the loaded
 * values back.
 */
using System.IO;
using System;
using System.Security;

namespace TBExec
{
    /// <summary>
    /// ThinkBoard 起動フォルダ設定ファイル クラス
    /// </summary>
    class TBSaveDirConfig
    {
        #region 定数

        /// <summary>
        /// OCS.iniファイル名
        /// </summary>
        private const string LSSSIniFileName = @"sData\OCS.ini";

        #endregion

        #region プロパティ

        /// <summary>
        /// インストール先デフォルトフォルダ
        /// </summary>
        public string DefaultSavePath { get; private set; }
        /// <summary>
        /// 起動フォルダ
        /// </summary>
        public string SavePath { get; private set; }
        /// <summary>
        /// 起動フォルダ定義値
        /// </summary>
        public EnumSpecificFolderOption SpecificFolderOption { get; private set; }
        /// <summary>
        /// ファイル存在確認 プロパティ
        /// </summary>
        public bool Exists { get; private set; }

        #endregion

        #region 列挙体

        /// <summary>
        /// 起動フォルダ定義値 列挙体
        /// </summary>
        public enum EnumSpecificFolderOption
        {
            /// <summary>undefine</summary>
            Undefine = 0,
            /// <summary>ドキュメントフォルダ</summary>
            MyDocumentThinkBoard = 1,
            /// <summary>デスクトップ</summary>
            Desktop = 2,
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TBSaveDirConfig()
        {
            setDefaultSetting();
            // Exists is computed once here and is not refreshed by Load, Create or Delete; a null
            // ini path counts as missing.
            Exists = File.Exists(getIniPath());
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        /// <returns>true：成功,false：エラー</returns>
        public bool Load()
        {
            bool isSucceeded = false;
            string targetFolderPath = null;
            EnumSpecificFolderOption specificFolderOption = EnumSpecificFolderOption.Undefine;
            // Every method first requires the install folder to exist, since the ini path is built
            // from it. GetInstallDir returns an empty string when the program is not found, which
            // Directory.Exists treats as missing.
            if (!System.IO.Directory.Exists(ThinkBoard.GetInstallDir()))
            {
                return false;
            }
            try
            {
                string targetIniPath = getIniPath();
                // ファイルが存在しない場合
                if (!File.Exists(targetIniPath))
                {
                    // A missing file resets the instance to the product defaults and reports
                    // false, so callers still hold usable default values.
                    setDefaultSetting();
                    return false;
                }
                // The file is read line by line. The [S] header and any other lines are ignored,
                // and a key that appears more than once takes its last value.
                using (StreamReader sr = new StreamReader(targetIniPath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    string line = "";
                    string specificFolderOptionString = "";
                    // 行単位で取り込み
                    while ((line = sr.ReadLine()) != null)
                    {
                        string findKey = "";

                        // 保存フォルダ
                        findKey = "P=";
                        if (line.StartsWith(findKey))
                        {
                            // A file with no P= line leaves SavePath null after loading.
                            targetFolderPath = line.Substring(findKey.Length);
                        }
                        // 保存フォルダ指定
                        findKey = "M=";
                        if (line.StartsWith(findKey))
                        {
                            specificFolderOptionString = line.Substring(findKey.Length);
                            // Only 0, 1 and 2 are recognised; any other M value leaves the option
                            // at an earlier line's result, or Undefine if there is none.
                            switch (specificFolderOptionString)
                            {
                                case "0":
                                    specificFolderOption = EnumSpecificFolderOption.Undefine;
                                    break;
                                case "1":
                                    specificFolderOption = EnumSpecificFolderOption.MyDocumentThinkBoard;
                                    break;
                                case "2":
                                    specificFolderOption = EnumSpecificFolderOption.Desktop;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Both properties are replaced only after the whole file is read, so a read
                    // error partway through leaves the earlier values intact.
                    SavePath = targetFolderPath;
                    SpecificFolderOption = specificFolderOption;
                    isSucceeded = true;
                }
            }
            // ファイルの アクセス許可がない場合
            catch
            {
                // Any exception, including access or encoding errors, is reported as false.
                isSucceeded = false;
            }
            return isSucceeded;
        }

        /// <summary>
        /// ファイルを作成
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="folderType">フォルダタイプ</param>
        /// <returns>true：成功,false：エラー</returns>
        public static bool Create(string path,EnumSpecificFolderOption folderType)
        {
            bool isSucceeded = false;
            if (!System.IO.Directory.Exists(ThinkBoard.GetInstallDir()))
            {
                return false;
            }
            try
            {
                // 引数のパスに、使用できない文字が含まれていないか
                foreach (char c in System.IO.Path.GetInvalidPathChars())
                {
                    // A path containing a character invalid in paths is refused before the file is
                    // touched.
                    if (path.Contains(c.ToString()))
                    {
                        return false;
                    }
                }
                // 行末に"\"がなければ足す
                if (!path.EndsWith("\\"))
                {
                    // The stored folder always ends in a backslash, so C:\Work is written as
                    // P=C:\Work\.
                    path += "\\";
                }
                // ファイルの作成
                string targetIniPath = getIniPath();
                // The file is overwritten rather than appended, in the same encoding Load reads.
                using (StreamWriter sw = new StreamWriter(targetIniPath, false, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.WriteLine("[S]");    // Sセクション
                    sw.WriteLine("P=" + path);    // 保存フォルダ
                    // A folder type outside the three enum values writes no M line, which Load
                    // later reads as Undefine.
                    switch (folderType)
                    {
                        case EnumSpecificFolderOption.Undefine:
                            sw.WriteLine("M=0");    // 保存フォルダ指定
                            break;
                        case EnumSpecificFolderOption.MyDocumentThinkBoard:
                            sw.WriteLine("M=1");    // 保存フォルダ指定
                            break;
                        case EnumSpecificFolderOption.Desktop:
                            sw.WriteLine("M=2");    // 保存フォルダ指定
                            break;
                    }
                    isSucceeded = true;
                }

            }
            // ファイルの アクセス許可がない場合
            catch (SecurityException)
            {
                isSucceeded = false;
            }
            // ファイルの アクセス許可がない場合
            catch (UnauthorizedAccessException)
            {
                // All three catch blocks give the same result: any failure returns false,
                // including the null ini path of the LSST type.
                isSucceeded = false;
            }
            // その他の場合
            catch (Exception)
            {
                isSucceeded = false;
            }
            return isSucceeded;

        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <returns>true：成功,false：エラー</returns>
        public static bool Delete()
        {
            bool isSucceeded = false;
            if (!Directory.Exists(ThinkBoard.GetInstallDir()))
            {
                return false;
            }
            try
            {
                string targetIniPath = getIniPath();
                // Returns true only when a file existed and was deleted; no file also yields
                // false.
                if (File.Exists(targetIniPath))
                {
                    File.Delete(targetIniPath);
                    return true;
                }
            }
            // ファイルの アクセス許可がない場合
            catch
            {
                isSucceeded = false;
            }
            return isSucceeded;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// デフォルトの値セット
        /// </summary>
        private void setDefaultSetting()
        {
            if (!Directory.Exists(ThinkBoard.GetInstallDir()))
            {
                return;
            }
            // Both known product types default to a ThinkBoard folder inside the user's documents
            // folder with the MyDocumentThinkBoard option. Unknown types leave the properties
            // untouched.
            switch (Properties.Settings.Default.PRODUCT_TYPE)
            {
                case Common.ProductTypeLSST:
                    DefaultSavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ThinkBoard");
                    SavePath = DefaultSavePath;
                    SpecificFolderOption = EnumSpecificFolderOption.MyDocumentThinkBoard;
                    break;
                case Common.ProductTypeLSSS:
                    // LSSSでデフォルトの設定はLSSTと同じ
                    DefaultSavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ThinkBoard");
                    SavePath = DefaultSavePath;
                    SpecificFolderOption = EnumSpecificFolderOption.MyDocumentThinkBoard;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// OCSファイルのパスを取得する
        /// </summary>
        /// <returns></returns>
        private static string getIniPath()
        {
            string targetIniPath = null;

            if (!Directory.Exists(ThinkBoard.GetInstallDir()))
            {
                return null;
            }
            // Only LSSS has an ini file, at LSSSIniFileName below the install folder.
            switch (Properties.Settings.Default.PRODUCT_TYPE)
            {
                case Common.ProductTypeLSST:
                    // LSSTは対象外
                    targetIniPath = null;
                    break;
                case Common.ProductTypeLSSS:
                    targetIniPath = Path.Combine(ThinkBoard.GetInstallDir(), LSSSIniFileName);
                    break;
                default:
                    break;
            }
            return targetIniPath;
        }

        #endregion

    }
}
