/*
 * Extends the generated Service1 web-service client so its Url can be set whole or built from a
 * host under /WS_WRS1/Service1.asmx.
 */
using System.Windows.Forms;
using System.Security.Principal;

namespace UGrowAccount01
{
	public class WS_Server : UGrowAccount01.WS_WRS11.Service1
	{
		public WS_Server()
		{
		}
		public WS_Server(string cUrl)
		{
			this.setURL(cUrl);
		}
		public void setURL(string cUrl)
		{
			this.Url = cUrl;
		}
		public void setServer(string cHost)
		{
			this.Url = "http://" + cHost + "/WS_WRS1/Service1.asmx";
		}
	}
}
