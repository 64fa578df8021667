/*
 * Wraps Microsoft.Win32.Registry to read, write and delete a named value under a subkey of either
 * HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER. Each method maps the enum to its root key, opens or
 * creates the subkey, does one operation and closes the subkey. ThinkBoard.GetInstallDir uses the
 * string reader to find the install folder.
 */
using Microsoft.Win32;

namespace TBExec
{
    class RegistryUtil
    {
        #region enum 

        /// <summary>
        /// ベースレジストリキー
        /// </summary>
        public enum BASE_REGISTRY_KEY
        {
            /// <summary>
            /// Only these two roots are supported, and each method switches on this value to pick
            /// Registry.LocalMachine or Registry.CurrentUser.
            /// </summary>
            HKEY_LOCAL_MACHINE = 0,
            HKEY_CURRENT_USER = 1
        }

        #endregion

        #region 公開メソッド

        #region レジストリ操作

        #region 読取

        //*********************************************************************************
        //レジストリキーの値を読み取る（文字列）
        //
        // ○引き数
        //     baseKey:レジストリキー（HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER）
        //     subKey:ベースレジストリキーからの相対パス
        //     readKey:読取対象のキー名
        //
        // ○戻り値
        //     対象キーの値
        //*********************************************************************************
        public string ReadRegistryKey(BASE_REGISTRY_KEY baseKey, string subKey, string readKey)
        {
            // A missing subkey and a missing value both come back as null from the object version
            // and become an empty string here. Other value kinds go through ToString, so a DWORD
            // of 5 reads as 5 and a multi-string gives the array type name.
            string returnValue = default(string);

            // レジストリキーの値を取得
            object ret = ReadRegistryKeyAsObject(baseKey, subKey, readKey);
            if (ret == null)
            {
                returnValue = string.Empty;
            }
            else
            {
                returnValue = ret.ToString();
            }

            return returnValue;
        }

        //*********************************************************************************
        //レジストリキーの値を読み取る（オブジェクト型）
        //
        // ○引き数
        //     baseKey:レジストリキー（HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER）
        //     subKey:ベースレジストリキーからの相対パス
        //     readKey:読取対象のキー名
        //
        // ○戻り値
        //     対象キーの値（なければnull）
        //*********************************************************************************
        public object ReadRegistryKeyAsObject(BASE_REGISTRY_KEY baseKey, string subKey, string readKey)
        {
            object readKeyValue = null;
            RegistryKey regKey = null;
            switch (baseKey)
            {
                case BASE_REGISTRY_KEY.HKEY_LOCAL_MACHINE:
                    regKey = Registry.LocalMachine;
                    break;
                case BASE_REGISTRY_KEY.HKEY_CURRENT_USER:
                    regKey = Registry.CurrentUser;
                    break;
            }

            // OpenSubKey opens read-only and returns null when the subkey does not exist, and then
            // null is returned without reading. GetValue also returns null when the value name is
            // absent.
            regKey = regKey.OpenSubKey(subKey);
            if (regKey != null)
            {
                readKeyValue = regKey.GetValue(readKey);
                regKey.Close();
            }
            return readKeyValue;
        }

        #endregion

        #region 書込
        /// <summary>
        /// レジストリキーの値を設定する
        /// </summary>
        /// <param name="baseKey">レジストリキー（HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER）</param>
        /// <param name="subKey">ベースレジストリキーからの相対パス</param>
        /// <param name="setKey">設定対象のキー名</param>
        /// <param name="setValue">設定値（文字列）</param>
        public void SetRegistryKey(BASE_REGISTRY_KEY baseKey, string subKey, string setKey, string setValue)
        {
            SetRegistryKey(baseKey, subKey, setKey, setValue, RegistryValueKind.String);
        }

        /// <summary>
        /// レジストリキーの値を設定する
        /// </summary>
        /// <param name="baseKey">レジストリキー（HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER）</param>
        /// <param name="subKey">ベースレジストリキーからの相対パス</param>
        /// <param name="setKey">設定対象のキー名</param>
        /// <param name="setValue">設定値（オブジェクト型）</param>
        /// <param name="RegistryValueKind">レジストリキーのタイプ</param>
        public void SetRegistryKey(BASE_REGISTRY_KEY baseKey, string subKey, string setKey, object setValue, RegistryValueKind RegistryValueKind)
        {
            RegistryKey regKey = null;
            switch (baseKey)
            {
                case BASE_REGISTRY_KEY.HKEY_LOCAL_MACHINE:
                    regKey = Registry.LocalMachine;
                    break;
                case BASE_REGISTRY_KEY.HKEY_CURRENT_USER:
                    regKey = Registry.CurrentUser;
                    break;
            }

            // CreateSubKey opens the subkey for writing and creates any missing part of the path,
            // so the write does not depend on the key already existing. Failures such as missing
            // write permission propagate to the caller.
            regKey = regKey.CreateSubKey(subKey);
            // 引数で設定値にnullが入っても、一応""で処理するように
            if (setValue == null)
            {
                // Turning null into an empty string means SetValue never receives null.
                setValue = "";
            }
            regKey.SetValue(setKey, setValue, RegistryValueKind);
            regKey.Close();
        }
        #endregion

        #region 削除
        /// <summary>
        /// レジストリキーの値を削除する
        /// </summary>
        /// <param name="baseKey">レジストリキー（HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER）</param>
        /// <param name="subKey">ベースレジストリキーからの相対パス</param>
        /// <param name="deleteKey">削除対象のキー名</param>
        public void DeleteRegistryKey(BASE_REGISTRY_KEY baseKey, string subKey, string deleteKey)
        {
            RegistryKey regKey = null;
            switch (baseKey)
            {
                case BASE_REGISTRY_KEY.HKEY_LOCAL_MACHINE:
                    regKey = Registry.LocalMachine;
                    break;
                case BASE_REGISTRY_KEY.HKEY_CURRENT_USER:
                    regKey = Registry.CurrentUser;
                    break;
            }
            // The second argument opens the subkey writable, which DeleteValue needs; a missing
            // subkey means there is nothing to delete.
            regKey = regKey.OpenSubKey(subKey, true);
            if (regKey != null)
            {
                // Passing false turns a missing value into a no-op instead of an exception.
                regKey.DeleteValue(deleteKey, false);
                regKey.Close();
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
