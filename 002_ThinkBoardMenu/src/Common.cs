/*
 * Holds the two product-type codes and the mutex name shared by the program, and shows error
 * dialogs that join a summary with an optional detail.
 */
using System;
using System.Windows.Forms;

namespace ThinkBoardMenu
{
    class Common
    {
        public const String ProductTypeTeacher = "LSST";
        public const String ProductTypeStudent = "LSSS";
        public const String MutexName = "Beltaro_ThinkBoardMenu";

        public static DialogResult ErrorMessageShow(String outline, String detail)
        {
            char[] delimiterChars = { '\n' };
            // Trailing newlines are trimmed from both parts so exactly one blank line separates
            // them; a null or empty detail shows the summary alone.
            String dispMsg = outline.TrimEnd(delimiterChars);

            // エラー詳細指定あり
            if (!String.IsNullOrEmpty(detail))
            {
                // 概要と詳細は空行をはさんで表示
                dispMsg += "\n\n";

                // 詳細
                dispMsg += "詳細:" + detail.TrimEnd(delimiterChars);
            }

            // コマンドボタン(「OK」のみ)
            DialogResult result = MessageBox.Show(
                dispMsg,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return result;
        }

    }
}
