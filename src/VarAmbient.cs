using UnityEngine;

/// <summary>
/// A script that controls a single viable ambient track
/// </summary>
[AddComponentMenu("Game Building/Varying Ambient")]
public class VarAmbient : MonoBehaviour, IMetaStateControlled {

	public AudioClip m_ambient;
	protected AudioRequest m_outstandingRequest;
	protected MetaState m_controller;

	public int m_priority = 10;
	[HideInInspector]
	public LinkedBool[] m_info = new LinkedBool[0];

	/// <summary>
	/// The StateController associated with this object. Can be manually
	/// set, otherwise the nearest controller in the heirarchy will be
	/// used. Use of the hierarchy is recommended to allow for time
	/// travel, but will not work in some situations.
	/// </summary>
	/// <value>The controller.</value>
	public MetaState Controller {
		get {
			if ((Application.isEditor && !Application.isPlaying) ||
					!m_controller) { //clean the controller for editor use
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set {
			m_controller = value;
		}
	}

	public void OnMetaStateChange() {
		if (ShouldBePlaying()) {
			// A playing track is never swapped to match a new state; only stopping or starting
			// happens here.
			if (m_outstandingRequest == null) {
				//If there is no track playing, we should play one.
				//Do not change a playing track to match status.
				Play();
			}
		} else {
			Cancel();
		}
	}

	public bool ShouldBePlaying() {
		// The controller's State indexes m_info, so m_info needs an entry for every state;
		// SyncToMetaState keeps them in step.
		return m_info[Controller.State].val
			&& Layer.IsInputLayer(gameObject.layer);
	}

	public void SyncToMetaState() {
		if (Controller != null) {
			Controller.StandardSync(this, ref m_info);
		}
	}

	/// <summary>
	/// Play overwrites the request without cancelling, so callers check it is null first.
	/// </summary>
	protected void Play() {
		m_outstandingRequest = AudioManager.PlayAmb(m_ambient, m_priority);
	}

	protected void Cancel() {
		if (m_outstandingRequest != null) {
			AudioManager.CancelAmb(m_outstandingRequest);
			m_outstandingRequest = null;
		}
	}

	protected void OnDestroy() {
		Cancel();
	}

	protected void OnZoomupBeganOpening() {
		// Starts the ambient when a zoomup opens over a state that wants it but nothing is playing
		// yet.
		if (m_outstandingRequest == null
			&& ShouldBePlaying()) {

			Play();
		}
	}

	protected void OnZoomupFinishedClosing() {
		// We don't want ambient to change in the middle of a long fade,
		// so cancel everything once that's done.
		Cancel();
	}

	protected void Reset() {
		// Cleared before syncing so the controller rebuilds the entries from scratch.
		m_info = new LinkedBool[0];
		SyncToMetaState();
	}
}
