/*
 * Exports the current user's menu settings XML to a file the user chooses. Main first tries to
 * take a named mutex without waiting, so it won't run while another holder of that name is active.
 * It then uses the user settings file as the source, or the system default file if there is none.
 * After an OK/Cancel confirmation and a save dialog, it copies the source to the chosen path. Each
 * exit closes the mutex, either before an early return or in the finally block, and any exception
 * is shown as a system error dialog.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace ThinkBoardMenu
{
    class Program
    {
        /// <summary>
        /// Set back to null once closed, so the finally block does not close it a second time.
        /// </summary>
        static Mutex mutex = null;

        [STAThread]
        static void Main(string[] args)
        {
            // ユーザー設定情報XML
            UserXml userXml = new UserXml();

            // エクスポート対象ファイル
            String exportSrc = "";

            try
            {
                // Created with initialOwner false, so ownership comes only from WaitOne, and
                // WaitOne(0) returns at once instead of blocking.
                mutex = new Mutex(false, Common.MutexName);

                // Mutex取得失敗
                if (!mutex.WaitOne(0, false))
                {
                    // The mutex alone doesn't say who holds it, so a running process with the
                    // menu's name picks the "menu running" message; otherwise the customizing
                    // message is shown.
                    String outline = "";

                    // プロセス存在チェック
                    if (Process.GetProcessesByName("ThinkBoardMenu").Length > 0)
                    {
                        // ThinkBoard実行中のため取得失敗
                        outline = "ThinkBoardメニューが起動中のため、実行できません。";
                    }
                    else
                    {
                        // カスタマイズ中のため取得失敗
                        outline = "ThinkBoardメニューのカスタマイズ中のため、実行できません。";
                    }

                    Common.ErrorMessageShow(outline, null);
                    mutex.Close();
                    mutex = null;
                    return;
                }

                // カレントディレクトリ設定
                System.IO.Directory.SetCurrentDirectory(System.AppDomain.CurrentDomain.BaseDirectory);

                // エクスポート対象ファイル確認
                if (File.Exists(userXml.UserSettingXml))
                {
                    // When both files exist, the user's file is exported rather than the system
                    // default.
                    exportSrc = userXml.UserSettingXml;
                }
                else if (File.Exists(userXml.DefaultSettingXml))
                {
                    exportSrc = userXml.DefaultSettingXml;
                }
                else
                {
                    // 対象ファイルがない場合
                    Common.ErrorMessageShow("エクスポートする設定情報ファイルがありません。", null);
                    mutex.Close();
                    mutex = null;
                    return;
                }

                // 確認ダイアログ表示の文言
                String producttype = "";
                // Any product type other than the two codes leaves the label empty, so the
                // confirmation text simply has no teacher/student suffix.
                switch (Properties.Settings.Default.PRODUCT_TYPE)
                {
                    case Common.ProductTypeTeacher:
                        producttype = "（先生用）";
                        break;
                    case Common.ProductTypeStudent:
                        producttype = "（生徒用）";
                        break;
                    default:
                        break;
                }

                String msg = String.Format("現在のユーザーの\nThinkBoardメニュー{0}の登録内容をエクスポートします。\n\nよろしいですか？", producttype);

                // 確認ダイアログボックス表示
                if (MessageBox.Show(
                    msg,
                    Application.ProductName,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // 保存ダイアログ表示
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Title = "名前を付けて保存";
                    sfd.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    sfd.FileName = "Setting.xml";
                    sfd.Filter = "設定ファイル(Setting.xml)|*.xml";

                    // ファイル選択ダイアログOK確認
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // Overwrite is allowed because the save dialog has already asked the user
                        // about replacing an existing file.
                        System.IO.File.Copy(exportSrc, sfd.FileName, true);
                        MessageBox.Show(
                            "登録内容をエクスポートしました。",
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }

                }
            }
            catch (Exception exe)
            {
                // Only the exception message is shown as the detail, and Main then returns
                // normally after the finally block.
                Common.ErrorMessageShow("システムエラーが発生しました。", exe.Message);
            }
            finally
            {
                // Mutexのロックを解除
                if (mutex != null)
                {
                    mutex.Close();
                    mutex = null;
                }
            }
        }
    }
}
