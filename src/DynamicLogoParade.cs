/*
 * Loads numbered logo images from StreamingAssets/Logos and shows each one on a renderer while an
 * Animation plays, then loads m_nextScene. A file whose name carries the current language suffix
 * is preferred over the plain one. Loading stops at the first index with neither file, so a gap in
 * the numbering hides all later logos. When no file is found at all, the scene changes at once.
 * Input can cut each logo short once m_minDisplayTime has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DynamicLogoParade : MonoBehaviour 
{
	[SerializeField] private Texture2D[] m_staticLogos;

	[SerializeField] private Animation m_animation;
	[SerializeField] private Renderer m_renderer;
	[SerializeField] private float m_minDisplayTime = 1f;
	[SerializeField] private string m_nextScene;

    private bool m_bSkip = false;

	private void Start()
	{
		StartCoroutine(AcquireImagesAndGo());
	}

	private IEnumerator AcquireImagesAndGo()
	{
        Debug.Log("Loading logo images, starting: " + Time.realtimeSinceStartup);
		bool noMoreImages = false;
		int count = 0;

		List<Texture2D> logos = new List<Texture2D>();

		while(!noMoreImages)
		{
            // For index 2 this checks "Logo2.png" and, with the current language string inserted
            // before the extension, the localized name.
            string path = Path.Combine(Path.Combine(Paths.StreamingAssetsPath, "Logos"), "Logo" + count + ".png");
            string localizedPath = Path.Combine(Path.Combine(Paths.StreamingAssetsPath, "Logos"), "Logo" + count + LocalText.CurrentLanguage + ".png");
            Debug.Log("Checking path: " + path);
            
			if (System.IO.File.Exists(localizedPath))
            {
                Debug.Log("Found localized logo!");
                // A 2x2 placeholder; LoadImage replaces its size with that of the decoded file.
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                tex.LoadImage(System.IO.File.ReadAllBytes(localizedPath));
                logos.Add(tex);
                count++;
            }
            else if (System.IO.File.Exists(path))
            {
                Debug.Log("Found logo!");
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				tex.LoadImage(System.IO.File.ReadAllBytes(path));
				logos.Add(tex);
				count++;
			}
			else
			{
                Debug.Log("File doesn't exist.");
                noMoreImages = true;
            }
		}

        Debug.Log("Found " + count + " logos to display at " + Time.realtimeSinceStartup);
        for (int i = 0; i < logos.Count; i++)
		{
			m_renderer.material.mainTexture = logos[i];

            Debug.Log("Playing animation for logo " + i);
			m_animation.Play();

			// Waits for the clip's length, or less if a skip is requested. The rewind resets the
			// animation before the next logo plays.
			yield return StartCoroutine(SkippableWaitForSeconds(m_animation.clip.length));
            m_animation.Rewind();
        }

        Debug.Log("Going to next scene.");
		GoToNextScene();
	}
    
    /// <summary>
    /// Sets a skip request that SkippableWaitForSeconds consumes.
    /// </summary>
    private void OnInputDown()
    {
        m_bSkip = true;
    }

    private void GoToNextScene()
    {
    	m_animation.Rewind();
        Node.LoadNode(m_nextScene);
    }

    private IEnumerator SkippableWaitForSeconds(float waitTime)
    {
        float startTime = Time.time;
        while (true)
        {
            // A skip is honoured only after m_minDisplayTime. With a 3 s clip and a 1 s minimum, a
            // press at 0.5 s ends the wait just after 1 s. The flag is cleared however the wait
            // ends, so a press never carries over to the next logo.
            if (Time.time - startTime > waitTime || (m_bSkip && (Time.time - startTime) > m_minDisplayTime))
            {
                m_bSkip = false;
                break;
            }

            yield return 1;
        }

        yield break;
    }
}
