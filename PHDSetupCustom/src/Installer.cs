/*
 * Runs as an installer custom action that, once the install is committed, reads the IIS version
 * from the registry and launches one of two setup programs from the install target directory.
 * Commit calls GetIISVersion, which opens HKLM SOFTWARE\Microsoft\InetStp through
 * GetLocalMachineKey and maps its MajorVersion and MinorVersion values to an IISVersion.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace PHDSetupCustom
{
    /// <summary>
    /// Commit compares these members only by name, never by their numeric values.
    /// </summary>
    public enum IISVersion
    {
        /// <summary>
        /// IIS7
        /// </summary>
        IIS7 = 0,
        /// <summary>
        /// IIS6
        /// </summary>
        IIS6,
        /// <summary>
        /// IIS5.1
        /// </summary>
        IIS51,
        /// <summary>
        /// IIS5
        /// </summary>
        IIS5,
        /// <summary>
        /// IIS4
        /// </summary>
        IIS4,
        /// <summary>
        /// 未知版本
        /// </summary>
        Unknown,
        /// <summary>
        /// 未安装
        /// </summary>
        None
    }

    /// <summary>
    /// RunInstaller(true) lets the installer tooling find this class and run it as a custom action.
    /// </summary>
    [RunInstaller(true)]
    public class PHDSetupCustom : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;

        public PHDSetupCustom()
        {
            InitializeComponent();
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            // The base commit runs before the external setup program is started.
            base.Commit(savedState);

            // IIS7 and Unknown (any major version other than 4 to 7, such as 10) go to the IIS7
            // setup; everything else, including None when the registry key is absent, goes to the
            // IIS6 setup.
            IISVersion iisVersion = GetIISVersion();

            if (IISVersion.IIS7 == iisVersion || IISVersion.Unknown == iisVersion)
            {
                // TARGETDIR must be passed to the custom action, because a missing parameter makes
                // ToString fail on null. Process.Start returns without waiting for the program to
                // finish.
                Process.Start(Path.Combine(Context.Parameters["TARGETDIR"].ToString(), "setup/iis7setup.exe"));
                return;
            }
            
            Process.Start(Path.Combine(Context.Parameters["TARGETDIR"].ToString(), "setup/iis6setup.exe"));
        }

        /// <summary>
        /// 获取指定子key的LocalMachine的key
        /// </summary>
        /// <param name="subkey">子key名字</param>
        /// <returns>子key对象，如果没有返回null</returns>
        private RegistryKey GetLocalMachineKey(string subkey)
        {
            RegistryKey key = null;

            try
            {
                // OpenSubKey returns null for a missing key, and the catch turns any thrown error
                // into null too, so callers can't tell the two cases apart.
                key = Registry.LocalMachine.OpenSubKey(subkey);
            }
            catch
            {
                return null;
            }

            return key;
        }

        /// <summary>
        /// 获取IIS版本信息
        /// </summary>
        /// <returns>IIS版本</returns>
        private IISVersion GetIISVersion()
        {
            RegistryKey key = GetLocalMachineKey("SOFTWARE\\Microsoft\\InetStp");

            if (null == key)
            {
                return IISVersion.None;
            }

            object majorVersionObj = key.GetValue("MajorVersion");

            // The values must be stored as DWORDs, which box as int. A string value falls through
            // to Unknown.
            if (majorVersionObj is int)
            {
                int majorVersion = (int)majorVersionObj;
                if (4 == majorVersion)
                {
                    return IISVersion.IIS4;
                }

                if (5 == majorVersion)
                {
                    // For example, Major 5 with Minor 1 gives IIS51, while Minor 2 reaches
                    // Unknown.
                    majorVersionObj = key.GetValue("MinorVersion");

                    if (majorVersionObj is int)
                    {
                        int minorVersion = (int)majorVersionObj;
                        if (0 == minorVersion)
                        {
                            return IISVersion.IIS5;
                        }

                        if (1 == minorVersion)
                        {
                            return IISVersion.IIS51;
                        }
                    }
                }
                else if (6 == majorVersion)
                {
                    return IISVersion.IIS6;
                }
                else if (7 == majorVersion)
                {
                    return IISVersion.IIS7;
                }
            }

            return IISVersion.Unknown;
        }

        /// <summary>
        /// 清除使用过的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
