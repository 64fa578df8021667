/*
 * Turns command-line arguments of the form /name or /name=value into typed settings that Program
 * passes on to the launch. Every property first gets a neutral default: Invalid mode, Undefine
 * enums, empty strings, false flags and zero time. Each argument is then split on '=' and matched
 * by exact, case-sensitive name. Unknown names are skipped, bad values fall back to a default or
 * are ignored, and a later argument overrides an earlier one of the same name.
 */
using System;

namespace TBExec
{
    class ProgramArgument
    {
        #region プロパティ

        public EnumExecMode Mode { get; set; }
        public bool AutoSave { get; set; }
        public string SaveFolderPath { get; set; }
        public string SaveFileName { get; set; }
        /// <summary>
        /// ThinkBoardランチャーを非表示にするか
        /// </summary>
        public bool HideLauncher { get; set; }
        public TBParameter.EnumLineType LineType { get; set; }
        public TBParameter.EnumLineWeight LineWeight { get; set; }
        public TBParameter.EnumLineColor LineColor { get; set; }
        public TBParameter.EnumGuideLine GuideLine { get; set; }
        public int RecordSec { get; set; }
        
        #endregion
        
        #region 列挙体

        /// <summary>
        /// 実行モードの状態
        /// </summary>
        public enum EnumExecMode
        {
            /// <summary>
            /// Exec is 0 and the values follow in order. This matters because Enum.Parse also
            /// accepts numbers, so /mode=1 yields Capture.
            /// </summary>
            Exec,
            Capture,
            WhiteBoard,
            BlackBoard,
            Layer,
            OpenFolder,
            /// <summary>
            /// Invalid is both the initial mode and the result of a failed parse, and Program does
            /// nothing for it.
            /// </summary>
            Invalid
        }

        #endregion

        #region フィールド
        
        /// <summary>
        /// マイドキュメントを表す文字列
        /// </summary>
        public const string MyDocumentFoderString = "$MY_DOCUMENT_FOLDER$";

        /// <summary>
        /// デスクトップを表す文字列
        /// </summary>
        public const string DesktopFoderString = "$DESKTOP_FOLDER$";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgramArgument()
        {
            // The parameterless form only applies the defaults.
            initDefault();

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args"></param>
        public ProgramArgument(string[] args)
        {
            initDefault();
            // A null array leaves every default in place.
            if (args == null)
            {
                return;
            }

            foreach (string arg in args)
            {
                // Everything after a second '=' is lost, so /mode=Layer=x keeps only Layer as
                // tmpArg[1]. /path, /file and /time instead skip such arguments because they
                // require exactly two parts.
                string[] tmpArg = arg.Split('=');
                
                switch (tmpArg[0])
                {
                    case "/mode":
                        try
                        {
                            // Enum.Parse is case-sensitive here, so /mode=layer fails, and a
                            // missing value throws IndexOutOfRangeException; both end as Invalid.
                            // A number outside the enum, such as 99, parses without error into a
                            // value Program does not handle.
                            Mode = (EnumExecMode)Enum.Parse(typeof(EnumExecMode), tmpArg[1]);
                        }
                        catch
                        {
                            Mode = EnumExecMode.Invalid;
                        }
                        break;

                    case "/rec":
                        // 実行引数で"/rec=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length == 1)
                        {
                            // Only the bare flag counts; /rec=anything is skipped and AutoSave
                            // keeps its value.
                            AutoSave = true;
                        }
                        break;

                    case "/path":
                        // 実行引数で"/rec=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length != 2)
                        {
                            break;
                        }
                        SaveFolderPath = tmpArg[1];
                        break;

                    case "/file":
                        // 実行引数で"/rec=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length != 2)
                        {
                            break;
                        }
                        SaveFileName = tmpArg[1];
                        break;

                    case "/line":
                        try
                        {
                            // Same parsing rules as /mode, with Undefine as the fallback, which
                            // thinkBoardParamInit treats as no override.
                            LineType = (TBParameter.EnumLineType)Enum.Parse(typeof(TBParameter.EnumLineType), tmpArg[1]);
                        }
                        catch
                        {
                            LineType = TBParameter.EnumLineType.Undefine;
                        }
                        break;

                    case "/weight":
                        try
                        {
                            LineWeight = (TBParameter.EnumLineWeight)Enum.Parse(typeof(TBParameter.EnumLineWeight), tmpArg[1]);
                        }
                        catch
                        {
                            LineWeight = TBParameter.EnumLineWeight.Undefine;
                        }
                        break;

                    case "/color":
                        try
                        {
                            LineColor = (TBParameter.EnumLineColor)Enum.Parse(typeof(TBParameter.EnumLineColor), tmpArg[1]);
                        }
                        catch
                        {
                            LineColor = TBParameter.EnumLineColor.Undefine;
                        }
                        break;

                    case "/grid":
                        // 実行引数で"/grid=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length != 1)
                        {
                            break;
                        }
                        // /grid and /guide both write GuideLine, so whichever comes last wins.
                        GuideLine = TBParameter.EnumGuideLine.Grid;
                        break;

                    case "/guide":
                        // 実行引数で"/guide=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length != 1)
                        {
                            break;
                        }
                        GuideLine = TBParameter.EnumGuideLine.Guide;
                        break;

                    case "/time":
                        // 実行引数で"/time=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length != 2)
                        {
                            break;
                        }
                        int tmpRecordSec = 0;
                        // Zero and negative numbers parse and are stored; thinkBoardParamInit
                        // later ignores anything outside 1 to RecordSecMax. Non-numeric text keeps
                        // the previous value.
                        if (Int32.TryParse(tmpArg[1], out tmpRecordSec))
                        {
                            RecordSec = tmpRecordSec;
                        }
                        break;

                    case "/hideAppBox":
                        // 実行引数で"/hideAppBox=abc" など不正な形式で入ってきたことを無視する
                        if (tmpArg.Length == 1)
                        {
                            HideLauncher = true;
                        }
                        break;
                    default:
                        // 引数に解析できない文字列が入っていたときは、とりあえず無視してスルーしてしまう
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets the values the rest of the program treats as not given, and both constructors call
        /// it before parsing.
        /// </summary>
        private void initDefault()
        {
            Mode = EnumExecMode.Invalid;
            AutoSave = false;
            SaveFolderPath = "";
            SaveFileName = "";
            HideLauncher = false;
            LineType = TBParameter.EnumLineType.Undefine;
            LineWeight = TBParameter.EnumLineWeight.Undefine;
            LineColor = TBParameter.EnumLineColor.Undefine;
            GuideLine = TBParameter.EnumGuideLine.Undefine;
            RecordSec = 0;
        }
    }
}
