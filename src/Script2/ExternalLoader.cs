/*
 * Loads a sprite from an image file under the images directory, as directory/name plus .png or
 * .jpg, with its pivot at the bottom centre. If the file is missing or reading it throws, the
 * sprite is taken by name from the updatable asset bundle instead.
 */
using UnityEngine;
using System.IO;

public class ExternalLoader
{
	public enum ImageType
	{
		PNG = 0,
		JPG
	};

	public static Sprite LoadSprite(string directoryName, string imageName,int width, int height, ImageType type)
	{
		string path = MainGameRoot.GetImagesDirectoryPath() + "/" + directoryName + "/" + imageName;
		switch(type)
		{
			case ImageType.PNG:
				path += ".png";
				break;
			case ImageType.JPG:
				path += ".jpg";
				break;
		}

		Sprite result = null;
		if(File.Exists(path))
		{
			try
			{
				byte[] bytes  = File.ReadAllBytes(path);
				// LoadImage resizes the texture to the image's own size, so width and height only
				// set the size it starts with.
				Texture2D t2d = new Texture2D(width, height, TextureFormat.ARGB32, false);
				t2d.filterMode = FilterMode.Bilinear;
				t2d.LoadImage(bytes);

				result = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f,0f));
			}
			catch
			{
				
			}
		}

		if(result == null)
		{
			result = MainGameRoot.s_ab_Updatable.LoadAsset<Sprite>(imageName);

		}

		return result;
	}	
}
