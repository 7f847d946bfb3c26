using System.Windows.Forms;

namespace UpdatePatch
{
    /// <summary>
    /// 向导步骤基类：保存 SetConfig 给出的补丁、升版信息和三个按钮，以及 SetStep 给出的上下步骤。
    /// </summary>
    public class BaseControl : UserControl, IStep
    {
        protected PatchEntity _patchInfo;

        protected UpdateEntity _updateInfo;

        protected Button _previousButton;

        protected Button _nextButton;

        protected Button _finishButton;

        /// <summary>
        /// 上一步骤，第一步为 null。
        /// </summary>
        internal IStep PreviousStep { get; private set; }

        /// <summary>
        /// 下一步骤，最后一步为 null。
        /// </summary>
        internal IStep NextStep { get; private set; }

        /// <summary>
        /// UpdateForm hands every step the same three buttons, so whatever one step sets on them
        /// stays until another step changes it.
        /// </summary>
        public void SetConfig(PatchEntity patch, UpdateEntity update, Button previousButton, Button nextButton, Button finishButton)
        {
            _patchInfo = patch;
            _updateInfo = update;
            _previousButton = previousButton;
            _nextButton = nextButton;
            _finishButton = finishButton;
        }

        void IStep.SetStep(IStep previousStep, IStep nextStep)
        {
            PreviousStep = previousStep;
            NextStep = nextStep;
        }

        /// <summary>
        /// UpdateForm calls this after SetControlState each time the step is shown. It calls
        /// SaveData only on Next, never on Previous.
        /// </summary>
        public virtual void LoadData()
        {
        }

        public virtual void SaveData()
        {
        }

        public virtual void SetControlState()
        {
        }
    }
}
