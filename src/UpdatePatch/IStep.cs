using System.Windows.Forms;

namespace UpdatePatch
{
    /// <summary>
    /// 向导步骤通用接口
    /// </summary>
    interface IStep
    {
        /// <summary>
        /// 设置补丁信息
        /// </summary>
        void SetConfig(PatchEntity patch, UpdateEntity update,Button previousButton, Button nextButton,Button finishButton);
        /// <summary>
        /// 设置当前步骤的上下步骤
        /// </summary>
        void SetStep(IStep previousStep, IStep nextStep);
        /// <summary>
        /// 加载数据
        /// </summary>
        void LoadData();
        /// <summary>
        /// 保存数据
        /// </summary>
        void SaveData();

        /// <summary>
        /// The only controls a step receives are the buttons passed to SetConfig, so SetConfig must
        /// run before this.
        /// </summary>
        void SetControlState();

    }
}
