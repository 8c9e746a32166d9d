/*
 * Signature of a parameterless method returning a java.util.Enumeration, as EnumerationAdapter
 * expects.
 */
namespace wr_Lib1.Zip
{
	public delegate java.util.Enumeration EnumerationMethod();
}
