/*
 * Starts the web application by loading settings into the shared static HttpRuntime properties,
 * and logs application stop and unhandled request errors. Start loads the kernel config first,
 * because ConfigLoader and VersionLoader both read HttpRuntime.KernelConfig. It then fills the
 * log, server, client and authentication settings, then the version info. Any exception stops the
 * remaining steps and is only reported, never rethrown.
 */
using System;
using System.Web;
using AnalyzerMobile.Web.Configuration;

using AnalyzerMobile.Authentication;
using AnalyzerMobile.Web.Configuration.HttpHandle;
using System.Runtime.CompilerServices;

namespace AnalyzerMobile.Web.Initialization
{
    public class AppInitiator
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            try
            {
                // Must run first: the two loaders that follow are built from
                // HttpRuntime.KernelConfig.
                LoadKernelConfig();
                LoadSystemConfig();
                // The completion log line below reads HttpRuntime.SystemInfo, so this step must
                // succeed before it.
                LoadVersionInfo();
                LoadCustomConfig();

                // 系统加载完成后输出日志
                HttpRuntime.Log.Info(String.Format("系统启动完成(Version:{0})", HttpRuntime.SystemInfo.VersionInfo.Version));
            }
            catch (Exception e)
            {
                // 发生错误后如果已加载日志模块则输出，否则使用标准输出
                if (HttpRuntime.Log != null && HttpRuntime.Log.IsLoggerRegistered(LogTarget.Module))
                    HttpRuntime.Log.Error("系统启动错误:" + e.Message);
                else
                    Console.WriteLine("系统启动错误:" + e.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void End()
        {
            // Relies on Start having assigned HttpRuntime.Log.
            HttpRuntime.Log.Info("系统停止运行");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error()
        {
            // GetLastError returns the exception raised while handling the current request, so
            // this needs HttpContext.Current.
            Exception e = HttpContext.Current.Server.GetLastError();
            HttpRuntime.Log.Error("Http Fatal Error:" + e.Message);    
        }

        /// <summary>
        /// 加载基础配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadKernelConfig()
        {
            // MapPath resolves the file name against the current request's path, so a request
            // context must exist here.
            HttpRuntime.KernelConfig = new KernelConfig(HttpContext.Current.Server.MapPath("KernelConfig.xml"));
        }

        /// <summary>
        /// 加载系统配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadSystemConfig()
        {
            ConfigLoader loader = new ConfigLoader(HttpRuntime.KernelConfig);

            // 加载日志系统
            HttpRuntime.Log = loader.LoadLogSetting();

            // 加载数据库连接配置
            loader.LoadDbConnSetting();

            // 加载服务器配置
            HttpRuntime.Server = loader.LoadServerSetting();

            // 加载客户端配置
            HttpRuntime.Client = loader.LoadClientSetting();

            // 加载认证配置
            HttpRuntime.Authentication = loader.LoadAuthenticationSetting();
            // Built from the setting loaded just above, so the two assignments must stay in this
            // order.
            HttpRuntime.AuthenticationAdapter = LoadAuthenticationAdapter(HttpRuntime.Authentication);

            // 加载自定义配置
            loader.LoadCustomSetting();
        }

        /// <summary>
        /// 加载版本信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadVersionInfo()
        {
            HttpRuntime.SystemInfo = new VersionLoader(HttpRuntime.KernelConfig).LoadVersionInfo();
        }

        /// <summary>
        /// 加载自定义配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadCustomConfig()
        {
        }


        /// <summary>
        /// 加载身份认证插件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IAuthenticationAdapter LoadAuthenticationAdapter(AuthenticationSetting authSetting)
        {
            return null;
        }
    }
}
