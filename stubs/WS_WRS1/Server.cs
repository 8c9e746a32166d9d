// Stand-in for the update server, which can't be had: it serves the files of one folder to GET
// by the request's path, and answers the SOAP calls getFileSize and getFile of the web service
// /WS_WRS1/Service1.asmx from the files of a second folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace WS_WRS1
{
	public class Server
	{
		private const string Tempuri = "http://tempuri.org/";
		private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";

		// WS_WRS1.exe PORT WEB_FOLDER SERVICE_FOLDER
		static void Main(string[] args)
		{
			Start(int.Parse(args[0]), args[1], args[2]);
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(int nPort, string cWebFolder, string cServiceFolder)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + nPort + "/");
			listener.Start();
			Thread thread = new Thread(() =>
			{
				while (listener.IsListening)
				{
					try
					{
						Answer(listener.GetContext(), cWebFolder, cServiceFolder);
					}
					catch (Exception e)
					{
						Console.Error.WriteLine(e.Message);
					}
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return listener;
		}

		private static void Answer(HttpListenerContext context, string cWebFolder, string cServiceFolder)
		{
			byte[] bBody;
			if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/WS_WRS1/Service1.asmx")
			{
				XmlDocument request = new XmlDocument();
				request.Load(context.Request.InputStream);
				XmlElement call = (XmlElement)request.GetElementsByTagName("Body", Soap)[0].FirstChild;
				string cFile = Path.Combine(cServiceFolder, call["cFileId", Tempuri].InnerText);
				string cResult;
				if (call.LocalName == "getFileSize")
				{
					cResult = File.Exists(cFile) ? new FileInfo(cFile).Length.ToString() : "0";
				}
				else
				{
					cResult = Convert.ToBase64String(ReadBlock(cFile, long.Parse(call["nPos", Tempuri].InnerText), long.Parse(call["nBlock", Tempuri].InnerText)));
				}
				bBody = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>"
					+ "<" + call.LocalName + "Response xmlns=\"" + Tempuri + "\"><" + call.LocalName + "Result>" + cResult + "</" + call.LocalName + "Result>"
					+ "</" + call.LocalName + "Response></soap:Body></soap:Envelope>");
				context.Response.ContentType = "text/xml; charset=utf-8";
			}
			else
			{
				string cFile = Path.Combine(cWebFolder, context.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(cFile))
				{
					bBody = File.ReadAllBytes(cFile);
				}
				else
				{
					bBody = new byte[0];
					context.Response.StatusCode = 404;
				}
			}
			context.Response.OutputStream.Write(bBody, 0, bBody.Length);
			context.Response.Close();
		}

		// Up to nBlock bytes of the file from nPos, or a single 0 byte when there is nothing there.
		private static byte[] ReadBlock(string cFile, long nPos, long nBlock)
		{
			if (!File.Exists(cFile)) return new byte[1];
			using (FileStream fs = new FileStream(cFile, FileMode.Open, FileAccess.Read))
			{
				if (nPos >= fs.Length) return new byte[1];
				byte[] bData = new byte[Math.Min(nBlock, fs.Length - nPos)];
				fs.Position = nPos;
				int nRead = 0;
				while (nRead < bData.Length) nRead += fs.Read(bData, nRead, bData.Length - nRead);
				return bData;
			}
		}
	}
}
