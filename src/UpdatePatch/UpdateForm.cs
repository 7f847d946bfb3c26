using System;
using System.Windows.Forms;

namespace UpdatePatch
{
    /// <summary>
    /// 向导窗口：创建各步骤，并以上一步、下一步、完成三个按钮驱动。
    /// </summary>
    public class UpdateForm : Form
    {
        private System.Windows.Forms.Panel stepPanel;
        private System.Windows.Forms.Button previousButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Button finishButton;

        private BaseControl _currentStep = null;

        private bool _isDone = false;

        public UpdateForm(PatchEntity patch, UpdateEntity update)
        {
            InitializeComponent();
            this.Text = Language.GetString("UpdateForm_Title");

            // This order fixes the wizard: items, version check, update. The first step gets no
            // previous step and the last gets no next step.
            BaseControl[] steps = new BaseControl[] { new ItemsControl(), new VersionCheckControl(), new UpdateControl() };
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i].SetConfig(patch, update, previousButton, nextButton, finishButton);
                ((IStep)steps[i]).SetStep(i > 0 ? steps[i - 1] : null, i < steps.Length - 1 ? steps[i + 1] : null);
            }
            _currentStep = steps[0];
        }

        /// <summary>
        /// 第一步在窗口显示时加载，因为 UpdateControl 的 Invoke 需要窗口句柄。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowStep(_currentStep);
        }

        /// <summary>
        /// 先放到面板上，再设置按钮，最后加载数据。
        /// </summary>
        private void ShowStep(BaseControl step)
        {
            // Clear only detaches the old step and does not dispose it, so going back shows the
            // same control with its state.
            stepPanel.Controls.Clear();
            step.Dock = DockStyle.Fill;
            stepPanel.Controls.Add(step);
            _currentStep = step;
            step.SetControlState();
            step.LoadData();
        }

        private void previousButton_Click(object sender, EventArgs e)
        {
            if (_currentStep.PreviousStep != null)
            {
                ShowStep((BaseControl)_currentStep.PreviousStep);
            }
        }

        /// <summary>
        /// 最后一步之后（UpdateControl 结束时自己点击下一步）完成按钮变为完成。
        /// </summary>
        private void nextButton_Click(object sender, EventArgs e)
        {
            // Saving before moving on lets the next step's LoadData see this step's choices.
            // Previous does not save.
            _currentStep.SaveData();
            if (_currentStep.NextStep != null)
            {
                ShowStep((BaseControl)_currentStep.NextStep);
            }
            else
            {
                // After this, a click on the finish button closes the window instead of asking to
                // cancel the update.
                _isDone = true;
                previousButton.Visible = false;
                nextButton.Visible = false;
                finishButton.Text = Language.Done;
                finishButton.Enabled = true;
            }
        }

        /// <summary>
        /// 更新进行中时询问是否取消，否则关闭窗口。
        /// </summary>
        private void finishButton_Click(object sender, EventArgs e)
        {
            UpdateControl update = _currentStep as UpdateControl;
            // During the update the finish button only sets IsStop. The window stays open until
            // the update step ends and clicks Next itself.
            if (update != null && !_isDone)
            {
                if (MessageBox.Show(Language.UpdateForm_CancelUpdateMsg, Language.UpdateForm_CancelUpdateTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    update.IsStop = true;
                }
            }
            else
            {
                this.Close();
            }
        }

        #region Designer

        private void InitializeComponent()
        {
            this.stepPanel = new System.Windows.Forms.Panel();
            this.previousButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // stepPanel
            // 
            this.stepPanel.Location = new System.Drawing.Point(0, 0);
            this.stepPanel.Name = "stepPanel";
            this.stepPanel.Size = new System.Drawing.Size(600, 380);
            this.stepPanel.TabIndex = 0;
            // 
            // previousButton
            // 
            this.previousButton.Location = new System.Drawing.Point(270, 390);
            this.previousButton.Name = "previousButton";
            this.previousButton.Size = new System.Drawing.Size(100, 30);
            this.previousButton.TabIndex = 1;
            this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Location = new System.Drawing.Point(380, 390);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(100, 30);
            this.nextButton.TabIndex = 2;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // finishButton
            // 
            this.finishButton.Location = new System.Drawing.Point(490, 390);
            this.finishButton.Name = "finishButton";
            this.finishButton.Size = new System.Drawing.Size(100, 30);
            this.finishButton.TabIndex = 3;
            this.finishButton.Click += new System.EventHandler(this.finishButton_Click);
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 430);
            this.Controls.Add(this.stepPanel);
            this.Controls.Add(this.previousButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.finishButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
