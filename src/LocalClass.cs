namespace Velleno.Base
{
    /// <summary>
    /// 客户端应用程序参数类
    /// </summary>
    public class LocalClass
    {
        /// <summary>
        ///应用程序名称
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        ///应用程序版本
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        ///票证
        /// </summary>
        public string Ticket { get; set; }

        /// <summary>
        /// 保存在本机上的登陆工号
        /// </summary>
        public string AutoUserName { get; set; }

        /// <summary>
        ///当前用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 本机CPU序列号
        /// </summary>
        public string CpuId { get; set; }

        /// <summary>
        ///本机CPU数量
        /// </summary>
        public int CpuCount { get; set; }

        /// <summary>
        /// 内存大小
        /// </summary>
        public string MemorySize { get; set; }

        /// <summary>
        ///IsVip
        /// </summary>
        public bool IsVip { get; set; }


        /// <summary>
        ///is Login
        /// </summary>
        public bool IsLogin { get; set; }

        /// <summary>参数类
        /// 参数类
        /// </summary>
        /// <param name="spcClass">管理器类</param>
        public LocalClass(ServiceParametersClass spcClass)
        {
            ApplicationName = spcClass.ApplicationName;
            ApplicationVersion = spcClass.ApplicationVersion;
            Ticket = spcClass.Ticket;
            AutoUserName = spcClass.AutoUserName;
            UserName = spcClass.UserName;
            CpuId = spcClass.CpuId;
            CpuCount = spcClass.CpuCount;
            MemorySize = spcClass.MemorySize;
            IsVip = spcClass.IsVip;
            IsLogin = spcClass.IsLogin;
        }
        private static int LoadCount = 0;
    }
}
