namespace ValtaTra
{
    partial class BackupRuleSelectionControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FolderTree = new ValtaTra.CustomTreeView();
            this.SuspendLayout();
            // 
            // FolderTree
            // 
            this.FolderTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FolderTree.BackColor = System.Drawing.Color.White;
            this.FolderTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FolderTree.ForeColor = System.Drawing.Color.Black;
            this.FolderTree.ImageIndex = 0;
            this.FolderTree.ItemHeight = 17;
            this.FolderTree.Location = new System.Drawing.Point(0, 0);
            this.FolderTree.Name = "FolderTree";
            this.FolderTree.SelectedImageIndex = 0;
            this.FolderTree.Size = new System.Drawing.Size(150, 150);
            this.FolderTree.TabIndex = 0;
            this.FolderTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.FolderTree_AfterCheck);
            this.FolderTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.FolderTree_BeforeExpand);
            // 
            // BackupRuleSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.FolderTree);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "BackupRuleSelectionControl";
            this.ResumeLayout(false);
        }

        #endregion

        public CustomTreeView FolderTree;
    }
}
