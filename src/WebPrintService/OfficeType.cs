namespace WebPrintService
{
    /// <summary>
    /// Office 套件列表
    /// </summary>
    public enum OfficeType
    {
        /// <summary>
        /// 检测器
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Microsoft Office
        /// </summary>
        Microsoft = 1,
        /// <summary>
        /// WPS 二键自选版
        /// </summary>
        Wps8 = 2,
        /// <summary>
        /// WPS 专业增强版
        /// </summary>
        Wps9 = 3
    }
}
