namespace Velleno.Base
{
    /// <summary>
    /// 事件日志类型: WriteToEventLog 把 (int) 值交给客户端, 代码 "1".."6" 依次对应
    /// </summary>
    public enum EventLogType
    {
        Normal = 1,
        Warning = 2,
        Error = 3,
        FatalError = 4,
        TableChanged = 5,
        Other = 6
    }
}
