using UnityEngine;

using System.Collections.Generic;

public class LetterParent : MonoBehaviour {
    public List<string> LetterChars;
    public List<GameObject> LetterGameObjects;

	void Start() {
	
		for(int tempcount = 0; tempcount < LetterGameObjects.Count; tempcount ++) {
			// Letters start fully transparent, so none is shown until UpdateLetter fades one in.
			LetterGameObjects[tempcount].GetComponent<Sprite>().m_tintColor = new Color(0.5f,0.5f,0.5f,0f);
		}
	}
	//called from game controller to update corresponding letters at the same time as graphics
    public void UpdateLetter(char Letter)
    {
		//go through list of charachters
        for (int i = 0; i < LetterChars.Count; i++)
        {
			// if the charachter or letter has the same string
            if (LetterChars[i][0] == Letter)
            {
				//use the same name for the animations as charachter string
				LetterGameObjects[i].animation.Play("Fade In");
				//this charachter matches an arbitraty target string
            }
            else
            {
				//this character does not match the target
               LetterGameObjects[i].animation.Play("Fade Out");
            }
        }
    }
}
