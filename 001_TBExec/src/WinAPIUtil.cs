/*
 * Wraps a few Win32 calls used around a launch: finding a process's parent through a Toolhelp
 * snapshot, sending minimise or restore system commands to a process's main window, and showing
 * the taskbar window. Program uses the parent lookup to find the launcher, minimises it before the
 * launch and restores it after the child exits.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace TBExec
{
    class WinAPIUtil
    {
        // メッセージID
        const int WM_SYSCOMMAND = 0x0112;
        // 渡す情報
        const int SC_MINIMIZE = 0xF020;
        /// <summary>
        /// WM_SYSCOMMAND with these codes asks a window to minimise or restore, as if the command
        /// were chosen from its system menu.
        /// </summary>
        const int SC_RESTORE = 0xF120;

        /// <summary>
        /// 指定したメッセージを送信してウィンドウを最小化する
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        private extern static int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll")]
        private static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        private static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Mirrors the Win32 PROCESSENTRY32 layout field by field; only the process ID and parent
        /// process ID are read.
        /// </summary>
        private struct PROCESSENTRY32
        {
            public int dwSize;
            public int cntUsage;
            public int th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public int th32ModuleID;
            public int cntThreads;
            public int th32ParentProcessID;
            public int pcPriClassBase;
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        }
        /// <summary>
        /// Requests a snapshot that includes all processes.
        /// </summary>
        private const uint TH32CS_SNAPPROCESS = 0x00000002;

        /// <summary>
        /// 親プロセスを取得する
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static Process GetParentProcess(Process process)
        {
            Process parentProcess = null;
            IntPtr handle = IntPtr.Zero;
            if (process == null)
            {
                return null;
            }
            try
            {
                handle = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
                if (handle != IntPtr.Zero)
                {
                    PROCESSENTRY32 pEntry;
                    pEntry = new PROCESSENTRY32();
                    // Toolhelp requires dwSize to be set to the structure size before the first
                    // call, or Process32First fails.
                    pEntry.dwSize = Marshal.SizeOf(pEntry);
                    bool hResult = Process32First(handle, ref pEntry);
                    // Walks the snapshot until the entry for the given process ID is found. If the
                    // walk ends first, hResult is false and null is returned.
                    while (hResult && pEntry.th32ProcessID != process.Id)
                    {
                        hResult = Process32Next(handle, ref pEntry);
                    }
                    if (hResult)
                    {
                        // GetProcessById throws when the parent has already exited, and the catch
                        // turns that into null.
                        parentProcess = Process.GetProcessById(pEntry.th32ParentProcessID);
                    }
                }
            }
            catch
            {
                parentProcess = null;
            }
            finally
            {
                WinAPIUtil.CloseHandle(handle);
            }
            return parentProcess;
        }


        /// <summary>
        /// ウインドウをタスクトレイに格納する
        /// </summary>
        /// <param name="p"></param>
        public static void SendMinimizeMessage(Process p)
        {
            if (p == null)
            {
                return;
            }
            IntPtr hWnd = p.MainWindowHandle;
            // A process without a main window has a zero handle, and then nothing is sent; the
            // restore method follows the same rule.
            if (hWnd != IntPtr.Zero)
            {
                SendMessage(hWnd, WM_SYSCOMMAND, SC_MINIMIZE, 0);
            }
        }

        /// <summary>
        /// ウインドウを復元する
        /// </summary>
        /// <param name="p"></param>
        public static void SendMinimizeRestoreMessage(Process p)
        {
            if (p == null)
            {
                return;
            }
            IntPtr hWnd = p.MainWindowHandle;
            if (hWnd != IntPtr.Zero)
            {
                SendMessage(hWnd, WM_SYSCOMMAND, SC_RESTORE, 0);
            }
        }


        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        const int SW_SHOW = 5;

        public static void ShowTaskBar()
        {
            // タスクバーのウインドウハンドルを取得
            IntPtr hWnd = FindWindow("Shell_TrayWnd", null);
            // If no window of that class exists, the call is skipped.
            if (hWnd != IntPtr.Zero)
            {
                // タスクバーを表示する
                ShowWindow(hWnd, SW_SHOW);
            }
        }
    }      
}
