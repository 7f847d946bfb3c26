/*
 * Shows one wizard page where the user picks which patch items to apply. LoadData builds a checked
 * box for each name in _patchInfo.PatchItems, only on the first call. Each click re-evaluates
 * whether the Next button may be enabled. SaveData rebuilds _updateInfo.PatchItems from the boxes
 * that are still checked. The page shares the inherited buttons and the two info objects with the
 * rest of the wizard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UpdatePatch
{
    /// <summary>
    /// ItemsControl
    /// </summary>
    public class ItemsControl : BaseControl
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel itemsTableLayoutPanel;

        /// <summary>
        /// Set after the first LoadData, so returning to this page neither duplicates the check
        /// boxes nor resets the user's choices.
        /// </summary>
        private bool isLoadData = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// ItemsControl
        /// </summary>
        public ItemsControl()
        {
            InitializeComponent();
        }

        #region BaseControl overrides

        public override void LoadData()
        {
            if (!isLoadData)
            {
                SetLanguage();

                // Rows are sized from the item count, e.g. 4 items give RowCount 4 and a panel
                // height of 4 * 30 = 120 pixels.
                itemsTableLayoutPanel.RowCount = _patchInfo.PatchItems.Count;
                itemsTableLayoutPanel.Height = _patchInfo.PatchItems.Count * 30;

                // Drops the designer's single percent-based row style so that every row added
                // below gets a fixed 30-pixel style.
                itemsTableLayoutPanel.RowStyles.Clear();
                int index = 0;
                foreach (string key in _patchInfo.PatchItems)
                {
                    var chk = new CheckBox();
                    chk.Click += new EventHandler(chk_Click);
                    chk.Text = key;
                    chk.AutoSize = true;
                    chk.Anchor = AnchorStyles.Left;
                    // Items start selected, so Next starts enabled whenever at least one item
                    // exists; with no items it stays disabled.
                    chk.Checked = true;
                    itemsTableLayoutPanel.Controls.Add(chk);
                    itemsTableLayoutPanel.SetRow(chk, index);
                    itemsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
                    index++;
                }
                // Runs after the boxes are added so SetNextEnabled sees them.
                SetControlState();
                isLoadData = true;
            }
        }

        public override void SaveData()
        {
            // Cleared first so the result holds only the current selection, even if SaveData runs
            // more than once.
            _updateInfo.PatchItems.Clear();
            foreach (CheckBox chk in itemsTableLayoutPanel.Controls)
            {
                if (chk.Checked)
                {
                    _updateInfo.PatchItems.Add(chk.Text, new PatchItem() { Item = chk.Text });
                }
            }
        }

        /// <summary>
        /// Previous and cancel stay available at all times; only Next depends on the selection.
        /// </summary>
        public override void SetControlState()
        {
            _previousButton.Text = Language.Laststep;
            _previousButton.Enabled = true;
            _previousButton.Visible = true;

            _nextButton.Text = Language.Nextstep;
            SetNextEnabled();
            _nextButton.Visible = true;

            _finishButton.Text = Language.Cancel;
            _finishButton.Enabled = true;
            _finishButton.Visible = true;
        }

        private void chk_Click(object sender, EventArgs e)
        {
            SetNextEnabled();
        }

        /// <summary>
        /// Next is enabled only if at least one box is checked; the scan stops at the first checked
        /// box.
        /// </summary>
        private void SetNextEnabled()
        {
            bool isChecked = false;
            foreach (CheckBox chk in itemsTableLayoutPanel.Controls)
            {
                if (chk.Checked)
                {
                    isChecked = true;
                    break;
                }
            }
            _nextButton.Enabled = isChecked;
        }

        #endregion

        #region Language

        private void SetLanguage()
        {
            label1.Text = Language.SelectUpdateItem;
        }

        #endregion

        #region Dispose

        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.itemsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(33, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(142, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "选择更新项目";
            // 
            // itemsTableLayoutPanel
            // 
            this.itemsTableLayoutPanel.ColumnCount = 1;
            this.itemsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.itemsTableLayoutPanel.Location = new System.Drawing.Point(37, 77);
            this.itemsTableLayoutPanel.Name = "itemsTableLayoutPanel";
            this.itemsTableLayoutPanel.RowCount = 1;
            this.itemsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.itemsTableLayoutPanel.Size = new System.Drawing.Size(459, 29);
            this.itemsTableLayoutPanel.TabIndex = 1;
            // 
            // ItemsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.itemsTableLayoutPanel);
            this.Controls.Add(this.label1);
            this.Name = "ItemsControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
