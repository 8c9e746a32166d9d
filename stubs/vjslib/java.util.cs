// Stand-in for J#'s class library (vjslib.dll): java.util.Enumeration.
namespace java.util
{
	public interface Enumeration
	{
		bool hasMoreElements();
		object nextElement();
	}
}
