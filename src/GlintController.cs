/*
 * A static registry of the current level's glints. A glint registering from a different level
 * index clears the list first. Update plays one random glint every s_glintDelay seconds, and
 * ShowAllGlints plays every glint at once and restarts that timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlintController : MonoBehaviour
{
    private static GlintController s_instance;
    private static float s_endTime = 0f;
    private static int s_curLevelIndex = -1;
    private static List<Glint> s_glints = new List<Glint>();
    private static bool s_glinting
    {
        get { return !(s_glints.Count == 0); }
    }
    
    private void Awake()
    {
        if( s_instance != null )
            return;

        s_instance = this;
    }

    private void Start()
    {
        RemoveGlints();
    }

    public static void AddGlint(Glint g, int levelIndex)
    {
        if (s_curLevelIndex != levelIndex)
        {
            s_glints.Clear();
            s_curLevelIndex = levelIndex;
        }
        // The Contains check keeps each glint listed once, however often its state changes.
        if (!s_glints.Contains(g))
            s_glints.Add(g);
    }

    public static void RemoveGlints()
    {
        s_glints.RemoveAll(delegate(Glint g) { return g.RemoveGlint(); });
    }

    public static void ShowAllGlints()
    {
        if (!s_glinting)
            return;

        s_endTime = Time.time + DifficultyManager.s_glintDelay;

        for (int i = 0; i < s_glints.Count; i++)
        {
            s_glints[i].Play();
        }
    }

    private void Update()
    {
        if( s_glinting )
        {
            // A delay equal to the range's maximum turns periodic glints off. When a zoomup is
            // open or a character is speaking, the timer still restarts, so the next try waits a
            // full delay.
            if (DifficultyManager.s_glintDelay != DifficultyManager.s_glintRange.y && s_endTime <= Time.time)
            {
                s_endTime = Time.time + DifficultyManager.s_glintDelay;

                if (Zoomup.Current == null && !CharacterDialog.Speaking())
                {
                    s_glints[Random.Range(0, s_glints.Count)].Play();
                }
            }
        }
    }
}
