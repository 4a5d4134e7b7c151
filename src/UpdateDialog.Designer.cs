namespace TempUpd
{
    partial class UpdateDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelStatus = new Label();
            progressBar = new ProgressBar();
            txtMessages = new TextBox();
            btnClose = new Button();
            SuspendLayout();
            //
            // labelStatus
            //
            labelStatus.AutoSize = true;
            labelStatus.Font = new Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            labelStatus.Location = new Point(12, 15);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new Size(134, 15);
            labelStatus.TabIndex = 0;
            labelStatus.Text = "Checking for updates...";
            //
            // progressBar
            //
            progressBar.Location = new Point(12, 40);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(460, 23);
            progressBar.TabIndex = 1;
            progressBar.Visible = false;
            //
            // txtMessages
            //
            txtMessages.BackColor = SystemColors.Window;
            txtMessages.Location = new Point(12, 79);
            txtMessages.Multiline = true;
            txtMessages.Name = "txtMessages";
            txtMessages.ScrollBars = ScrollBars.Vertical;
            txtMessages.Size = new Size(460, 200);
            txtMessages.TabIndex = 2;
            txtMessages.KeyDown += txtMessages_KeyDown;
            //
            // btnClose
            //
            btnClose.Location = new Point(397, 285);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 3;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            //
            // UpdateDialog
            //
            ClientSize = new Size(484, 321);
            Controls.Add(btnClose);
            Controls.Add(txtMessages);
            Controls.Add(progressBar);
            Controls.Add(labelStatus);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Update Check";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label labelStatus;
        private ProgressBar progressBar;
        private TextBox txtMessages;
        private Button btnClose;
    }
}
