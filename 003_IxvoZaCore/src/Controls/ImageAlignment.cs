/*
 * Declares the two sides, left or right, an image can be aligned to.
 */
namespace IxvoZa.Core.Controls
{
    
    public enum ImageAlignment
    {
        Left, Right
    }
}
