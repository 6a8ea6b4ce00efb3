// Stand-in for uniSWF's pumpkin.swf.SwfURI: which SWF file and which exported symbol (linkage) a clip comes from.
namespace pumpkin.swf
{
	public class SwfURI
	{
		public string swf;
		public string linkage;

		public SwfURI(string swf, string linkage)
		{
			this.swf = swf;
			this.linkage = linkage;
		}
	}
}
