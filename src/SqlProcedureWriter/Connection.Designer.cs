namespace SqlProcedureWriter
{
	public partial class Connection : System.Windows.Forms.Form
	{
		#region Form Members

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.RadioButton radSQL;
		private System.Windows.Forms.ComboBox cbServer;
		private System.Windows.Forms.RadioButton radWin;
		private System.Windows.Forms.ComboBox cbDatabases;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private void InitializeComponent()
		{
			System.Windows.Forms.Label lblUser;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Connection ) );

			this.txtPass = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.radSQL = new System.Windows.Forms.RadioButton();
			this.cbServer = new System.Windows.Forms.ComboBox();
			this.radWin = new System.Windows.Forms.RadioButton();
			this.cbDatabases = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();

			lblUser = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();

			// 
			// lblUser
			// 
			lblUser.AutoSize = true;
			lblUser.Location = new System.Drawing.Point( 6, 97 );
			lblUser.Name = "lblUser";
			lblUser.Size = new System.Drawing.Size( 29, 13 );
			lblUser.TabIndex = 12;
			lblUser.Text = "User";
			// 
			// txtPass
			// 
			this.txtPass.Location = new System.Drawing.Point( 65, 121 );
			this.txtPass.Name = "txtPass";
			this.txtPass.Size = new System.Drawing.Size( 126, 20 );
			this.txtPass.TabIndex = 11;
			this.txtPass.UseSystemPasswordChar = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 6, 121 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 53, 13 );
			this.label2.TabIndex = 13;
			this.label2.Text = "Password";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point( 65, 97 );
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size( 126, 20 );
			this.txtUser.TabIndex = 10;
			// 
			// radSQL
			// 
			this.radSQL.Location = new System.Drawing.Point( 34, 70 );
			this.radSQL.Name = "radSQL";
			this.radSQL.Size = new System.Drawing.Size( 157, 24 );
			this.radSQL.TabIndex = 9;
			this.radSQL.Text = "SQL authentication";
			this.radSQL.CheckedChanged += new System.EventHandler( this.radSQL_CheckedChanged );
			// 
			// cbServer
			// 
			this.cbServer.Location = new System.Drawing.Point( 34, 19 );
			this.cbServer.Name = "cbServer";
			this.cbServer.Size = new System.Drawing.Size( 160, 21 );
			this.cbServer.TabIndex = 8;
			this.cbServer.SelectedIndexChanged += new System.EventHandler( this.cbServer_SelectedIndexChanged );
			this.cbServer.TextChanged += new System.EventHandler( this.cbServer_TextChanged );
			this.cbServer.DropDown += new System.EventHandler( this.cbServer_DropDown );
			// 
			// radWin
			// 
			this.radWin.Checked = true;
			this.radWin.Location = new System.Drawing.Point( 34, 46 );
			this.radWin.Name = "radWin";
			this.radWin.Size = new System.Drawing.Size( 160, 24 );
			this.radWin.TabIndex = 7;
			this.radWin.TabStop = true;
			this.radWin.Text = "Windows authentication";
			this.radWin.CheckedChanged += new System.EventHandler( this.radWin_CheckedChanged );
			// 
			// cbDatabases
			// 
			this.cbDatabases.Location = new System.Drawing.Point( 34, 19 );
			this.cbDatabases.Name = "cbDatabases";
			this.cbDatabases.Size = new System.Drawing.Size( 160, 21 );
			this.cbDatabases.TabIndex = 14;
			this.cbDatabases.TextChanged += new System.EventHandler( this.cbDatabases_TextChanged );
			this.cbDatabases.DropDown += new System.EventHandler( this.cbDatabases_DropDown );
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point( 137, 222 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 15;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point( 56, 222 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 16;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this.cbDatabases );
			this.groupBox1.Location = new System.Drawing.Point( 12, 168 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 200, 48 );
			this.groupBox1.TabIndex = 19;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Database";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add( this.cbServer );
			this.groupBox2.Controls.Add( this.radWin );
			this.groupBox2.Controls.Add( this.radSQL );
			this.groupBox2.Controls.Add( lblUser );
			this.groupBox2.Controls.Add( this.txtPass );
			this.groupBox2.Controls.Add( this.txtUser );
			this.groupBox2.Controls.Add( this.label2 );
			this.groupBox2.Location = new System.Drawing.Point( 12, 12 );
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size( 200, 150 );
			this.groupBox2.TabIndex = 15;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Server";
			// 
			// Connection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.ClientSize = new System.Drawing.Size( 227, 252 );
			this.Controls.Add( this.groupBox2 );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Connection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connection";

			this.groupBox1.ResumeLayout( false );
			this.groupBox2.ResumeLayout( false );
			this.groupBox2.PerformLayout();
			this.ResumeLayout( false );
		}
		#endregion
	}
}
