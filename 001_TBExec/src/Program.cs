/*
 * Entry point that allows one running copy, parses the command line into a ProgramArgument and
 * then either starts the executable through ThinkBoard.SystemExec or opens the save folder in
 * Explorer. For a launch it copies argument settings into the ThinkBoard object's TBParameter and
 * may minimise the parent launcher window. It may also write a caller-given save folder into the
 * TBSaveDirConfig file for the duration of the run. It then waits for the started process to exit
 * and puts the earlier folder setting and launcher window back. Any exception escaping Main is
 * shown in an error dialog, and finally closes the mutex on every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace TBExec
{
    class Program
    {
        #region メンバ変数

        /// <summary>
        /// 排他制御用ミューテックス
        /// </summary>
        private static Mutex mutex;

        #endregion

        #region メインメソッド

        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            try
            {
                // 多重起動防止
                mutex = new Mutex(false, Common.MutexName);
                // WaitOne with a zero timeout returns at once. False means another process owns
                // the named mutex, so this copy closes its handle and exits without any message.
                // Setting the field to null keeps finally from closing it a second time.
                if (mutex.WaitOne(0, false) == false)
                {
                    mutex.Close();
                    mutex = null;
                    return;
                }

                // 実行引数解析
                ProgramArgument argument = new ProgramArgument(args);

                // Five modes launch the program and OpenFolder opens Explorer. Invalid, which is
                // also the result of a missing or unparsable /mode, and any numeric value outside
                // the enum do nothing, so the process just exits.
                if (argument.Mode == ProgramArgument.EnumExecMode.Exec
                    || argument.Mode == ProgramArgument.EnumExecMode.Capture
                    || argument.Mode == ProgramArgument.EnumExecMode.WhiteBoard
                    || argument.Mode == ProgramArgument.EnumExecMode.BlackBoard
                    || argument.Mode == ProgramArgument.EnumExecMode.Layer)
                {
                    // ThikBoard起動
                    execThinkBoard(argument);
                }
                else if (argument.Mode == ProgramArgument.EnumExecMode.OpenFolder)
                {
                    // ファイルオープン
                    execOpenFolder(argument);
                }
            }
            // エラーハンドリング
            catch (Exception e)
            {
                // Only the exception message is shown under a fixed outline, then finally still
                // runs.
                Common.ErrorMessageShow("システムエラーが発生しました。", e.Message);
            }
            // 終了処理
            finally
            {
                if (mutex != null)
                {
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ThinkBoard 起動
        /// </summary>
        /// <param name="arg">実行引数</param>
        private static void execThinkBoard(ProgramArgument arg)
        {
            if (arg == null)
            {
                return;
            }

            // Creating ThinkBoard also builds its TBParameter and a TBSaveDirConfig, whose
            // constructor already fills default folder values.
            ThinkBoard thinkBoard = new ThinkBoard();

            // 実行環境初期化
            thinkBoardParamInit(thinkBoard, arg);

            // 起動済みチェック
            Process[] processes = Process.GetProcessesByName(Common.ThinkBoardProcessName);
            // A running process with the constant process name blocks the launch before any
            // launcher window or save-folder change is touched, so nothing needs undoing on this
            // path.
            if (processes.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    "ThinkBoardが既に起動されているので、実行できません。",
                    System.Windows.Forms.Application.ProductName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.None);
                return;
            }
            // ThinkBoardSchoolSetランチャ側にメッセージ送信
            Process launcherProcess = WinAPIUtil.GetParentProcess(Process.GetCurrentProcess());
            // The launcher is minimised only when /hideAppBox was given and the parent process
            // name equals LauncherProcessName ignoring case. Starting from any other parent leaves
            // all windows alone, and the same test after exit keeps the restore paired with the
            // minimise.
            if (arg.HideLauncher && launcherProcess != null && launcherProcess.ProcessName.ToUpper().Equals(Common.LauncherProcessName.ToUpper()))
            {
                WinAPIUtil.SendMinimizeMessage(launcherProcess);
            }

            // Records whether the ini file was overwritten with the argument folder, which decides
            // whether the loaded setting is written back after the program exits.
            bool isSetedFolderParameter = false;
            // 既に保存された格納フォルダの情報を取得する
            thinkBoard.SaveDirConfig.Load();

            // 引数指定した格納フォルダが存在する場合
            if (!(string.IsNullOrEmpty(arg.SaveFolderPath)))
            {
                string tmpFolderPath = "";
                // Only one placeholder is expanded, and the My Documents marker is checked first.
                // For example, $DESKTOP_FOLDER$\Class1 becomes the desktop path followed by
                // \Class1, while a path with no marker is used as given.
                if (arg.SaveFolderPath.Contains(ProgramArgument.MyDocumentFoderString))
                {
                    tmpFolderPath = arg.SaveFolderPath.Replace(ProgramArgument.MyDocumentFoderString, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }
                else if (arg.SaveFolderPath.Contains(ProgramArgument.DesktopFoderString))
                {
                    tmpFolderPath = arg.SaveFolderPath.Replace(ProgramArgument.DesktopFoderString, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }
                else
                {
                    tmpFolderPath = arg.SaveFolderPath;
                }
                // A folder that does not exist is ignored silently, leaving the saved setting in
                // place. An existing one is written with option Undefine, and the flag is set as
                // soon as Create has been called.
                if (System.IO.Directory.Exists(tmpFolderPath))
                {
                    TBSaveDirConfig.Create(tmpFolderPath, TBSaveDirConfig.EnumSpecificFolderOption.Undefine);
                    isSetedFolderParameter = true;
                }
            }
            // 実行環境初期化
            thinkBoardParamInit(thinkBoard, arg);

            // 実行
            Process p = thinkBoard.SystemExec();
            // SystemExec returns null after showing its own error when the executable is missing.
            // Otherwise this thread blocks until the started program exits and then makes the
            // taskbar window visible again.
            if (p != null)
            {
                p.WaitForExit(); // 終了待ち
                WinAPIUtil.ShowTaskBar();
            }

            // 既に保存された格納フォルダの情報を設定しなおす
            if (isSetedFolderParameter)
            {
                // Writes back the folder and option that Load read before the override, taken from
                // SaveDirConfig, which Create does not modify.
                TBSaveDirConfig.Create(thinkBoard.SaveDirConfig.SavePath, thinkBoard.SaveDirConfig.SpecificFolderOption);
            }
            // ThinkBoardSchoolSetランチャにメッセージ送信
            if (arg.HideLauncher && launcherProcess != null && launcherProcess.ProcessName.ToUpper().Equals(Common.LauncherProcessName.ToUpper()))
            {
                WinAPIUtil.SendMinimizeRestoreMessage(launcherProcess);
            }
        }

        /// <summary>
        /// Opens Explorer on a folder chosen from the ini option. MyDocumentThinkBoard uses
        /// DefaultSavePath, Desktop uses the user's desktop, and any other option uses the P= path
        /// from the file.
        /// </summary>
        private static void execOpenFolder(ProgramArgument arg)
        {
            ThinkBoard thinkBoard = new ThinkBoard();

            // ThinkBoardの設定で引数を初期化
            thinkBoardParamInit(thinkBoard, arg);
            string path = "";
            // デスクトップか、デフォルトか、指定フォルダか
            thinkBoard.SaveDirConfig.Load();
            // When Load fails, SavePath keeps what the TBSaveDirConfig constructor or the
            // missing-file reset set, which is DefaultSavePath for a known product type with the
            // program installed.
            path = thinkBoard.SaveDirConfig.SavePath;
            // 最後にデスクトップを選択していたかどうかでフォルダの指定先を変更
            if (thinkBoard.SaveDirConfig.SpecificFolderOption == TBSaveDirConfig.EnumSpecificFolderOption.MyDocumentThinkBoard)
            {
                path = thinkBoard.SaveDirConfig.DefaultSavePath;
            }
            else if (thinkBoard.SaveDirConfig.SpecificFolderOption == TBSaveDirConfig.EnumSpecificFolderOption.Desktop)
            {
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            }
            // Directory.Exists is false for a null or empty path, so a missing setting also takes
            // this fallback. DefaultSavePath is tried first and the user's documents folder is the
            // last resort, each announced with an informational message.
            if (!Directory.Exists(path))
            {
                // フォルダが無い場合、規定の場所に飛ばす
                if (Directory.Exists(thinkBoard.SaveDirConfig.DefaultSavePath))
                {
                    MessageBox.Show("前回保存したフォルダがありません。\n通常の保存先を開きます。", Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    path = thinkBoard.SaveDirConfig.DefaultSavePath;
                }
                else
                {
                    MessageBox.Show("前回保存したフォルダがありません。\nマイドキュメントを開きます。", Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
            // The chosen folder is passed as Explorer's argument, and this method returns without
            // waiting for Explorer.
            Process.Start("EXPLORER.EXE", path);
        }

        /// <summary>
        /// ThinkBoard実行環境の初期化
        /// </summary>
        /// <param name="thinkBoard"></param>
        /// <param name="arg"></param>
        private static void thinkBoardParamInit(ThinkBoard thinkBoard, ProgramArgument arg)
        {
            if (thinkBoard == null || arg == null)
            {
                return;
            }

            // Each board mode presets line type, weight and colour. Exec has no case and keeps
            // TBParameter's own values, and OpenFolder also reaches this method without a preset.
            switch (arg.Mode)
            {
                case ProgramArgument.EnumExecMode.Capture:
                    thinkBoard.Parameter.StartupMode = TBParameter.EnumStartupMode.Capture;
                    thinkBoard.Parameter.LineType = TBParameter.EnumLineType.FreeLine;
                    thinkBoard.Parameter.LineWeight = TBParameter.EnumLineWeight.Normal;
                    thinkBoard.Parameter.LineColor = TBParameter.EnumLineColor.Red;
                    break;
                case ProgramArgument.EnumExecMode.WhiteBoard:
                    thinkBoard.Parameter.StartupMode = TBParameter.EnumStartupMode.WhiteBoard;
                    thinkBoard.Parameter.LineType = TBParameter.EnumLineType.FreeLine;
                    thinkBoard.Parameter.LineWeight = TBParameter.EnumLineWeight.Normal;
                    thinkBoard.Parameter.LineColor = TBParameter.EnumLineColor.Black;
                    break;
                case ProgramArgument.EnumExecMode.BlackBoard:
                    thinkBoard.Parameter.StartupMode = TBParameter.EnumStartupMode.BlackBoard;
                    thinkBoard.Parameter.LineType = TBParameter.EnumLineType.FreeLine;
                    thinkBoard.Parameter.LineWeight = TBParameter.EnumLineWeight.Bold;
                    thinkBoard.Parameter.LineColor = TBParameter.EnumLineColor.White;
                    break;
                case ProgramArgument.EnumExecMode.Layer:
                    thinkBoard.Parameter.StartupMode = TBParameter.EnumStartupMode.Layer;
                    thinkBoard.Parameter.LineType = TBParameter.EnumLineType.FreeLine;
                    thinkBoard.Parameter.LineWeight = TBParameter.EnumLineWeight.Normal;
                    thinkBoard.Parameter.LineColor = TBParameter.EnumLineColor.Red;
                    break;
            }
            // Explicit /line, /weight and /color values override the mode presets only when
            // parsing produced something other than Undefine.
            if (arg.LineType != TBParameter.EnumLineType.Undefine)
            {
                thinkBoard.Parameter.LineType = arg.LineType;
            }
            if (arg.LineWeight != TBParameter.EnumLineWeight.Undefine)
            {
                thinkBoard.Parameter.LineWeight = arg.LineWeight;
            }
            if (arg.LineColor != TBParameter.EnumLineColor.Undefine)
            {
                thinkBoard.Parameter.LineColor = arg.LineColor;
            }
            // 自動保存設定
            if (arg.AutoSave)
            {
                // /rec turns on both automatic recording start and automatic exit.
                thinkBoard.Parameter.AutoRecStart = true;
                thinkBoard.Parameter.AutoExit = true;
            }

            // ファイル名
            if (!string.IsNullOrEmpty(arg.SaveFileName))
            {
                string saveFileName = "";

                // The character list depends on the configured product type; see
                // getInvalidFilenameCharList.
                char[] removeChars = getInvalidFilenameCharList().ToArray();

                string removeCharEscape = "\"";
                // argのファイル名が"を含んでいれば、包括されていると判断し、包括用の"を除外する
                if (arg.SaveFileName.StartsWith(removeCharEscape) && arg.SaveFileName.EndsWith(removeCharEscape))
                {
                    // TrimStart and TrimEnd strip every leading and trailing quote, not just one
                    // pair. Two quotes on each side are both removed, and a value that is a single
                    // quote character becomes an empty string.
                    saveFileName = arg.SaveFileName.TrimStart(removeCharEscape.ToCharArray());
                    saveFileName = saveFileName.TrimEnd(removeCharEscape.ToCharArray());
                }
                else
                {
                    saveFileName = arg.SaveFileName;
                }

                // 設定した自動保存ファイル名に自動生成指示を受けた場合は、自動生成した名前で上書きする
                if (saveFileName == Common.AutoSaveFilenameString)
                {
                    // The generated name is TB_, the user name, an underscore, the date as a
                    // four-digit year and two-digit month and day, another underscore, then hour,
                    // minute and second in 24-hour form. Listed characters are then deleted from
                    // it, such as a space in the user name for either listed product type.
                    DateTime dt = DateTime.Now;
                    saveFileName = $"TB_{Environment.UserName}_{dt.Year:D4}{dt.Month:D2}{dt.Day:D2}_{dt.Hour:D2}{dt.Minute:D2}{dt.Second:D2}";
                    foreach (char c in removeChars)
                    {
                        saveFileName = saveFileName.Replace(c.ToString(), "");
                    }
                }

                // A name that still holds any listed character is dropped as a whole, leaving
                // SaveName at its TBParameter value with no message. For LSSS a name such as a.b
                // is rejected because the period is on the list.
                bool isExistsInvalidFilenameChar = false;
                foreach (char c in removeChars)
                {
                    if (saveFileName.Contains(c.ToString()))
                    {
                        isExistsInvalidFilenameChar = true;
                        break;
                    }
                }
                if (!isExistsInvalidFilenameChar)
                {
                    thinkBoard.Parameter.SaveName = saveFileName;
                }
            }

            // 録画時間
            if (arg.RecordSec > 0 && arg.RecordSec <= TBParameter.RecordSecMax)
            {
                // Only values from 1 through RecordSecMax are copied; zero, negative and larger
                // values keep the TBParameter value.
                thinkBoard.Parameter.RecordSec = arg.RecordSec;
            }

            // 背景
            thinkBoard.Parameter.GuideLine = arg.GuideLine;
        }

        /// <summary>
        /// ThinkBoardで無効なファイル名文字のリストを取得する
        /// </summary>
        /// <returns>対象文字のリスト</returns>
        private static List<char> getInvalidFilenameCharList()
        {
            // Starts from the operating system's invalid file-name characters and adds the
            // product-specific extras, skipping any already present, so the list has no
            // duplicates.
            List<char> charList = new List<char>();

            // Windowsの無効ファイル名文字を追加
            foreach (char addChar in Path.GetInvalidFileNameChars())
            {
                charList.Add(addChar);
            }

            // ThinkBoardの無効ファイル名文字を追加
            char[] addChars = null;
            // LSST additionally forbids parentheses and space; LSSS forbids the apostrophe,
            // period, comma and space. Any other product type gets only the operating-system
            // characters.
            if (Properties.Settings.Default.PRODUCT_TYPE == Common.ProductTypeLSST)
            {
                addChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '(', ')', ' ' };
            }
            else if (Properties.Settings.Default.PRODUCT_TYPE == Common.ProductTypeLSSS)
            {
                addChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '\'', '.', ',', ' ' };
            }

            if (addChars != null)
            {
                foreach (char addChar in addChars)
                {
                    if (!charList.Contains(addChar))
                    {
                        charList.Add(addChar);
                    }
                }
            }
            return charList;
        }
        #endregion
    }
}
