namespace Velleno.Base
{
    /// <summary>
    /// 全局的数据结构 (兼顾 Web &amp; Win )
    /// </summary>
    public struct VellenoSystemCommonClass
    {
        /// <summary>
        /// 应用程序名称
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// 服务器名
        /// </summary>
        public string WcfServiceUrl { get; set; }

        /// <summary>
        /// 插件服务器名
        /// </summary>
        public string PluginsServerUrl { get; set; }
        /// <summary>
        /// 报表服务器名
        /// </summary>
        public string ReportServerUrl { get; set; }

        /// <summary>
        /// 图片服务器名
        /// </summary>
        public string PictureServerUrl { get; set; }

        /// <summary>
        /// 文档服务器名
        /// </summary>
        public string DocumentServerUrl { get; set; }

        /// <summary>
        /// 文件上传路径
        /// </summary>
        public string FileUploadPath;

        /// <summary>
        /// 票证
        /// </summary>
        public string Ticket { get; set; }

        /// <summary>
        /// 语言版本
        /// </summary>
        public string LanguageId { get; set; }

        /// <summary>
        /// 传递的参数
        /// </summary>
        public string ParameterString { get; set; }

        /// <summary>
        /// 当前的zpl
        /// </summary>
        public string ZplString { get; set; }

        /// <summary>
        /// 插件中断的会话状态
        /// </summary>
        public string PluginSession { get; set; }

        /// <summary>
        /// 当前用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 当前用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 资源名
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// 插件名称
        /// </summary>
        public string PlugInName { get; set; }

        /// <summary>
        /// 插件命令
        /// </summary>
        public string PluginCommand { get; set; }

        /// <summary>
        /// 权限字符串
        /// </summary>
        public string RightString { get; set; }

        /// <summary>
        /// 父ID
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public string Pkid { get; set; }

        /// <summary>
        /// 原始对象主键
        /// </summary>
        public string SourcePKId { get; set; }

        /// <summary>
        /// 语音提示
        /// </summary>
        public bool IsSpeech { get; set; }

        /// <summary>
        /// 是否退出
        /// </summary>
        public bool IsExitQuery { get; set; }

        /// <summary>
        /// 是否刷新标签页
        /// </summary>
        public bool IsRefreshTab { get; set; }


        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string DbConnonString { get; set; }

        /// <summary>
        /// 数据库名
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public string DatabasePassword { get; set; }

        /// <summary>
        /// 服务器名
        /// </summary>
        public string DatabaseServer { get; set; }

        /// <summary>
        /// 数据库用户
        /// </summary>
        public string DatabaseUser { get; set; }

    }
}
