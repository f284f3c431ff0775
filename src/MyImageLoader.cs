/*
 * Loads an image stored as a bytes TextAsset under Resources/Textures and shows it on a
 * SpriteRenderer, a UI Image or a material, as m_Type selects. Decoded textures sit in a static
 * list shared by all loaders, keyed by path with a reference count. A successful load takes a
 * reference, and Reload or OnDestroy gives back the one held for m_LoadedPath, destroying the
 * texture at zero.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine.UI;

public class MyImageLoader : MonoBehaviour
{
	static List<ExternalTexture> m_TextureList = new List<ExternalTexture>();

	public Material m_Mat;
	public string m_Path;
	public bool m_NativeSize = false;
	public LoaderType m_Type;

	bool m_Loaded = false;
	/// <summary>
	/// Path of the cache entry this loader holds a reference to; RemoveTexture releases it by this
	/// key.
	/// </summary>
	string m_LoadedPath;
    
	void Awake()
	{
		
    	
	}

	// Use this for initialization
	void Start ()
	{	
		// Releases the earlier reference before loading again, so the count is not raised twice.
		if(m_Loaded)
			OnDestroy();

		LoadTextureFromBytesFile(m_Path);
	}

	public void Refresh()
	{
		if(m_Loaded)
			OnDestroy();
		
		LoadTextureFromBytesFile(m_Path);
	}

	public Texture2D GetTextureFromCache(string path)
	{
		for(int i = 0; i < m_TextureList.Count; i++)
		{
			// Exact string match; a hit adds a reference instead of decoding again.
			if(m_TextureList[i].path.Equals(path))
			{
				m_TextureList[i].refCount += 1;
				return m_TextureList[i].texture;
			}
		}

		TextAsset bindata = Resources.Load<TextAsset>("Textures/" + path);
		if(bindata != null)
		{	
			Texture2D texImage = new Texture2D(0, 0, TextureFormat.RGBA32, true);
			texImage.wrapMode = TextureWrapMode.Repeat;
			texImage.filterMode = FilterMode.Point;
			texImage.LoadImage(bindata.bytes, false);
			// Keeps the last path segment, e.g. "ui/icons/star" gives "star".
			if (path.Contains ("/")) {
				string[] name = path.Split ('/');
				texImage.name = name [name.Length - 1];
			} else {
				texImage.name = path;
			}

			Texture2D readableImage = new Texture2D(texImage.width, texImage.height, TextureFormat.RGBA32, true);
			readableImage.wrapMode = TextureWrapMode.Repeat;
			readableImage.filterMode = FilterMode.Point;
			readableImage.SetPixels(texImage.GetPixels());
			// Rebuilds mipmaps and, with the second true, drops the CPU-side pixel copy.
			readableImage.Apply(true, true);

			if (path.Contains ("/")) {
				string[] name = path.Split ('/');
				readableImage.name = name [name.Length - 1];
			} else {
				readableImage.name = path;
			}

			DestroyImmediate(texImage);

			ExternalTexture externalTexture = new ExternalTexture();
			externalTexture.texture = readableImage;
			externalTexture.path = path;
			externalTexture.refCount = 1;
			m_TextureList.Add(externalTexture);		

			return readableImage;
		}

		return null;
	}

	public void RemoveTexture(string path)
	{		
		for(int i = 0; i < m_TextureList.Count; i++)
		{
			if(m_TextureList[i].path.Equals(path))
			{
				m_TextureList[i].refCount -= 1;

				if(m_TextureList[i].refCount <= 0)
				{
					Destroy(m_TextureList[i].texture);
					m_TextureList.RemoveAt(i);
				}
				// Only the first match is released; the break also stops the loop after RemoveAt
				// shifts indices.
				break;
			}
		}
	}

	public void Reload()
	{
		// If this loader held the last reference to the same path, the texture is destroyed here
		// and decoded again from Resources.
		RemoveTexture(m_LoadedPath);
		m_LoadedPath = null;
		LoadTextureFromBytesFile(m_Path);
	}

	
	public void LoadTextureFromBytesFile(string path)
	{
		Texture2D texImage = GetTextureFromCache(path);
		// On a miss the current sprite and m_LoadedPath stay unchanged.
		if(texImage != null)
		{
			if (m_Type == LoaderType.SPRITE) 
			{
				Sprite newSprite = Sprite.Create (texImage, new Rect (0, 0, texImage.width, texImage.height), new Vector2 (0.5f, 0.5f));

				GetComponent<SpriteRenderer>().sprite = newSprite;
			} 
			else if(m_Type == LoaderType.IMAGE) 
			{
				Sprite newSprite = Sprite.Create (texImage, new Rect (0, 0, texImage.width, texImage.height), new Vector2 (0.5f, 0.5f));

				GetComponent<Image>().sprite = newSprite;

				if(m_NativeSize)
					GetComponent<Image>().SetNativeSize();
				
			}
			else if(m_Type == LoaderType.MATERIAL)
			{				
				m_Mat.SetTexture("_MainTex", texImage);
			}

			m_Loaded = true;
			m_LoadedPath = path;
		}
	}

	public void Clear()
	{
		// Only detaches the sprite; the cache reference stays until Reload or OnDestroy.
		if (m_Type == LoaderType.SPRITE) 
		{			
			GetComponent<SpriteRenderer>().sprite = null;
		} 
		else if(m_Type == LoaderType.IMAGE) 
		{			
			GetComponent<Image>().sprite = null;
			
		}		
	}

	public void OnDestroy()
	{
		// With m_LoadedPath null no entry matches, so a second call releases nothing.
		RemoveTexture(m_LoadedPath);
		m_LoadedPath = null;
	}
}
