/*
 * Runs a single-instance import tool. It takes a named system mutex, makes sure the per-user
 * settings folder exists and asks for confirmation. It then copies a chosen XML file over the
 * per-user settings file, whose path UserXml supplies. Any exception is shown as a system error
 * dialog, and the finally block closes the mutex handle if it is still held.
 */
using System;
using System.Windows.Forms;
using ThinkBoardMenu.Properties;
using System.Threading;
using System.Diagnostics;
using System.IO;

namespace ThinkBoardMenu
{
    class Program
    {
        /// <summary>ミューテックスオブジェクト</summary>
        static System.Threading.Mutex mutex = null;

        /// <summary>
        /// メイン処理
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //
            // ユーザー設定情報
            //
            UserXml userXml = new UserXml();

            try
            {
                //
                // 二重起動のとき、警告を表示
                //
                mutex = new System.Threading.Mutex(false, Common.MutexName);
                // A zero timeout makes WaitOne return at once; false means another holder of the
                // same named mutex is active.
                if (mutex.WaitOne(0, false) == false)
                {
                    // 二重起動のメッセージ作成
                    string errmsg = "";
                    // The message depends only on whether a process with this name exists; if none
                    // does, the second message is shown.
                    if (Process.GetProcessesByName("ThinkBoardMenu").Length > 0)
                    {
                        errmsg = "ThinkBoardメニューが起動中のため、実行できません。";
                    }
                    else
                    {
                        errmsg = "ThinkBoardメニューのカスタマイズ中のため、実行できません。";
                    }

                    // 二重起動のエラーメッセージ表示
                    Common.ErrorMessageShow(errmsg, null);

                    // The handle is closed and nulled here so the finally block does not close it
                    // again.
                    mutex.Close();
                    mutex = null;

                    return;
                }

                // プログラムのカレントパスをプログラムのパスに変更する
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

                // ユーザー設定情報ファイルのパス
                // ユーザーフォルダーが存在しないとき、作成
                string current = Path.GetDirectoryName(userXml.UserSettingXml);
                // The import copy below needs this folder, because File.Copy does not create
                // missing directories.
                if (!Directory.Exists(current))
                {
                    Directory.CreateDirectory(current);
                }

                //
                // インポート確認
                //
                string importKindMessage = "";
                // An unrecognized product type leaves the suffix empty, so the prompt still
                // appears without a label.
                switch (Settings.Default.PRODUCT_TYPE)
                {
                    case Common.ProductTypeTeacher:
                        importKindMessage = "（先生用）";
                        break;
                    case Common.ProductTypeStudent:
                        importKindMessage = "（生徒用）";
                        break;
                    default:
                        break;
                }

                string mesege = string.Format("現在のユーザーの\nThinkBoardメニュー{0}の登録内容をインポートします。\n\nよろしいですか？", importKindMessage);

                // Button2 makes Cancel the default, so pressing Enter does not overwrite the
                // user's settings.
                if (MessageBox.Show(mesege, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    //
                    // ランチャー設定ファイル
                    //
                    OpenFileDialog ofd = new OpenFileDialog();

                    ofd.Title = "ランチャー設定ファイルを選択してください";
                    ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    ofd.FileName = "Setting.xml";
                    ofd.Filter = "設定ファイル(Setting.xml)|*.xml";
                    ofd.Multiselect = false;

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        // Overwrite is true, so an existing user settings file is replaced without
                        // another prompt; cancelling either dialog leaves it untouched.
                        System.IO.File.Copy(ofd.FileName, userXml.UserSettingXml, true);
                        MessageBox.Show("登録内容をインポートしました。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    }
                }

            }
            catch (Exception ex)
            {
                //----------------------------------
                // システムエラー
                //----------------------------------
                Common.ErrorMessageShow("システムエラーが発生しました。", ex.Message);
            }
            finally
            {

                if (mutex != null)
                {
                    mutex.Close();
                    mutex = null;
                }

            }
        }

    }
}
