/*
 * Drives the updater form FormUGrowAccount01 from xUnit. One WS_WRS1.Server, reached through the
 * default web proxy, serves GrowAccount01.zip over plain HTTP from cWeb/Downloads and through its
 * web service from cService. Each test decides which of the two holds the zip. Open gives each
 * test its own run folder, holding C:/GrowAccount and Desktop, and makes it current, so the
 * installation lands there. Update presses bt_update and pumps messages while timer1 runs, and
 * results are read from private controls by reflection.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace UGrowAccount01.Tests
{
	// Runs under Xvfb with MONO_IOMAP=all, so that C:\GrowAccount\ is the folder C:/GrowAccount
	// of the current folder; the stand-in server answers for the update server through the proxy setting.
	public class FormUGrowAccount01Tests
	{
		/// <summary>
		/// The exact text msg1 must show after a finished install; AssertInstalled compares against
		/// it.
		/// </summary>
		private const string Installed = "ติดตั้งโปรแกรมเสร็จเรียบร้อย";
		/// <summary>
		/// cWeb and cService are static because the one server started in the static constructor
		/// serves them for every test. cRun is per instance, and xUnit builds a new instance for
		/// each test, so each test gets a fresh run folder.
		/// </summary>
		private static readonly string cWeb = TestFiles.NewFolder();
		private static readonly string cService = TestFiles.NewFolder();
		private string cRun = TestFiles.NewFolder();

		static FormUGrowAccount01Tests()
		{
			int nPort = FreePort();
			WS_WRS1.Server.Start(nPort, cWeb, cService);
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", nPort);
			// MakeZip creates its file in Downloads, and creating a file fails if the folder does
			// not exist.
			Directory.CreateDirectory(Path.Combine(cWeb, "Downloads"));
		}

		// A loopback port that nothing listens on.
		private static int FreePort()
		{
			// Port 0 lets the system pick a free port. Stopping the listener releases it, so the
			// server can bind it, or, in the error test, the proxy points at a port with no
			// listener.
			System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int nPort = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return nPort;
		}

		private FormUGrowAccount01 Open()
		{
			Directory.CreateDirectory(Path.Combine(cRun, "C:", "GrowAccount"));
			Directory.CreateDirectory(Path.Combine(cRun, "Desktop"));
			// Set before the form is made and shown, since the expected install paths are relative
			// to this folder.
			Directory.SetCurrentDirectory(cRun);
			// The desktop is pointed into the run folder, where AssertInstalled looks for
			// GrowAccount.lnk.
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(cRun, "Desktop"));
			FormUGrowAccount01 form = new FormUGrowAccount01();
			form.Show();
			// Handles the messages that Show queued before the test reads the controls.
			Application.DoEvents();
			return form;
		}

		private static T Field<T>(FormUGrowAccount01 form, string cName)
		{
			// Only instance fields declared on FormUGrowAccount01 are found. A wrong name makes
			// GetField return null, and GetValue then throws NullReferenceException.
			return (T)typeof(FormUGrowAccount01).GetField(cName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		// Presses Update and lets timer1 tick until it stops.
		private static void Update(FormUGrowAccount01 form)
		{
			Field<Button>(form, "bt_update").PerformClick();
			System.Windows.Forms.Timer timer1 = Field<System.Windows.Forms.Timer>(form, "timer1");
			// The 60-second cap stops a timer that never turns off from hanging the run; the
			// assertions that follow then report the state reached. The 20 ms sleep keeps the loop
			// from spinning.
			DateTime end = DateTime.Now.AddSeconds(60);
			while (timer1.Enabled && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		private void AssertInstalled(FormUGrowAccount01 form)
		{
			Assert.Equal(Installed, Field<Label>(form, "msg1").Text);
			Assert.True(Field<Button>(form, "bt_close").Enabled);
			Assert.True(File.Exists(Path.Combine(cRun, "C:", "GrowAccount", "GrowAccount01.exe")));
			Assert.True(File.Exists(Path.Combine(cRun, "C:", "GrowAccount", "Data", "ReadMe.txt")));
			Assert.True(File.Exists(Path.Combine(cRun, "Desktop", "GrowAccount.lnk")));
		}

		[Fact]
		public void Load_enables_Update_only()
		{
			using (FormUGrowAccount01 form = Open())
			{
				Assert.True(Field<Button>(form, "bt_update").Enabled);
				Assert.False(Field<Button>(form, "bt_close").Enabled);
			}
		}

		[Fact]
		public void Update_over_http_installs_the_zip()
		{
			// The tests share cWeb and cService and may run in any order, so the service copy is
			// removed and only HTTP can supply the zip. File.Delete does nothing if the file is
			// absent.
			File.Delete(Path.Combine(cService, "GrowAccount01.zip"));
			TestFiles.MakeZip(Path.Combine(cWeb, "Downloads", "GrowAccount01.zip"), 100, "GrowAccount.lnk", "GrowAccount01.exe", "Data/ReadMe.txt");
			using (FormUGrowAccount01 form = Open())
			{
				Update(form);
				AssertInstalled(form);
			}
		}

		[Fact]
		public void Update_by_the_web_service_when_http_fails()
		{
			File.Delete(Path.Combine(cWeb, "Downloads", "GrowAccount01.zip"));
			string cZip = Path.Combine(cService, "GrowAccount01.zip");
			// Three stored entries of 20000 bytes make a zip of more than 60,000 bytes, much
			// larger than the 100-byte entries of the HTTP test.
			TestFiles.MakeZip(cZip, 20000, "GrowAccount.lnk", "GrowAccount01.exe", "Data/ReadMe.txt");
			using (FormUGrowAccount01 form = Open())
			{
				Update(form);
				AssertInstalled(form);
				// The zip left in the run folder must match the served one byte for byte, so the
				// parts fetched from the service must be joined in order, with nothing missing or
				// extra.
				Assert.Equal(File.ReadAllBytes(cZip), File.ReadAllBytes(Path.Combine(cRun, "GrowAccount01.zip")));
			}
		}

		[Fact]
		public void Update_shows_Download_Error_when_the_server_has_no_file_or_does_not_answer()
		{
			File.Delete(Path.Combine(cWeb, "Downloads", "GrowAccount01.zip"));
			File.Delete(Path.Combine(cService, "GrowAccount01.zip"));
			using (FormUGrowAccount01 form = Open())
			{
				Update(form);
				Assert.Equal("Download Error.", Field<Label>(form, "msg1").Text);
				Assert.False(Field<Button>(form, "bt_close").Enabled);
			}
			// DefaultWebProxy is process-wide. It is restored in finally so that later tests reach
			// the server again even if an assertion here fails.
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
			try
			{
				using (FormUGrowAccount01 form = Open())
				{
					Update(form);
					Assert.Equal("Download Error.", Field<Label>(form, "msg1").Text);
				}
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
			}
		}
	}
}
