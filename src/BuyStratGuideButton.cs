/*
 * Shows a button that opens a web address read from a text file in streaming assets, and removes
 * itself when that file is absent. Start fades the sprite in from empty. Update allows the hover
 * glow only in the "main" GUI mode. OnInputUp checks the file again, reads its first line, and
 * opens that address only when its URI scheme contains "http", and never in the editor.
 */
using UnityEngine;

[RequireComponent ( typeof ( BoxCollider ) )]

public class BuyStratGuideButton : MonoBehaviour
{
		
	public const string kUrlFilePath = "BuyStratGuideURL.txt";
	
	public HoverGlow m_hoverGlow;
	
	// Use this for initialization
	void Start ()
	{
		string filePath = System.IO.Path.Combine ( Paths.StreamingAssetsPath ,kUrlFilePath );	
		
		System.IO.FileInfo urlFile = new System.IO.FileInfo ( filePath );
		if ( !urlFile.Exists )
		{
			// No return follows this call, and Destroy takes effect at the end of the frame, so
			// the sprite setup below still runs once.
			Destroy ( this.gameObject );
		}
	
		Sprite sprite = gameObject.GetComponent<Sprite>();
		SpriteUV uv = sprite.GetSpriteUV();
 		// Clearing the UV first makes the fade below start from an empty sprite and end at the
 		// stored one.
 		sprite.SetSpriteUV(null);
		renderer.enabled = true; 
		sprite.FadeToSpriteUV(uv, 0.5f);
	
	}
	
	public void  Update ()
	{
		if(SystemGUI.GetCurrentMode() == "main")
			m_hoverGlow.CanGlow = true;
		else
			m_hoverGlow.CanGlow = false;
	
	}
	
	public void OnInputUp ()
	{
		string filePath = System.IO.Path.Combine ( Paths.StreamingAssetsPath ,kUrlFilePath );	
		
		System.IO.FileInfo urlFile = new System.IO.FileInfo ( filePath );
		if ( !urlFile.Exists )
		{
			UnityEngine.Debug.Log("No URL file found at: " + filePath);
			return;
		}
	
		try
		{
			System.IO.StreamReader urlFileReader = urlFile.OpenText();
			string urlString = urlFileReader.ReadLine ();
			urlFileReader.Close();

			// An empty file gives a null line, and a relative or malformed string also throws;
			// both cases reach the catch below.
			System.Uri outputURI = new System.Uri(urlString);

			// Any scheme containing "http" passes, so both "http" and "https" open, while "file"
			// or "ftp" are refused.
			if(outputURI.Scheme.IndexOf("http") < 0)
			{
				UnityEngine.Debug.LogWarning("URL found, but is not a web address.");
				return;
			}
			else{
				if ( !UnityEngine.Application.isEditor )
				{
					UnityEngine.Debug.Log("Going to URL: " + urlString);
					UnityEngine.Application.OpenURL  ( urlString );
				}
				else
				{
					UnityEngine.Debug.Log("Not going to URL because you're in the editor.");
				}
			}
		}
		catch(System.Exception e)
		{
			UnityEngine.Debug.LogWarning("URL file found, but there was a problem: " + e);
		}
	}
}
