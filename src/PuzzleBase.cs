using UnityEngine;

/// <summary>
/// Activation shared by all puzzles: the puzzle last made Active is ActivePuzzle, and while there
/// is one the hint meter's writes go through it (HintStatus.Fullness).
/// </summary>
public class PuzzleBase : MonoBehaviour
{
	private static PuzzleBase s_activePuzzle;

	private bool m_active;

	/// <summary>
	/// The active puzzle, null (by the engine's test) when none is.
	/// </summary>
	public static PuzzleBase ActivePuzzle
	{
		get { return s_activePuzzle; }
	}

	public bool Active
	{
		get { return m_active; }
		set
		{
			m_active = value;
			if (value)
				s_activePuzzle = this;
			else if (s_activePuzzle == this)
				s_activePuzzle = null;
		}
	}

	/// <summary>
	/// Fills the hint meter (clamped to 0 to 1).
	/// </summary>
	public float HintFillFactor
	{
		set
		{
			// Fullness hands its writes to the active puzzle, so the puzzle steps aside for its own.
			PuzzleBase active = s_activePuzzle;
			s_activePuzzle = null;
			HintStatus.Fullness = value;
			s_activePuzzle = active;
		}
	}
}
