/*
 * Loads textures stored as raw image bytes in Resources into fixed sets of materials, and unloads
 * them again. Each coroutine walks a set, decodes each path into a new Texture2D, assigns it as
 * the material's main texture and waits a frame before the next one. After the last texture it
 * invokes an optional completion callback. Background materials are loaded one map at a time by
 * "BG" plus the map number, guarded by a flag. The instance is published statically in Awake and
 * survives scene loads, and two further methods rewrite image files on disk.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SpineTextureManager : MonoBehaviour
{
	/// <summary>
	/// Each material array pairs by index with the path array below it, so each path array needs at
	/// least as many entries as its material array.
	/// </summary>
	public Material[]	m_FirstSceneMaterials;
	public string[]		m_FirstSceneTexturePath;

	public Material[]	m_PermanentMaterials;
	public string[]		m_PermanentTexturePath;

	public Material[]	m_IngameMatList;
	public string[]		m_IngameTexturePath;

	public Material[]	m_BackgroundMaterials;
	public string[]		m_BackgroundTexturePath;
	#region Instance

	private static SpineTextureManager m_sInstance = null;
	public static SpineTextureManager Instance
	{
		get
		{
			return m_sInstance;
		}
	}
	void Awake()
	{
		// The static instance is whichever object ran Awake last; DontDestroyOnLoad keeps it alive
		// across scene loads.
		m_sInstance = this;
		DontDestroyOnLoad(gameObject);
	}
	#endregion

	public void LoadBackgroundMaterialByName(int map)
	{
		// While a background load runs, further requests are dropped rather than queued, and the
		// coroutine clears the flag when it finishes. Map 3 looks for a material named BG3.
		if(isLoadingBGMat)
			return;
		
		isLoadingBGMat = true;
		string n = "BG" + map;
		StartCoroutine(coLoadBacgkroundMaterialByName(n));
	}

	/// <returns>The background material.</returns>
	public Material GetBackgroundMaterial(int map)
	{
		string n = "BG" + map;
		for (int i = 0; i < m_BackgroundMaterials.Length; i++)
		{
			string path = m_BackgroundTexturePath[i];
			Material iBGM = m_BackgroundMaterials[i];

			if (iBGM.name == n)
				return iBGM;
		}
		return null;

	}
	/// <summary>
	/// Destroys the loaded texture and nulls the slot, which lets a later load for the same map
	/// reload it, since loading skips materials that still hold a texture.
	/// </summary>
	public void UnloadBackgroundMaterialByName(int map)
	{
		string n = "BG" + map;
		for (int i = 0; i < m_BackgroundMaterials.Length; i++)
		{
			string path = m_BackgroundTexturePath[i];
			Material iBGM = m_BackgroundMaterials[i];

			if (iBGM.name == n)
			{
				if (iBGM.mainTexture != null)
				{
					Texture tex = iBGM.mainTexture;
					iBGM.mainTexture = null;

					DestroyImmediate(tex);
				}
			}
		}
	}

	#region Load asset
	private IEnumerator coLoadBacgkroundMaterialByName(string name, TaskCompleteDelegate onComplete = null)
	{
		for (int i = 0; i < m_BackgroundMaterials.Length; i++)
		{
			string path = m_BackgroundTexturePath[i];
			Material iBGM = m_BackgroundMaterials[i];
			// Only a material with the requested name and no texture yet is loaded, and the frame
			// wait follows only an actual load.
			if (iBGM != null && iBGM.name == name && iBGM.mainTexture == null)
			{
				iBGM.mainTexture = LoadBackgroundTextureFromBytesFile(path);
				yield return Yielders.EndOfFrame;
			}
		}

		if (onComplete != null)
			onComplete();
		isLoadingBGMat = false;
	}
	private IEnumerator coLoadBacgkroundMaterial(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_BackgroundMaterials.Length; i++)
		{
			string path = m_BackgroundTexturePath[i];
			m_BackgroundMaterials[i].mainTexture = LoadBackgroundTextureFromBytesFile(path);
			yield return Yielders.EndOfFrame;
		}

		if(onComplete != null)
			onComplete();
	}

	bool isLoadingBGMat;
	bool bFirst = true;

	public void LoadFirstSceneMaterials(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coLoadFirstSceneMaterial(onComplete));
	}

	private IEnumerator coLoadFirstSceneMaterial(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_FirstSceneMaterials.Length; i++)
		{
			string path = m_FirstSceneTexturePath[i];
			m_FirstSceneMaterials[i].mainTexture = LoadTextureFromBytesFile(path);
			yield return Yielders.EndOfFrame;
		}

		if(onComplete != null)
			onComplete();
	}

	public void LoadPermanentMaterial(TaskCompleteDelegate onComplete = null)
	{
		StartCoroutine(coLoadPermanentMaterial(onComplete));
	}
	private IEnumerator coLoadPermanentMaterial(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_PermanentMaterials.Length; i++)
		{
			string path = m_PermanentTexturePath[i];
			m_PermanentMaterials[i].mainTexture = LoadTextureFromBytesFile(path);
			yield return Yielders.EndOfFrame;
		}

		if(onComplete != null)
			onComplete();
	}

	public void LoadIngameTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coLoadIngameTexture(onComplete));
	}
	public void ReleaseIngameTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coReleaseIngameTexture(onComplete));
	}
	private IEnumerator coLoadIngameTexture(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_IngameMatList.Length; i++)
		{
			// The prefix here combines with the loader's, so an entry "hero" resolves to the
			// Resources asset Textures/Spine/hero.
			string path = "Spine/" + m_IngameTexturePath[i];
			m_IngameMatList[i].mainTexture = LoadTextureFromBytesFile(path);
			yield return Yielders.EndOfFrame;
		}

		if(onComplete != null)
			onComplete();
	}

	private IEnumerator coReleaseIngameTexture(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_IngameMatList.Length; i++)
		{
			if(m_IngameMatList[i] != null && m_IngameMatList[i].mainTexture != null)
			{
				// DestroyImmediate frees the texture at once. The slot is then nulled so the
				// material keeps no destroyed reference, and a frame is waited after each release.
				GameObject.DestroyImmediate(m_IngameMatList[i].mainTexture);
				m_IngameMatList[i].mainTexture = null;
				yield return Yielders.EndOfFrame;
			}
		}

		if(onComplete != null)
			onComplete();
	}
	#endregion

	public delegate void TaskCompleteDelegate();

	/// <summary>
	/// Reads the TextAsset at Resources/Textures/path and returns null if it is absent. LoadImage
	/// resizes the 0x0 texture to the decoded image, and its pixels are copied into a fresh RGBA32
	/// texture without mipmaps. Apply(false, true) uploads that texture and drops its CPU-side
	/// copy, making it non-readable. Both textures take the last path segment as their name, so
	/// "Spine/hero" becomes "hero", and the temporary one is destroyed.
	/// </summary>
	public Texture2D LoadTextureFromBytesFile(string path)
	{
		Texture2D tempTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
		var bytes = Resources.Load<TextAsset>("Textures/"+path);

		if(bytes == null)
			return null;

		tempTex.LoadImage(bytes.bytes);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			tempTex.name = arr[arr.Length - 1];
		}
		else
			tempTex.name = path;
		
		var outTex = new Texture2D(tempTex.width, tempTex.height, TextureFormat.RGBA32, false);
		outTex.SetPixels(tempTex.GetPixels());
		outTex.Apply(false, true);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			outTex.name = arr[arr.Length - 1];
		}
		else
			outTex.name = path;
		
		DestroyImmediate(tempTex);
		
		return outTex;
	}

	/// <summary>
	/// Same pipeline as LoadTextureFromBytesFile, but it reads under Resources/Mine and sets Repeat
	/// wrap before Apply, so UVs outside 0 to 1 tile.
	/// </summary>
	public Texture2D LoadBackgroundTextureFromBytesFile(string path)
	{
		Texture2D tempTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
		var bytes = Resources.Load<TextAsset>("Mine/"+path);

		if(bytes == null)
			return null;

		tempTex.LoadImage(bytes.bytes);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			tempTex.name = arr[arr.Length - 1];
		}
		else
			tempTex.name = path;
		
		var outTex = new Texture2D(tempTex.width, tempTex.height, TextureFormat.RGBA32, false);
		outTex.SetPixels(tempTex.GetPixels());
		outTex.wrapMode = TextureWrapMode.Repeat;
		outTex.Apply(false, true);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			outTex.name = arr[arr.Length - 1];
		}
		else
			outTex.name = path;
		
		DestroyImmediate(tempTex);
		
		return outTex;
	}

	bool IsNeedToLoadSpine(int idx)
	{
		return true;
	}

	void ReAddTexture2DToMaterial()
	{
	}

	/// <summary>
	/// Decodes bytes from Resources/PngTextures/path as RGB24 and writes them, re-encoded as PNG,
	/// into the project's Assets/Resources/Textures folder under the last path segment, overwriting
	/// any file of that name. It then returns a non-readable copy, like the other loaders.
	/// </summary>
	public Texture2D TransBytesImageToPNG(string path)
	{
		Texture2D tempTex = new Texture2D(0, 0, TextureFormat.RGB24, false);
		var bytes = Resources.Load<TextAsset>("PngTextures/"+path);

		if(bytes == null)
			return null;

		tempTex.LoadImage(bytes.bytes);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			tempTex.name = arr[arr.Length - 1];
		}
		else
			tempTex.name = path;
		
		File.WriteAllBytes(Application.dataPath + "/../Assets/Resources/Textures/" + tempTex.name + ".png", tempTex.EncodeToPNG());

		var outTex = new Texture2D(tempTex.width, tempTex.height, TextureFormat.RGB24, false);
		outTex.SetPixels(tempTex.GetPixels());
		outTex.Apply(false, true);

		if(path.Contains("/"))
		{
			string[] arr = path.Split('/');
			outTex.name = arr[arr.Length - 1];
		}
		else
			outTex.name = path;
		
		DestroyImmediate(tempTex);
		
		return outTex;
	}

	/// <summary>
	/// Renames each .png directly inside Assets/Resources/Textures/Spine to a .bytes file. An
	/// existing .bytes file of the same name is deleted first, because File.Move fails when the
	/// destination exists; subfolders are not visited.
	/// </summary>
	public void Test()
	{
		string sPath = Application.dataPath + "/../Assets/Resources/Textures/Spine";
		string[] AllFiles;
		AllFiles = Directory.GetFiles(sPath);
		Debug.Log("Directory consists of " + AllFiles.Length + " files.");
		string Extension, NewFileName;
		foreach (string PreName in AllFiles)
		{
			Extension = Path.GetExtension(PreName);
			if (Extension == ".png")
			{
				NewFileName = Path.ChangeExtension(PreName, ".bytes");
				if (File.Exists(NewFileName))
					File.Delete(NewFileName);
				File.Move(PreName, NewFileName);
			}
		}
	}
}
