/*
 * Shrinks encoded image bytes so the longer side equals greaterSide, keeping the aspect ratio, and
 * returns the result re-encoded as JPEG at quality 100.
 */
using Android.Graphics;
using TalveDex.Interfaces;
using System;
using System.IO;

namespace TalveDex.Droid.Models
{
    public class ImageResizer : IImageResizer
    {
        public byte[] ResizeImage(byte[] imageData, int greaterSide)
        {
            var originalBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            // Bytes that Android cannot decode give null.
            if (originalBitmap == null) return null;


            decimal originalHeight = originalBitmap.Height,
                originalWidth = originalBitmap.Width;

            // When both sides are under the limit, the input bytes come back untouched and are not
            // re-encoded. A side exactly equal to greaterSide still goes through scaling and
            // re-encoding.
            if (originalHeight < greaterSide && originalWidth < greaterSide)
            {
                originalBitmap.Recycle();
                return imageData;
            }

            int newHeight, newWidth;


            // The sides are decimals, so the ratio is not truncated. Example: 3000 wide by 4000
            // high with greaterSide 1000 gives height 1000 and width floor(0.75 × 1000) = 750.
            if (originalHeight >= originalWidth) // height is greater side
            {
                newHeight = greaterSide;
                newWidth = (int)Math.Floor(originalWidth / originalHeight * greaterSide);
            }
            else // width is greater side
            {
                newWidth = greaterSide;
                newHeight = (int)Math.Floor(originalHeight / originalWidth * greaterSide);
            }


            var resizedBitmap = Bitmap.CreateScaledBitmap(originalBitmap, newWidth, newHeight, false);

            using (var memStream = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, memStream);
                originalBitmap.Recycle();
                resizedBitmap.Recycle();
                return memStream.ToArray();
            }
        }
    }
}
