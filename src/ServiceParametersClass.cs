using System;

namespace Velleno.Base
{
    /// <summary>
    /// 服务器端参数类
    /// </summary>
    public class ServiceParametersClass
    {
        /// <summary>
        /// 程序名称
        /// </summary>
        public string ApplicationName { get; private set; }


        /// <summary>
        /// 程序版本
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// 信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 票证
        /// </summary>
        public string Ticket { get; set; }

        /// <summary>
        /// 帐号保持
        /// </summary>
        public string AutoUserName { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 用户GuId
        /// </summary>
        public string UserGuId { get; set; }

        /// <summary>
        /// 登陆密码
        /// </summary>
        public string Pwd { get; set; }

        /// <summary>
        /// 第二次输入口令
        /// </summary>
        public string Pwd1 { get; set; }

        /// <summary>
        /// 原始密码
        /// </summary>
        public string OldPwd { get; set; }

        /// <summary>
        /// 本机CPU序列号
        /// </summary>
        public string CpuId { get; set; }

         /// <summary>
        ///本机CPU数量
        /// </summary>
        public int CpuCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>
        /// 内存大小
        /// </summary>
        public string MemorySize { get; set; }

        /// <summary>
        /// VIP
        /// </summary>
        public bool IsVip { get; set; }

        /// <summary>
        /// 是否登陆
        /// </summary>
        public bool IsLogin { get; set; }

        /// <summary>参数类
        /// 参数类
        /// </summary>
        /// <param name="applicationName">程序名称</param>
        /// <param name="applicationVersion">程序版本</param>
        public ServiceParametersClass(string applicationName,string applicationVersion)//公有构造函数
        {
            ApplicationName = applicationName;//为成员赋值
            ApplicationVersion = applicationVersion;
        }
    }
}
