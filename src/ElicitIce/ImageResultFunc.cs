/*
 * Declares a callback that receives the path of an image.
 */
namespace ElicitIce
{
    public delegate void ImageResultFunc(string pathToImg);
}
