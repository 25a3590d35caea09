/*
 * A platform service that resizes image bytes to a maximum width and height.
 */
namespace TalveDex.Interfaces
{
    public interface IImageResizer
    {
        byte[] ResizeImage(byte[] imageData, int maxWidthHeight);
    }
}
