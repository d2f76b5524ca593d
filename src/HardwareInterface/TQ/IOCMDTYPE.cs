using UnityEngine;
namespace HardwareInterface.TQ
{
    /// <summary>
    /// 相机指令类型
    /// </summary>
    public enum IOCMDTYPE
    {
        /// <summary>
        /// 其它
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 初始化
        /// </summary>
        INIT = 1,
        /// <summary>
        /// 保持连接
        /// </summary>
        KEEPALIVE = 2,
        /// <summary>
        /// 设置属性
        /// </summary>
        SETPROP = 3,
        /// <summary>
        /// 查询属性
        /// </summary>
        GETPROP = 4,
        /// <summary>
        /// 执行操作
        /// </summary>
        ACTION = 5,
        /// <summary>
        /// 获取文件列表
        /// </summary>
        GETFILELIST = 6,
        /// <summary>
        /// 配对设备
        /// </summary>
        PAIRING = 7,
    }
}
