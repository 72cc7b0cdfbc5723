using System.Drawing;
using System.Windows.Forms;

namespace ZallaZo
{
    partial class Form1
    {
        public static ProgressBar progressBar1;
        public static Label label2;
        public static TextBox textBox1;
        public static PictureBox pictureBox1;
        public static ToolTip toolTip1;
        public static TextBox textBoxUsername;
        public static TextBox textBoxPassword;
        private Label label1;
        private Label label3;
        private Label label4;
        private Button buttonBrowse;
        private Button buttonInstall;

        private void InitializeComponent()
        {
            label1 = new Label();
            textBox1 = new TextBox();
            buttonBrowse = new Button();
            label3 = new Label();
            textBoxUsername = new TextBox();
            label4 = new Label();
            textBoxPassword = new TextBox();
            buttonInstall = new Button();
            progressBar1 = new ProgressBar();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            toolTip1 = new ToolTip();
            // label1
            label1.Location = new Point(12, 15);
            label1.Text = "Instance:";
            // textBox1
            textBox1.Location = new Point(112, 12);
            textBox1.Size = new Size(200, 20);
            // buttonBrowse
            buttonBrowse.Location = new Point(318, 10);
            buttonBrowse.Text = "Browse";
            buttonBrowse.Click += buttonBrowse_Click;
            // label3
            label3.Location = new Point(12, 44);
            label3.Text = "Username:";
            // textBoxUsername
            textBoxUsername.Location = new Point(112, 41);
            textBoxUsername.Size = new Size(200, 20);
            // label4
            label4.Location = new Point(12, 73);
            label4.Text = "Password:";
            // textBoxPassword
            textBoxPassword.Location = new Point(112, 70);
            textBoxPassword.Size = new Size(200, 20);
            textBoxPassword.PasswordChar = '*';
            // buttonInstall
            buttonInstall.Location = new Point(318, 68);
            buttonInstall.Text = "Install";
            buttonInstall.Click += buttonInstall_Click;
            // progressBar1
            progressBar1.Location = new Point(12, 104);
            progressBar1.Size = new Size(340, 23);
            // pictureBox1
            pictureBox1.Location = new Point(361, 100);
            pictureBox1.Size = new Size(32, 32);
            // label2
            label2.Location = new Point(12, 136);
            label2.Size = new Size(340, 23);
            label2.Text = "Status: Waiting";
            // Form1
            ClientSize = new Size(405, 165);
            Controls.AddRange(new Control[] { label1, textBox1, buttonBrowse, label3, textBoxUsername, label4, textBoxPassword, buttonInstall, progressBar1, pictureBox1, label2 });
            Text = "ZallaZo";
            Load += Form1_Load;
        }
    }
}
