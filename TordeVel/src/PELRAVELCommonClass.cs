/*
 * Declares a class with only an empty parameterless constructor.
 */
namespace TordeVel
{
	public class PELRAVELCommonClass
	{
		public PELRAVELCommonClass()
		{

		}
	}
}
