/*
 * Builds three settings file paths and runs a working-copy cycle over them. The default file path
 * starts from SETTING_XML_ROOT_PATH, whose default is empty, so Path.Combine yields just the file
 * name, resolved against the current directory. The user and temporary files sit in a folder under
 * the roaming application data folder. InitUserXmlFile seeds the user file from the default one.
 * InitTempXmlFile copies the user file to the temporary one and fails if the user file is missing,
 * so it must run after. UpdateUserXmlFile copies the temporary file back, IsTempXmlChanged
 * compares the two and DeleteTempXmlFile removes the temporary file.
 */
using System;
using System.IO;
using ThinkBoardMenu.Properties;

namespace ThinkBoardMenu
{
    /// <summary>
    /// ユーザー設定情報
    /// </summary>
    class UserXml
    {
        /// <summary>システム設定情報ファイル</summary>
        public string DefaultSettingXml { get; private set; }
        /// <summary>ユーザー設定情報ファイル</summary>
        public string UserSettingXml { get; private set; }
        /// <summary>テンポラリ設定情報ファイル</summary>
        public string TempSettingXml { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserXml()
        {
            // システム設定情報ファイルは設定情報のルートフォルダの直下
            DefaultSettingXml = Path.Combine(Settings.Default.SETTING_XML_ROOT_PATH, Settings.Default.DEFAULT_SETTINGXML_FILE);
            // ユーザー設定情報ファイルは、ユーザが入力／書込み可能なフォルダ %AppData%/ThinkBoard-LSST/ThinkBoardMenu/
            string userXmlDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Settings.Default.USER_XML_DIR);
            // ユーザー設定情報ファイルは、ファイル名、ディレクトリを分けて変更できるように。
            UserSettingXml = Path.Combine(userXmlDir, Settings.Default.DEFAULT_SETTINGXML_FILE);
            // テンポラリ設定情報ファイルは、ユーザーフォルダ直下に作成する。
            TempSettingXml = Path.Combine(userXmlDir, Settings.Default.TEMP_SETTINGXML_FILE);
        }

        /// <summary>
        /// ユーザー設定情報ファイルを初期化する
        /// 未設定の場合は、システム設定情報ファイルーからコピーして初期化する
        /// </summary>
        public bool InitUserXmlFile()
        {
            // An existing user file is kept as it is and never refreshed from the default file.
            if (File.Exists(UserSettingXml))
            {
                // ユーザー設定情報ファイルが存在
                return true;
            }
            else
            {
                // システム設定情報ファイルをユーザー設定情報ファイルにファイルコピー
                if (File.Exists(DefaultSettingXml))
                {
                    try
                    {
                        string current = Path.GetDirectoryName(UserSettingXml);
                        if (!Directory.Exists(current))
                        {
                            Directory.CreateDirectory(current);
                        }

                        // The two-argument Copy does not overwrite; that holds here since the
                        // destination was just found missing.
                        System.IO.File.Copy(DefaultSettingXml, UserSettingXml);
                    }
                    catch (Exception ex)
                    {
                        Common.ErrorMessageShow("ユーザ設定情報ファイルの初期化に失敗しました。", ex.Message);
                        return false;
                    }
                }
                else
                {
                    // With no default file there is nothing to seed from, so the error is shown
                    // here and callers only see false.
                    Common.ErrorMessageShow("ユーザ設定情報ファイルの初期化に失敗しました。", "システム既定の設定情報ファイルがありません。");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  テンポラリ設定情報ファイルを初期化する
        /// </summary>
        public bool InitTempXmlFile()
        {
            // An existing temporary file is reused without copying, so edits left from an earlier
            // session survive rather than being reset from the user file.
            if(File.Exists(TempSettingXml))
            {
                // テンポラリ設定情報ファイルが存在
                return true;
            }
            else
            {
                // ユーザー設定情報ファイルをテンポラリ設定情報ファイルにファイルコピー
                if (File.Exists(UserSettingXml))
                {
                    try
                    {
                        string current = Path.GetDirectoryName(TempSettingXml);
                        if (!Directory.Exists(current))
                        {
                            Directory.CreateDirectory(current);
                        }

                        System.IO.File.Copy(UserSettingXml, TempSettingXml, true);
                    }
                    catch (Exception ex)
                    {
                        Common.ErrorMessageShow("設定情報ファイルの初期化に失敗しました。", ex.Message);
                        return false;
                    }
                }
                else
                {
                    Common.ErrorMessageShow("設定情報ファイルの初期化に失敗しました。", "ユーザー既定の設定情報ファイルがありません。");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// ユーザり設定情報ファイルにテンポラリ設定情報ファイルの情報を更新する
        /// </summary>
        public bool UpdateUserXmlFile()
        {
            bool ret = false;
            // ユーザー設定情報ファイルにテンポラリ設定情報ファイルをコピーする
            try
            {
                // A missing temporary file makes Copy throw, and the method returns false after
                // showing the error.
                File.Copy(TempSettingXml, UserSettingXml, true);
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
        public bool DeleteTempXmlFile()
        {
            bool ret = false;
            try
            {
                // File.Delete does not throw when the file is already gone, so a missing temporary
                // file still gives true; other failures give false without any dialog.
                File.Delete(TempSettingXml);
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        ///　テンポラリ設定情報ファイルがユーザー設定情報ファイルから変更されているかを確認
        /// </summary>
        public bool IsTempXmlChanged()
        {
            bool ret = false;
            
            // Opened outside the try, so a missing or locked user file throws straight to the
            // caller before the temporary file is touched.
            System.IO.FileStream fsUserSetting = new FileStream(UserSettingXml, FileMode.Open);
            System.IO.FileStream fsTempSetting;
            try
            {
                fsTempSetting = new FileStream(TempSettingXml, FileMode.Open);
            }
            catch
            {
                // 開いたユーザー設定情報ファイルを閉じてから呼び出し元に返す
                fsUserSetting.Close();
                throw;
            }

            try
            {

                int bOld = -1;
                int bValue = -1;
                // userXmlの全byte読み込み
                // 全byteに対して、tempXmlと一致しているか確認する
                while((bOld = fsUserSetting.ReadByte()) != -1)  //-1はEOF
                {
                    // 同じ位置のbyteデータを読み込む
                    bValue = fsTempSetting.ReadByte();

                    // tempXmlのbyteデータがuserXmlより短い
                    if (bValue == -1)
                    {
                        // Example: user bytes ABC and temporary bytes AB; the third read of the
                        // temporary file returns -1, so the files count as different.
                        ret = true;
                        break;
                    }

                    // 情報が不一致
                    if (bValue != bOld)
                    {
                        ret = true;
                        break;
                    }
                }

                // 不一致がなければ、tempXmlの最後に到達していることをチェック
                if (ret || fsTempSetting.ReadByte() != -1)
                {
                    // Matching bytes can still hide extra data in the temporary file. With user
                    // ABC and temporary ABCD the loop ends with ret false, but this read returns D
                    // rather than -1, so the result is true.
                    ret = true;
                }
                else
                {
                    ret = false;
                }

            }
            catch
            {
            }
            finally
            {
                // Both streams are closed after the comparison on every path, so neither file
                // stays open for the later copy or delete.
                fsUserSetting.Close();
                fsTempSetting.Close(); 
            }

            return ret;
        }

    }
}
