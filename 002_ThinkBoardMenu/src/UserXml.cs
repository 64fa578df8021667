/*
 * Works out three settings XML paths and copies files between them. The system default file sits
 * under a configured root, while the user copy and the temp copy share one folder under the
 * roaming application data directory. InitUserXmlFile seeds the user file from the default, and
 * InitTempXmlFile seeds the temp file from the user file, so it needs the user file to exist
 * first. IsTempXmlChanged compares the two byte by byte, UpdateUserXmlFile copies the temp file
 * back over the user file, and DeleteTempXmlFile removes the temp file. The init and update
 * methods show an error dialog and return false on failure.
 */
using System;
using System.IO;

namespace ThinkBoardMenu
{
    class UserXml
    {
        public string DefaultSettingXml { get; private set; }
        public string UserSettingXml { get; private set; }
        public string TempSettingXml { get; private set; }

        /// <summary>
        /// Paths are only computed here, and nothing on disk is touched; the user and temp files
        /// differ only by their configured file names.
        /// </summary>
        public UserXml()
        {
            // パス取得
            DefaultSettingXml = Path.Combine(ThinkBoardMenu.Properties.Settings.Default.SETTING_XML_ROOT_PATH,
                ThinkBoardMenu.Properties.Settings.Default.DEFAULT_SETTINGXML_FILE);

            // ApplicationData 直下に userSetting フォルダがある
            String USER_SETTING_DIR = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                            ThinkBoardMenu.Properties.Settings.Default.USER_XML_DIR);

            // The user copy reuses the default file's name, so only its folder tells it apart from
            // the default.
            UserSettingXml = Path.Combine(USER_SETTING_DIR,
                ThinkBoardMenu.Properties.Settings.Default.DEFAULT_SETTINGXML_FILE);

            TempSettingXml = Path.Combine(USER_SETTING_DIR,
                ThinkBoardMenu.Properties.Settings.Default.TEMP_SETTINGXML_FILE);
        }

        /// <summary>
        /// ユーザー設定情報ファイルを初期化する
        /// </summary>
        /// <returns>初期化成功:true/失敗:false</returns>
        public bool InitUserXmlFile()
        {
            // ユーザ設定情報ファイルが存在している場合は、現在のファイルを使用
            if (File.Exists(this.UserSettingXml))
                return true;

            // 初期設定ファイルが存在しない場合はユーザーファイルを作成できない
            if (!File.Exists(this.DefaultSettingXml))
            {
                Common.ErrorMessageShow("ユーザ設定情報ファイルの初期化に失敗しました。", "システム既定の設定情報ファイルがありません。");
                return false;
            }

            // 初期設定ファイルをユーザー設定ファイルにコピー
            try
            {
                // ディレクトリが存在しない場合は作成
                string dir = Path.GetDirectoryName(this.UserSettingXml);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // No overwrite flag is passed, so if the user file appears between the existence
                // check and this copy, Copy throws and the catch reports a failure instead of
                // replacing the file.
                File.Copy(this.DefaultSettingXml, this.UserSettingXml);
            }
            catch (Exception ex)
            {
                Common.ErrorMessageShow("ユーザ設定情報ファイルの初期化に失敗しました。", ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// テンポラリ設定情報ファイルを初期化する
        /// </summary>
        /// <returns>初期化成功:true/失敗:false</returns>
        public bool InitTempXmlFile()
        {
            // テンポラリファイルが存在している場合は、現在のファイルを使用
            if (File.Exists(this.TempSettingXml))
                return true;

            // ユーザファイルが存在しない場合はテンポラリファイルを作成できない
            if (!File.Exists(this.UserSettingXml))
            {
                Common.ErrorMessageShow("設定情報ファイルの初期化に失敗しました。", "ユーザー既定の設定情報ファイルがありません。");
                return false;
            }

            // ユーザファイルをテンポラリ設定ファイルにコピー
            try
            {
                // ディレクトリが存在しない場合は作成
                string dir = Path.GetDirectoryName(this.TempSettingXml);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // 上書きコピー
                File.Copy(this.UserSettingXml, this.TempSettingXml, true);
            }
            catch (Exception ex)
            {
                Common.ErrorMessageShow("設定情報ファイルの初期化に失敗しました。", ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// テンポラリ情報設定ファイルが更新されているか比較する
        /// ユーザーファイルとテンポラリファイルを１バイトずつ比較する
        /// </summary>
        /// <returns>同じ場合=>false / 更新されている場合 => true</returns>
        public bool IsTempXmlChanged()
        {
            // Stays false, meaning unchanged, unless a differing byte or a length mismatch is
            // found.
            bool ret = false;

            // 比較対象ファイルオープン
            FileStream fsFileA = new FileStream(this.UserSettingXml, FileMode.Open);
            FileStream fsFileB;
            try
            {
                // If the temp file can't be opened, the user file already opened is closed and the
                // exception is rethrown, so callers see an exception rather than a bool.
                fsFileB = new FileStream(this.TempSettingXml, FileMode.Open);
            }
            catch
            {
                // 開いたユーザー設定ファイルを閉じてから呼び出し元に返す
                fsFileA.Close();
                throw;
            }

            // A read error during the comparison is caught silently, and the value found so far is
            // returned.
            try
            {
                // 比較
                int A = -1;
                int B = -1;
                // Both streams advance together one byte at a time. For example, with user bytes
                // "ab" and temp bytes "abc", the loop ends with ret false, and the extra read
                // after it finds "c" and returns true.
                while ((A = fsFileA.ReadByte()) != -1)
                {
                    // Fileファイルの指定位置から1バイトを取得する
                    B = fsFileB.ReadByte();
                    // The temp file ran out first, so it is shorter than the user file.
                    if (B == -1)
                    {
                        ret = true; // テンポラリファイルの終わり
                        break; // チェック終了
                    }

                    // バイト比較
                    if (B != A)
                    {
                        ret = true; // 同じでない
                        break;
                    }
                }

                // テンポラリファイルがユーザー設定ファイルより多い場合はtrue
                if (!ret && fsFileB.ReadByte() != -1)
                {
                    ret = true;
                }
            }
            catch
            {
                // ファイル取得例外
            }
            finally
            {
                // Both streams are closed here on every path once both have been opened.
                fsFileA.Close();
                fsFileB.Close();
            }

            return ret;
        }

        /// <summary>
        /// ユーザー設定情報ファイルを、テンポラリ情報設定ファイルで上書きする
        /// </summary>
        /// <returns>成功でtrue</returns>
        public bool UpdateUserXmlFile()
        {
            bool ret = false;

            try
            {
                // The temp file is left in place after the copy.
                File.Copy(this.TempSettingXml, this.UserSettingXml, true);
                ret = true;
            }
            catch (Exception ex)
            {
                Common.ErrorMessageShow("ユーザ設定情報ファイルの更新に失敗しました。", ex.Message);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// テンポラリ設定情報ファイルを削除する
        /// </summary>
        /// <returns>削除成功:true/失敗:false</returns>
        public bool DeleteTempXmlFile()
        {
            bool ret = false;
            try
            {
                // File.Delete does not throw for a file that is already gone from an existing
                // folder, so that case counts as success.
                File.Delete(this.TempSettingXml);
                ret = true;
            }
            catch
            {
                // 削除エラーの場合は、テンポラリファイルが存在している可能性あり
                ret = false;
            }

            return ret;
        }
    }
}
