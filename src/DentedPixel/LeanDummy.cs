/*
 * An empty class in the DentedPixel namespace with no members or behaviour.
 */
namespace DentedPixel{
	public class LeanDummy{
	}
}
