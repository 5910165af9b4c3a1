/*
 * Exposes facts about the running process, the current user, the root assembly and the platform as
 * static properties. Several of these values are computed on first read, cached in static fields
 * and kept for the life of the process. RootAssembly is the hub that the other members read
 * through: the file time, the version info, the product name and version, the debug checks and the
 * log header all depend on it. Whatever fallback it resolves to on first read therefore decides
 * what all of them report. Most getters catch exceptions and return an empty string, null or
 * DateTime.MaxValue instead, and the two text builders write the exception message in place of any
 * value that fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Security.Principal;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// 提供一些与运行时相关的共用属性
    /// </summary>
    public static class RuntimeWrapper
    {
        /// <summary>
        /// Cached by the RootAssembly getter; null means it has not been resolved yet, and once set
        /// it is never replaced.
        /// </summary>
        private static Assembly s_RootAssembly = null;
        /// <summary>
        /// Stays null until a lookup succeeds, because a failed lookup returns null without storing
        /// anything, so the next read tries again.
        /// </summary>
        private static FileVersionInfo s_RootAssemblyVersionInfo = null;

        /// <summary>
        /// A null or empty value means the name has not been read yet.
        /// </summary>
        private static string s_CurrentProcessName = null;

        /// <summary>
        /// Holds -1 as an "unset" marker; the getter treats any value below 1 as unset.
        /// </summary>
        private static int s_CurrentProcessId = -1;
        /// <summary>
        /// Read once, when the type is initialized, and not re-read afterwards.
        /// </summary>
        private static string s_ApplicationRootPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 获取应用程序根路径
        /// </summary>
        public static string ApplicationRootPath
        {
            get 
            {
                return s_ApplicationRootPath;
            }
        }

        /// <summary>
        /// 返回当前进程的ID
        /// </summary>
        public static int CurrentProcessId
        {
            get
            {
                // A real id here is at least 1, so the -1 start value triggers one Process lookup
                // and later reads return the cached id.
                if (s_CurrentProcessId < 1)
                {
                    s_CurrentProcessId = Process.GetCurrentProcess().Id;
                }

                return s_CurrentProcessId;
            }
        }
        
        /// <summary>
        /// 返回当前进程的名称
        /// </summary>
        public static string CurrentProcessName
        {
            get
            {
                // An empty name is treated the same as null, so it would be looked up again on the
                // next read.
                if (String.IsNullOrEmpty(s_CurrentProcessName))
                {
                    s_CurrentProcessName = Process.GetCurrentProcess().ProcessName;
                }

                return s_CurrentProcessName;
            }
        }

        /// <summary>
        /// 当前进程的短名称
        /// </summary>
        public static string CurrentProcessShortName
        {
            get
            {
                // 去掉文件扩展名
                return StringHelper.LeftOf(CurrentProcessName, '.');
            }
        }

        /// <summary>
        /// 默认日志文件的绝对路径
        /// </summary>
        /// <remarks>
        /// 日志文件中记录了进程或应用程序相关的一些环境信息
        /// </remarks>
        public static string DefaultLogFileFullPath
        {
            get
            {
                // Example: a process named Client gives
                // <ApplicationData>\VALNEVIK\Client\Client.log. The path is rebuilt on every read.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // The full process name is used for both the folder and the file, not the short
                // name.
                string procName = CurrentProcessName;

                string logFileName = String.Format("{0}.log", procName);

                return FileSysUtility.Combine(
                    path,
                    "VALNEVIK",
                    procName,
                    logFileName
                    );
            }
        }

        /// <summary>
        /// 返回当前用户的.NET操作系统用户身份标识
        /// </summary>
        /// <remarks>
        /// .NET操作系统用户身份标识由域名和用户名组成，i.e. DOMAIN\USER
        /// </remarks>
        public static string CurrentEnvironmentIdentity
        {
            get
            {
                // Any exception while reading the domain or user name yields an empty string,
                // which UserIdentity treats as "no value".
                try
                {
                    return String.Format(
                        "{0}\\{1}",
                        Environment.UserDomainName,
                        Environment.UserName
                        );
                }
                catch
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// 返回当前用户的Windows身份标识
        /// </summary>
        public static string CurrentWindowsIdentity
        {
            get
            {
                try
                {
                    return WindowsIdentity.GetCurrent().Name;
                }
                catch
                {
                    return String.Empty;
                }
            }
        }


        /// <summary>
        /// 返回最适合于识别当前用户的用户标识字符串
        /// </summary>
        /// <remarks>
        /// 当前用户或者属于Active Directory或者属于独立的本地机域，
        /// 如果是Active Directory域的成员，将返回Windows身份标识，
        /// 否则，将返回一个.NET操作系统用户身份标识
        /// .NET操作系统用户身份标识由域名和用户名组成，i.e. DOMAIN\USER
        /// </remarks>
        public static string UserIdentity
        {
            get
            {
                // The Windows identity is tried first, and the environment-built form is used only
                // when that comes back empty. If both are empty, the result is an empty string.
                string identity = CurrentWindowsIdentity;

                if (String.IsNullOrEmpty(identity))
                {
                    identity = CurrentEnvironmentIdentity;
                }

                return identity;
            }
        }

        /// <summary>
        /// 获取根程序集
        /// </summary>
        public static Assembly RootAssembly
        {
            get
            {
                if (s_RootAssembly == null)
                {
                    s_RootAssembly = Assembly.GetEntryAssembly();

                    // When there is no entry assembly, the fallback is the assembly of whichever
                    // method first reads RootAssembly. If that read comes through another property
                    // of this class, the result is this class's own assembly, and that value stays
                    // cached.
                    if (s_RootAssembly == null)
                    {
                        // 在控制台应用程序中这个方法会返回Null
                        s_RootAssembly = Assembly.GetCallingAssembly();
                    }
                }

                return s_RootAssembly;
            }
        }

        /// <summary>
        /// 获取根程序集文件物理保存日期
        /// </summary>
        /// <list type="bullet">
        /// <item>
        /// <description>编写脚本时，往往需要校验已经运行的进程或者应用程序是否需要重写启动。通过比对程序集文件的保存日期，是一种可以尝试的检测方式。</description>
        /// </item>
        /// </list>
        public static DateTime RootAssemblyFileTime
        {
            get
            {
                try
                {
                    // Any failure here, including an unreadable Location, goes to the catch block.
                    return File.GetLastWriteTime(RootAssembly.Location);
                }
                catch
                {
                    // DateTime.MaxValue marks a failure; it compares as later than any real file
                    // time.
                    return DateTime.MaxValue;
                }
            }
        }

        /// <summary>
        /// 获取根程序集的版本信息
        /// </summary>
        public static FileVersionInfo RootAssemblyVersionInfo
        {
            get
            {
                try
                {
                    // The lookup result is stored only on success; an exception returns null and
                    // leaves the cache empty.
                    if (s_RootAssemblyVersionInfo == null)
                    {
                        s_RootAssemblyVersionInfo = FileVersionInfo.GetVersionInfo(RootAssembly.Location);
                    }

                    return s_RootAssemblyVersionInfo;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取当前CLR运行平台
        /// </summary>
        public static string Platform
        {
            get
            {
                // This reports the bitness of the process, not of the OS: a 32-bit process on
                // 64-bit Windows has a size of 4 and reports "Win32".
                switch (IntPtr.Size)
                {
                    case 4:
                        // 32位
                        return "Win32";

                    case 8:
                        // 64位
                        return "Win64";

                    default:
                        // 未知平台
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// 获取产品名
        /// </summary>
        public static string ProductName
        {
            get
            {
                // The first successful read caches the version info, so the second access on the
                // next line does not repeat the file lookup.
                if (RootAssemblyVersionInfo != null)
                {
                    return RootAssemblyVersionInfo.ProductName;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// 获取产品版本
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                if (RootAssemblyVersionInfo != null)
                {
                    return RootAssemblyVersionInfo.ProductVersion;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// 当前是否是调试模式
        /// </summary>
        public static bool IsDebugBuild
        {
            get
            {
                bool isDebugBuild = false;

                if (RootAssembly != null)
                {
                    // An assembly that carries no DebuggableAttribute counts as not being a debug
                    // build.
                    DebuggableAttribute debuggableAttr = Attribute.GetCustomAttribute(RootAssembly, typeof(DebuggableAttribute)) as DebuggableAttribute;
                    if (debuggableAttr != null)
                    {
                        // Either flag is enough to count as debug: JIT optimization disabled, or
                        // JIT tracking enabled.
                        isDebugBuild = debuggableAttr.IsJITOptimizerDisabled || debuggableAttr.IsJITTrackingEnabled;
                    }
                }

                return isDebugBuild;
            }
        }

        /// <summary>
        /// 程序是否是 Debug 构建，而且Debug的代码在开发机器 Debug 构建 Bin 目录中执行 
        /// </summary>
        /// <remarks>
        /// Debug 构建 Bin 目录应该为 client\clientFramework\bin\debug\
        /// </remarks>
        public static bool IsDebuggingByDeveloper
        {
            get
            {
                bool isDeveloperDebug = false;
 
                // EndsWith here ignores case, as Windows paths do, and includes the trailing
                // backslash.
                if (ApplicationRootPath.EndsWith("ClientFrameWork\\bin\\Debug\\", StringComparison.OrdinalIgnoreCase))
                {
                    // Both conditions must hold: the base directory must match the developer bin
                    // path, and the root assembly must be a debug build.
                    isDeveloperDebug = IsDebugBuild;
                }

                return isDeveloperDebug;
            }
        }

        /// <summary>
        /// 获取程序集的版本信息
        /// </summary>
        /// <param name="assembly">要获取版本信息的程序集</param>
        /// <returns>程序集的版本信息</returns>
        public static FileVersionInfo GetAssemblyVersionInfo(Assembly assembly)
        {
            // A null argument is rejected up front with the parameter name, before Location is
            // dereferenced.
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            return FileVersionInfo.GetVersionInfo(assembly.Location);
        }

        /// <summary>
        /// 获取程序集文件版本
        /// </summary>
        /// <param name="assembly">要获取版本信息的程序集</param>
        /// <returns>程序集文件版本</returns>
        public static string GetAssemblyFileVersion(Assembly assembly)
        {
            FileVersionInfo versionInfo = GetAssemblyVersionInfo(assembly);
            // Unlike the cached getters, this method catches nothing, so any exception from the
            // version lookup reaches the caller.
            return versionInfo.FileVersion;
        }

        /// <summary>
        /// 获取内存占用情况
        /// </summary>
        /// <returns>内存占用情况</returns>
        public static string GetMemoryUsageInfo()
        {
            StringBuilder sb = new StringBuilder();

            // 获取当前进程占用的内存
            sb.Append("Working Set Memory:    ");
            try
            {
                // The division is integer division and truncates, for example 52,430,000 bytes /
                // 1024 = 51201KB.
                sb.Append(String.Format("{0}KB", Environment.WorkingSet/1024L));
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            // 获取CLR的托管内存堆大小
            sb.Append("GC Heap Memory:        ");
            try
            {
                // Passing false means no collection is forced first, so the figure can include
                // garbage that has not been collected yet.
                sb.Append(String.Format("{0}KB", GC.GetTotalMemory(false) / 1024L));
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            // The result is two lines, each ending in a newline.
            return sb.ToString();
        }

        /// <summary>
        /// 返回一个默认生成的日志文件头
        /// </summary>
        /// <returns>默认日志文件头</returns>
        /// <remarks>
        /// 框架的日志(Trace)服务创建新日志文件时会记录该日志文件的头信息
        /// </remarks>
        public static string GetDefaultLogFileHeader()
        {
            // Layout: five process and assembly lines, a blank line, then machine, OS, .NET and
            // culture lines. Optional boot mode, terminal session and bitness lines follow, each
            // beginning with its own newline, and one final newline closes the header.
            StringBuilder sb = new StringBuilder();

            // 日志文件的头包含了当前进程的有关信息
            sb.Append("Application Domain:    ");
            try
            {
                sb.Append(AppDomain.CurrentDomain.FriendlyName);
            }
            catch (Exception ex)
            {
                 sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Assembly Codebase:     ");
            try
            {
                sb.Append(RootAssembly.CodeBase);
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Assembly Full Name:    ");
            try
            {
                sb.Append(RootAssembly.FullName);
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Assembly Version:      ");
            try
            {
                // This is the assembly identity version, which can differ from the file or product
                // version read through FileVersionInfo.
                sb.Append(RootAssembly.GetName().Version.ToString());
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Assembly File Date:    ");
            try
            {
                // RootAssemblyFileTime already catches its own errors, so a failed lookup appears
                // here as DateTime.MaxValue rather than as a message.
                sb.Append(RootAssemblyFileTime.ToString());
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            // A blank line separates the assembly block from the machine block.
            sb.Append(Environment.NewLine);

            sb.Append("Machine Name:          ");
            try
            {
                sb.Append(Environment.MachineName);
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("OS Version:            ");
            try
            {
                sb.Append(Environment.OSVersion.ToString());
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append(".NET Version:          ");
            try
            {
                sb.Append(Environment.Version.ToString());
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Current UI Culture:    ");
            try
            {
                // No newline follows the culture value, because each optional line below starts
                // with its own newline and the final Append closes the last line.
                sb.Append(ResourceService.LanguageCountry);
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }
            try
            {
                // Only a boot mode other than Normal is written.
                if (SystemInformation.BootMode != BootMode.Normal)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append("Boot Mode:             " + SystemInformation.BootMode);
                }
            }
            catch (Exception ex)
            {
                sb.Append(Environment.NewLine);
                sb.Append(ex.Message);
            }
            try
            {
                if (SystemInformation.TerminalServerSession)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append("Running in Terminal Server Session");
                }
            }
            catch (Exception ex)
            {
                sb.Append(Environment.NewLine);
                sb.Append(ex.Message);
            }
            try
            {
                // A 32-bit process adds no line; for a 64-bit process, 8 * 8 gives "Running as 64
                // bit process".
                if (IntPtr.Size != 4)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(String.Format("Running as {0} bit process", IntPtr.Size * 8));
                }
            }
            catch (Exception ex)
            {
                sb.Append(Environment.NewLine);
                sb.Append(ex.Message);
            }

            // Ends whichever line came last: the culture line, or the last optional line that was
            // written.
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }
}
