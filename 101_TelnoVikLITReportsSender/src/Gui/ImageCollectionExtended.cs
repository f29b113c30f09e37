/*
 * Hands out an index for each image in an image list, adding an image on first request and
 * returning its cached index on later requests.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public class ImageCollectionExtended : IImageCollectionExtended
	{
		public ImageCollectionExtended(ImageList imageList)
			: this(imageList.Images)
		{
		}

		public ImageCollectionExtended(ImageList.ImageCollection images)
		{
			this.images = images;
		}

		public int GetImageIndex(Image image)
		{
			if (imageMap.ContainsKey(image))
				return imageMap[image];
			images.Add(image);
			// The image was just appended, so it sits last: with three images already present, it
			// gets index 3.
			int imageIndex = images.Count-1;
			imageMap.Add(image, imageIndex);
			return imageIndex;
		}

		private readonly Dictionary<Image, int> imageMap = new Dictionary<Image, int>();
		private readonly ImageList.ImageCollection images;
	}
}
