using System.Windows.Forms;

namespace UpdatePatch
{
    /// <summary>
    /// 版本检查步骤中一个更新项目的一行控件。
    /// </summary>
    internal class CheckSet
    {
        public Label Label { get; set; }

        public TextBox DestPath { get; set; }

        public Button SelectPathButton { get; set; }

        public string UpdateItem { get; set; }

        /// <summary>
        /// The version check step reports an item's refusal as the error on this picture.
        /// </summary>
        public PictureBox CheckPicture { get; set; }
    }
}
