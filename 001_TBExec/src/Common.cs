/*
 * Holds the shared constants (process and file names, product-type codes, the mutex name and the
 * auto-name marker) and one helper that shows an error dialog. Other classes read these constants
 * to find processes, pick product-specific behaviour and recognise the request for a generated
 * save name.
 */
using System;
using System.Windows.Forms;

namespace TBExec
{
    static class Common
    {
        #region 定数

        /// <summary>アプリケーション名</summary>
        public const string ApplicationName = "ThinkBoard SchoolSet";
        /// <summary>ミューテックス名</summary>
        public const string MutexName = "Beltaro_TBExec";
        /// <summary>ThinkBoard プロセス名</summary>
        public const string ThinkBoardProcessName = "ThinkBoardSystem";
        /// <summary>実行ファイル名</summary>
        public const string ExeName = "ThinkBoardSystem.exe";
        /// <summary>ThinkBoard ランチャープロセス名</summary>
        public const string LauncherProcessName = "QkAppBox";
        /// <summary>ランチャー起動プロセス名</summary>
        public const string RczAppExecProcessName = "URLOpen";
        /// <summary>ThinkBoard 製品区分(LSST)</summary>
        public const string ProductTypeLSST = "LSST";
        /// <summary>ThinkBoard 製品区分(LSSS)</summary>
        public const string ProductTypeLSSS = "LSSS";
        /// <summary>自動保存指示文字列</summary>
        public const string AutoSaveFilenameString = "$AUTO$";

        #endregion

        #region エラーメッセージ表示

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="outline">概要</param>
        /// <param name="detail">詳細</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ErrorMessageShow(string outline, string detail)
        {
            char[] removeChars = { '\n' };

            // Only trailing newline characters are removed, so an outline ending in two newlines
            // loses both, while newlines inside the text stay.
            string messageString = outline.TrimEnd(removeChars);
            // A null or empty detail leaves just the outline; otherwise the detail follows after
            // one blank line, behind its prefix and with its own trailing newlines trimmed.
            if (!string.IsNullOrEmpty(detail))
            {
                messageString += "\n\n";

                messageString += "詳細:" + detail.TrimEnd(removeChars);
            }
            // The dialog is always captioned with ApplicationName, shows the error icon and offers
            // only an OK button.
            DialogResult dialogResult = MessageBox.Show(
                messageString,
                ApplicationName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return dialogResult;
        }
        #endregion
    }
}
