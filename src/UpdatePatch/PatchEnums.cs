namespace UpdatePatch
{
    /// <summary>
    /// 动作触发的类型(在更新之前还是之后)进行实体
    /// </summary>
    public enum ActionTypeEnum
    {
        /// <summary>
        /// 补丁类型为空
        /// </summary>
        None,
        /// <summary>
        /// 在更新之前进行补丁动作
        /// </summary>
        Before,
        /// <summary>
        /// 在更新之后进行补丁动作
        /// </summary>
        After
    }

    /// <summary>
    /// 补丁包类型
    /// </summary>
    public enum PatchTypeEnum
    {
        /// <summary>
        /// 补丁包类型为空
        /// </summary>
        None,
        /// <summary>
        /// 小版本补丁
        /// </summary>
        SmallVersion,
        /// <summary>
        /// 日常版本补丁
        /// </summary>
        DailyVersion,
        /// <summary>
        /// Typekey
        /// </summary>
        TypekeyVersion,
        /// <summary>
        /// 查询系统补丁
        /// </summary>
        SysQuery,
        /// <summary>
        /// 验证系统补丁
        /// </summary>
        SysValidate,
        /// <summary>
        /// 平台补丁
        /// </summary>
        Platform
    }
}
