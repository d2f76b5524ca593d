namespace RedCorona.Net
{
    /// <summary>
    /// Represents a message type
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Unmessaged
        /// 无消息头的网络流 HTTP包
        /// </summary>
        Unmessaged,
        /// <summary>
        /// EndMarker
        /// 以结束符为结尾的网络流
        /// </summary>
        EndMarker,
        /// <summary>
        /// Length
        /// 描述消息长度的消息
        /// </summary>
        Length,
        /// <summary>
        /// CodeAndLength
        /// 消息 = 类型 + 消息长度
        /// </summary>
        CodeAndLength
    }
}
