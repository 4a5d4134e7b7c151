namespace TempUpd
{
    partial class Form1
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
            btnUpgCheck = new Button();
            SuspendLayout();
            //
            // btnUpgCheck
            //
            btnUpgCheck.Location = new Point(17, 14);
            btnUpgCheck.Name = "btnUpgCheck";
            btnUpgCheck.Size = new Size(75, 23);
            btnUpgCheck.TabIndex = 0;
            btnUpgCheck.Text = "button1";
            btnUpgCheck.UseVisualStyleBackColor = true;
            btnUpgCheck.Click += btnUpgCheck_Click;
            //
            // Form1
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(btnUpgCheck);
            Name = "Form1";
            Text = "Form1";
            ResumeLayout(false);
        }

        #endregion

        private Button btnUpgCheck;
    }
}
