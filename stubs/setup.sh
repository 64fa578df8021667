#!/bin/bash
# Stand-in installation of the drawing app for TBExec: builds the kernel32/User32 stand-ins, builds the
# stand-in ThinkBoardSystem.exe into an install folder with sData/, and writes that folder as
# InstallLocation of HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\ThinkBoard <edition>
# in Mono's registry.
# TB_INSTALL: install folder, TB_REGISTRY: registry folder (both default to stubs/out/...),
# TB_EDITION: LSSS (default) or LSST.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=$here/out
export TB_INSTALL=${TB_INSTALL:-$out/install} TB_EDITION=${TB_EDITION:-LSSS}
mkdir -p "$out/lib" "$TB_INSTALL/sData"
gcc -shared -fPIC -o "$out/lib/libkernel32.so" "$here/winapi/kernel32.c"
gcc -shared -fPIC -o "$out/lib/libUser32.so" "$here/winapi/user32.c"
gcc -o "$TB_INSTALL/ThinkBoardSystem.exe" "$here/ThinkBoardSystem.c"
MONO_REGISTRY_PATH=${TB_REGISTRY:-$out/registry} csharp -e '
    var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\ThinkBoard " + Environment.GetEnvironmentVariable("TB_EDITION"));
    key.SetValue("InstallLocation", Environment.GetEnvironmentVariable("TB_INSTALL"));
    key.Close();'
echo "installed in $TB_INSTALL"
