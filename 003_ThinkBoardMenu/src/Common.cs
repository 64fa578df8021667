/*
 * Holds shared constants (two product-type codes and a named-mutex name) and a helper that shows
 * an OK-only error dialog built from an outline and an optional detail.
 */
using System;
using System.Windows.Forms;

namespace ThinkBoardMenu
{
    class Common
    {
        /// <summary>プロダクトタイプ・先生用</summary>
        public const string ProductTypeTeacher = "LSST";
        /// <summary>プロダクトタイプ・生徒用</summary>
        public const string ProductTypeStudent = "LSSS";
        /// <summary>ミューテックスオブジェクトの名称</summary>
        public const string MutexName = "Beltaro_ThinkBoardMenu";


        /// <summary>
        /// エラーメッセージボックス表示
        /// </summary>
        /// <param name="outline">概要</param>
        /// <param name="detail">詳細</param>
        /// <returns></returns>
        public static DialogResult ErrorMessageShow(string outline, string detail)
        {
            // Only trailing line feeds are trimmed, so text ending in "\n" adds no extra blank
            // lines to the dialog.
            char[] trimEndChars = { '\n' };

            string message = outline.TrimEnd(trimEndChars);

            // A null or empty detail shows the outline alone; otherwise a blank line separates the
            // outline from the detail.
            if (!string.IsNullOrEmpty(detail))
            {
                message += "\n\n";
                message += "詳細:" + detail.TrimEnd(trimEndChars);
            }

            DialogResult dr = MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            return dr;
        }
    }
}
