/*
 * Runs a small updater window: Update fetches a zip over HTTP into C:\GrowAccount, extracts it
 * there with wr_Zip2 and copies the GrowAccount shortcut to the desktop. When that fails, a
 * one-second timer pulls the same zip from WS_Server in chunks into the current directory instead.
 * The fields below keep that download's progress between ticks, and the zip is extracted once the
 * reported size is reached. Finish becomes enabled after a successful install and starts
 * GrowAccount01.exe.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Diagnostics ;

namespace UGrowAccount01
{
	public class FormUGrowAccount01 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button bt_close;
		private System.Windows.Forms.Button bt_update;
		private System.Windows.Forms.Label msg1;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private long nMaxBlock  = 16384;

		/// <summary>
		/// Offset of the next chunk to request, which is also the count of bytes already written;
		/// zero makes the next write recreate the file.
		/// </summary>
		private long nDPos = 0;
		private string cDFile = "";
		private string cDFileId = "";
		/// <summary>
		/// Busy flag: a tick that finds it set does nothing.
		/// </summary>
		private bool lChkDn = false;
		/// <summary>
		/// Reported total size; zero means unknown and makes the next tick ask the service.
		/// </summary>
		private long nDFileSize = 0;

		public FormUGrowAccount01()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUGrowAccount01));
			this.bt_close = new System.Windows.Forms.Button();
			this.bt_update = new System.Windows.Forms.Button();
			this.msg1 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// bt_close
			// 
			this.bt_close.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.bt_close.Enabled = false;
			this.bt_close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bt_close.Location = new System.Drawing.Point(176, 104);
			this.bt_close.Name = "bt_close";
			this.bt_close.Size = new System.Drawing.Size(104, 40);
			this.bt_close.TabIndex = 5;
			this.bt_close.Text = "Finish";
			this.bt_close.UseVisualStyleBackColor = false;
			this.bt_close.Click += new System.EventHandler(this.bt_close_Click);
			// 
			// bt_update
			// 
			this.bt_update.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.bt_update.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bt_update.Location = new System.Drawing.Point(48, 104);
			this.bt_update.Name = "bt_update";
			this.bt_update.Size = new System.Drawing.Size(104, 40);
			this.bt_update.TabIndex = 4;
			this.bt_update.Text = "Update";
			this.bt_update.UseVisualStyleBackColor = false;
			this.bt_update.Click += new System.EventHandler(this.bt_update_Click);
			// 
			// msg1
			// 
			this.msg1.BackColor = System.Drawing.Color.Transparent;
			this.msg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(222)));
			this.msg1.ForeColor = System.Drawing.Color.Blue;
			this.msg1.Location = new System.Drawing.Point(8, 8);
			this.msg1.Name = "msg1";
			this.msg1.Size = new System.Drawing.Size(312, 80);
			this.msg1.TabIndex = 3;
			this.msg1.Text = "โปรแกรมมีการปรับปรุง กรุณากดปุ่ม Update นะครับ";
			this.msg1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// FormUGrowAccount01
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.BackgroundImage = global::UGrowAccount01.Properties.Resources.bg1;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(328, 150);
			this.Controls.Add(this.bt_close);
			this.Controls.Add(this.bt_update);
			this.Controls.Add(this.msg1);
			this.ForeColor = System.Drawing.Color.Black;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FormUGrowAccount01";
			this.Text = "Welritra Automatic Update Software";
			this.Load += new System.EventHandler(this.FormUGrowAccount01_Load);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main() 
		{
			Application.Run(new FormUGrowAccount01());
		}

		private void FormUGrowAccount01_Load(object sender, System.EventArgs e)
		{
			this.bt_close.Enabled = false;
		}

		private void bt_update_Click(object sender, System.EventArgs e)
		{
			nDPos = 0;
			cDFile = "GrowAccount01.zip";
			cDFileId = "GrowAccount01.zip";
			nDFileSize = 0;
			bt_update.Enabled = false;
			bt_close.Enabled = false;
			bool lDn = false;

			this.msg1.Text = "Downloading...";
			// DownloadFile opens its target with FileMode.CreateNew, which fails on an existing
			// file, so any old zip is deleted first.
			if(File.Exists("C:\\GrowAccount\\" + cDFile))
			{
			
				try
				{
					File.Delete("C:\\GrowAccount\\" + cDFile);
				}
				catch
				{
				}
			}
			if(DownloadFile(getHost(),"C:\\GrowAccount\\" + cDFile))
			{
				try
				{
                    new wr_Lib1.Zip.wr_Zip2().ExtractToFile(@"C:\GrowAccount\" + cDFile, "C:\\GrowAccount\\");

					this.msg1.Text = "ติดตั้งโปรแกรมเสร็จเรียบร้อย";
					bt_close.Enabled = true;
					lDn = true;

					string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					File.Copy("C:\\GrowAccount\\GrowAccount.lnk", path + "\\GrowAccount.lnk");

				}
				catch(Exception)
				{
				}
			}
			// The fallback starts unless extraction succeeded; lDn is set before the shortcut
			// copy, so a failing copy does not start it.
			if(lDn)
			{
			}
			else
			{
				timer1.Enabled = true;
			}
		}

		private void bt_close_Click(object sender, System.EventArgs e)
		{
			if(File.Exists("C:\\GrowAccount\\GrowAccount01.exe"))
			{
				Process p = Process.Start("C:\\GrowAccount\\GrowAccount01.exe");
				p.WaitForExit(1000);
				this.Close();
				Application.Exit();
			}
			else
			{
				this.Close();
				Application.Exit();
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Ticks do nothing once completion clears the file names.
			if(cDFileId.Length > 0 && cDFile.Length > 0 && !lChkDn)
			{
				lChkDn = true;
				this.Cursor = Cursors.WaitCursor;
				WS_Server wsServer = new WS_Server();

				if(nDFileSize <= 0)
				{
					try
					{
						// A failed query leaves the size at zero, which ends in Download Error
						// below.
						nDFileSize = wsServer.getFileSize(cDFileId);
					}
					catch
					{
					}
				}

				if(nDPos < nDFileSize)
				{
					byte[] bData;
					long nBlock = 0;
					try
					{
						this.msg1.Text = "Downloading : " + nDPos + " of " + nDFileSize;
						bData = wsServer.getFile(cDFileId,nDPos,nMaxBlock);
						nBlock = bData.Length;
						// A single zero byte is a special reply; any other non-empty reply is
						// data. An empty reply throws at the index and reports Network Error #1.
						if (nBlock > 1 || bData[0] != 0)
						{
							FileStream fsDforFile;
							if(nDPos <= 0)
							{
								fsDforFile  = new FileStream(cDFile, FileMode.Create);
							}
							else
							{
								fsDforFile  = new FileStream(cDFile, FileMode.Append);
							}
							using (fsDforFile)
							{
								fsDforFile.Write(bData, 0, (int)nBlock);
							}
							nDPos += nBlock;
						}
						else
						{
							if(nBlock == 1 && bData[0] == 0)
							{
								// A lone zero byte is kept only as the last byte: with size 16385,
								// after 16384 bytes, 16384+1 == 16385 appends it; at any other
								// offset it is error #3.
								if(nDPos+1 == nDFileSize)
								{
									using (FileStream fsDforFile  = new FileStream(cDFile, FileMode.Append ))
									{
										fsDforFile.Write(bData, 0, (int)nBlock);
									}
									nDPos += nBlock;
								}
								else
								{
									this.msg1.Text = "Network Error. #3";
								}
							}
							else
							{
								this.msg1.Text = "Network Error. #2";
							}
						}
					}
					catch
					{ 
						// Errors leave the offset unchanged and the timer running, so the next
						// tick asks for the same chunk.
						this.msg1.Text = "Network Error. #1";
					}
					// The queue is cleared and the timer stopped before extracting, so a failed
					// extraction needs Update to start over.
					if(nDPos >= nDFileSize)
					{
						this.msg1.Text = "Download Ok.";
						nDPos = 0;
						cDFile = "";
						cDFileId = "";
						nDFileSize = 0;
						timer1.Enabled = false;

						this.msg1.Text = "กำลังติดตั้งโปรแกรม...";
						try
						{
                            // The chunks were written to the current directory, so the zip is read
                            // from there.
                            new wr_Lib1.Zip.wr_Zip2().ExtractToFile(@"GrowAccount01.zip", "C:\\GrowAccount\\");
							this.msg1.Text = "ติดตั้งโปรแกรมเสร็จเรียบร้อย";
							bt_close.Enabled = true;

							string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
							File.Copy("C:\\GrowAccount\\GrowAccount.lnk", path + "\\GrowAccount.lnk", true);

						}
						catch
						{
							this.msg1.Text = "การติดตั้งโปรแกรมไม่สมบูรณ์! กรุณากดปุ่ม Update อีกครั้ง.";
							bt_update.Enabled = true;
						}
					}
				}
				else
				{
					// A size of zero or less, such as after a failed query, stops the timer and
					// re-enables Update.
					this.msg1.Text = "Download Error.";
					timer1.Enabled = false;
					bt_update.Enabled = true;
				}
				this.Cursor = Cursors.Default;
				lChkDn = false;
			}
		}
		public bool DownloadFile(string url, string cfile)
		{
			bool lReturn = true;
			try
			{
				WebRequest request = WebRequest.Create (url);
				WebResponse response = request.GetResponse ();
				byte[] buffer = new byte[32768];
				using (Stream responseStream = response.GetResponseStream())
				{
					using (FileStream fs = new FileStream( cfile, FileMode.CreateNew ) )
					{
						int read;
						while ((read = responseStream.Read (buffer, 0, buffer.Length)) > 0)
						{
							fs.Write (buffer, 0, read);
						}
					}
				}
			}
			catch
			{
				lReturn = false;
			}
			return lReturn;
		}

		/// <summary>
		/// Outside C:\GrowAccount (a case-insensitive compare with the current directory) the
		/// built-in host and the Downloads path are used. Inside it, the first line of Server.dat
		/// replaces the host and the Zet/Update path is used.
		/// </summary>
		public string getHost()
		{
			string cFile = "Server.dat";
			string cHost = "203.0.113.10";
			string cLocation = Directory.GetCurrentDirectory();
			if(cLocation.ToUpper() != "C:\\GROWACCOUNT")
			{
				return "http://" + cHost + "/Downloads/GrowAccount01.zip";
			}

			if(File.Exists(cFile))
			{
				try
				{
					StreamReader sr = new StreamReader(cFile);
					cHost = sr.ReadLine();
					sr.Close();
				}
				catch
				{
				}
			}

			return "http://" + cHost + "/Downloads/Zet/Update/GrowAccount01.zip";
		}
	}
}
