/*
 * Callback contract, handed the file name once a thumbnail file is ready.
 */
namespace HardwareInterface
{
	public interface ThumbnailListener
	{
		void OnThumbnailFileReady(string fileName);
	}
}
