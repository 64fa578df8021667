/*
 * Holds the options for starting a drawing or recording program and turns them into one
 * space-separated command-line argument string. Callers set the properties, then call
 * GetStartupParameterString. That method checks Properties.Settings.Default.PRODUCT_TYPE: the LSST
 * type yields an empty string, and the LSSS type builds the string in studentParameterString.
 * studentParameterString emits the options in a fixed order and calls the paramString overloads to
 * turn each enum into its switch and value. Options that are empty, false, non-positive or
 * Undefine are left out completely.
 */
using System;

namespace TBExec
{
    class TBParameter
    {
        // startup mode
        public enum EnumStartupMode
        {
            Capture,     // "-cm c"
            WhiteBoard,  // "-cm w"
            BlackBoard,  // "-cm b"
            Layer,       // "-cm a"
            /// <summary>
            /// Undefine is the value the constructor sets. Every paramString overload returns an
            /// empty string for Undefine, so the option is dropped from the command line.
            /// </summary>
            Undefine
        }

        // draw line type
        public enum EnumLineType
        {
            FreeLine,       // "-ds f" 
            Marker,         // "-ds m" 
            StraightLine,   // "-ds s" 
            DoubleLine,     // "-ds d" 
            PointedLine,    // "-ds p" 
            WavyLine,       // "-ds w" 
            Circle,         // "-ds c" 
            Rectangle,      // "-ds r" 
            Undefine
        }

        // weight of line
        public enum EnumLineWeight
        {
            Thin,  // "-bs 0"
            Normal,  // "-bs 1"
            Bold,  // "-bs 2"
            Undefine
        }

        // color of line
        public enum EnumLineColor
        {
            White,  // "-cs white" 
            Black,  // "-cs black" 
            Red,  // "-cs red" 
            Pink,  // "-cs pink"
            Blue,  // "-cs blue" 
            Green,  // "-cs green" 
            Yellow,  // "-cs yellow"
            Undefine
        }

        // guide line
        public enum EnumGuideLine
        {
            Guide,  // "-rs guide"  // ガイド線
            Grid,  // "-rs grid"  // グリッド線
            Undefine
        }

        // 録画時間上限[sec](59分)
        public const int RecordSecMax = 59*60; 

        // プロパティ定義
        public string SaveName { get; set; }        // "-ras ?" : 保存名
        public bool AutoRecStart { get; set; }      // "-ars"   : 書込み検知・録画自動開始
        public EnumStartupMode StartupMode { get; set; }  // "-cm ?"  : 起動モード
        /// <summary>
        /// Limit in seconds. It is written out only when it is greater than zero, and then as
        /// minutes:seconds after "-rt".
        /// </summary>
        public int RecordSec { get; set; }          // "-rt ?"  : 録画時間上限
        public bool AutoExit { get; set; }          // "-e"     : 自動終了
        public EnumLineType LineType { get; set; }  // "-ds ?"  : 描画ラインタイプ
        public EnumLineWeight LineWeight { get; set; }  // "-bs ?"  : 線の太さ
        public EnumLineColor LineColor { get; set; }  // "-cs ?"  : 線の色
        public EnumGuideLine GuideLine { get; set; }  // "-rs ?"  : ガイド線
    
        /// <summary>
        /// Starts with every option switched off, so a new instance produces an empty parameter
        /// string until properties are set.
        /// </summary>
        public TBParameter()
        {
            //---- 初期化 ----
            SaveName = "";
            AutoRecStart = false;
            StartupMode = EnumStartupMode.Undefine;
            RecordSec = 0;
            AutoExit = false;
            LineType = EnumLineType.Undefine;
            LineWeight = EnumLineWeight.Undefine;
            LineColor = EnumLineColor.Undefine;
            GuideLine = EnumGuideLine.Undefine;
        }

        public string GetStartupParameterString()
        {
            String strParam = "";

            // For any PRODUCT_TYPE other than the two cases, no case matches, strParam keeps its
            // initial empty value, and the program starts with no arguments.
            switch (Properties.Settings.Default.PRODUCT_TYPE)
            {
                case Common.ProductTypeLSST:
                    // generalモードでは起動パラメータは使用しない
                    strParam = "";
                    break;
                case Common.ProductTypeLSSS:
                    // 学生モード（録画系起動パラメータ）を使用
                    strParam = studentParameterString();
                    break;
            }

            return strParam;
        }

        // 学生モードの起動パラメータ文字列生成
        private string studentParameterString()
        {
            string strParam = "";
            // A separator is appended after each emitted option. The final TrimEnd removes the one
            // left after the last option, and also gives an empty result when nothing was emitted.
            string strSp = " ";

            // "-ras ?" : 保存名 (有効名称指定時のみパラメータ有効) 
            if (!string.IsNullOrEmpty(SaveName))
            {
                // SaveName is inserted verbatim, with no quoting or escaping. Any spaces in it end
                // up in the argument string as they are.
                strParam += "-ras " + SaveName;
                strParam += strSp;
            }

            // "-ars" : 書込み検知・録画自動開始 
            if (AutoRecStart)
            {
                strParam += "-ars";
                strParam += strSp;
            }

            // "-cm ?" : 起動モード 
            if (StartupMode != EnumStartupMode.Undefine)
            {
                // Overload resolution on the enum type picks the "-cm" variant of paramString. The
                // Undefine check above means this call always returns a non-empty switch for
                // declared members.
                strParam += paramString(StartupMode);
                strParam += strSp;
            }

            // "-rt ?" : 録画時間上限
            if (RecordSec > 0)
            {
                // Splits the total seconds into whole minutes and the remainder. For example,
                // RecordSec 754 gives minbuf 12 and secbuf 34.
                int minbuf = RecordSec / 60;
                int secbuf = RecordSec - 60 * minbuf;
                // D2 pads each part to at least two digits, so 754 becomes "-rt 12:34" and 90
                // becomes "-rt 01:30". Minutes are not wrapped into hours, so 6000 seconds gives
                // "-rt 100:00".
                strParam += String.Format("-rt {0:D2}:{1:D2}", minbuf, secbuf);
                strParam += strSp;
            }

            // "-e" : 自動終了 
            if (AutoExit)
            {
                strParam += "-e";
                strParam += strSp;
            }

            // "-ds ?" : 描画ラインタイプ 
            if (LineType != EnumLineType.Undefine)
            {
                // The "-ds" variant. Note that letters repeat between switches, such as "c" for
                // Capture under "-cm" and "c" for Circle under "-ds", so the switch name is what
                // separates their meanings.
                strParam += paramString(LineType);
                strParam += strSp;
            }

            // "-bs ?" : 線の太さ
            if (LineWeight != EnumLineWeight.Undefine)
            {
                // The "-bs" variant, which emits a digit from 0 to 2 rather than a name.
                strParam += paramString(LineWeight);
                strParam += strSp;
            }

            // "-cs ?" : 線の色  
            if (LineColor != EnumLineColor.Undefine)
            {
                // The "-cs" variant, which emits the lowercase color name.
                strParam += paramString(LineColor);
                strParam += strSp;
            }

            // "-rs ?" : ガイド線
            if (GuideLine != EnumGuideLine.Undefine)
            {
                // The "-rs" variant, which is last in the fixed output order.
                strParam += paramString(GuideLine);
                strParam += strSp;
            }

            // 最後の空白を除外
            strParam = strParam.TrimEnd();

            // Example: with AutoRecStart true, StartupMode WhiteBoard, RecordSec 90 and LineColor
            // Red, the result is "-ars -cm w -rt 01:30 -cs red". With every property left at its
            // default, the result is "".
            return strParam;
        }

        // 起動モード用起動パラメータ文字列作成
        public static string paramString(EnumStartupMode param)
        {
            string strParam = "";
            // An Undefine value returns an empty string. A value cast from an integer outside the
            // declared members passes this check but matches no case, so the method returns "-cm "
            // with a trailing space and no mode letter. The other overloads behave the same way.
            if (param != EnumStartupMode.Undefine)
            {
                strParam = "-cm ";
                switch (param)
                {
                    case EnumStartupMode.Capture:
                        strParam += "c";
                        break;
                    case EnumStartupMode.WhiteBoard:
                        strParam += "w";
                        break;
                    case EnumStartupMode.BlackBoard:
                        strParam += "b";
                        break;
                    case EnumStartupMode.Layer:
                        strParam += "a";
                        break;
                }
            }
            return strParam;
        }


        // 描画ラインタイプ用起動パラメータ文字列作成
        public static string paramString(EnumLineType param)
        {
            string strParam = "";
            if (param != EnumLineType.Undefine)
            {
                // Each line type maps to a single letter after "-ds ", following the codes listed
                // on the enum members.
                strParam = "-ds ";
                switch (param)
                {
                    case EnumLineType.FreeLine:
                        strParam += "f";
                        break;
                    case EnumLineType.Marker:
                        strParam += "m";
                        break;
                    case EnumLineType.StraightLine:
                        strParam += "s";
                        break;
                    case EnumLineType.DoubleLine:
                        strParam += "d";
                        break;
                    case EnumLineType.PointedLine:
                        strParam += "p";
                        break;
                    case EnumLineType.WavyLine:
                        strParam += "w";
                        break;
                    case EnumLineType.Circle:
                        strParam += "c";
                        break;
                    case EnumLineType.Rectangle:
                        strParam += "r";
                        break;
                }
            }
            return strParam;
        }

        // 線の太さ用起動パラメータ文字列作成
        public static string paramString(EnumLineWeight param)
        {
            string strParam = "";
            if (param != EnumLineWeight.Undefine)
            {
                // Thin, Normal and Bold map to "0", "1" and "2", the same as their positions in
                // EnumLineWeight.
                strParam = "-bs ";
                switch (param)
                {
                    case EnumLineWeight.Thin:
                        strParam += "0";
                        break;
                    case EnumLineWeight.Normal:
                        strParam += "1";
                        break;
                    case EnumLineWeight.Bold:
                        strParam += "2";
                        break;
                }
            }
            return strParam;
        }


        // 線の色用起動パラメータ文字列作成
        public static string paramString(EnumLineColor param)
        {
            string strParam = "";
            if (param != EnumLineColor.Undefine)
            {
                // Each color becomes its lowercase English name after "-cs ". Undefine produces
                // nothing.
                strParam = "-cs ";
                switch (param)
                {
                    case EnumLineColor.White:
                        strParam += "white";
                        break;
                    case EnumLineColor.Black:
                        strParam += "black";
                        break;
                    case EnumLineColor.Red:
                        strParam += "red";
                        break;
                    case EnumLineColor.Pink:
                        strParam += "pink";
                        break;
                    case EnumLineColor.Blue:
                        strParam += "blue";
                        break;
                    case EnumLineColor.Green:
                        strParam += "green";
                        break;
                    case EnumLineColor.Yellow:
                        strParam += "yellow";
                        break;
                }
            }
            return strParam;
        }


        // ガイド線用起動パラメータ文字列作成
        public static string paramString(EnumGuideLine param)
        {
            string strParam = "";
            if (param != EnumGuideLine.Undefine)
            {
                // Guide and Grid become the words "guide" and "grid" after "-rs ".
                strParam = "-rs ";
                switch (param)
                {
                    case EnumGuideLine.Guide:
                        strParam += "guide";
                        break;
                    case EnumGuideLine.Grid:
                        strParam += "grid";
                        break;
                }
            }
            return strParam;
        }
    }
}
