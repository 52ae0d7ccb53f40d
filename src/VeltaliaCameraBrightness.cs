/*
 * Image effect that remaps screen brightness through a 256x2 grey ramp texture, bound to the
 * material as _RampTex for the blit. The ramp is rebuilt only when GameSettings.brightness plus
 * m_brightnessModifier, or m_invert, changes. With an offset of 128, entry i holds i/256, so entry
 * 255 is about 0.996.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VeltaliaCameraBrightness : ImageEffectBase
{
	public int m_brightnessModifier;
	int m_prevBrightnessOffset;
	public bool m_invert = false;
	bool m_prevInvert = false;
	
	int m_brightnessOffset { get {
			return GameSettings.brightness + m_brightnessModifier;
		}
	}
	
	protected Texture2D m_brightnessRamp;
	
	protected Texture2D m_brightness
	{
		get
		{
			// The old ramp is destroyed immediately before a new one is built, so only one ramp
			// texture is kept.
			if (m_brightnessRamp == null || m_prevBrightnessOffset != m_brightnessOffset || m_prevInvert != m_invert) {
				if (m_brightnessRamp != null) DestroyImmediate(m_brightnessRamp);
				m_brightnessRamp = new Texture2D(256, 2, TextureFormat.RGB24, false, false);
				m_brightnessRamp.name = "Brightness";
				m_brightnessRamp.filterMode = FilterMode.Point;
				m_brightnessRamp.wrapMode = TextureWrapMode.Clamp;
				m_brightnessRamp.anisoLevel = 0;

				for (int i = 0; i < 256; i++) {
					
					// Divides by the offset, then by 2. For example, with an offset of 64, entry
					// 128 gives 1.0; inverted, it gives 0.
					float brightness = (float)i / m_brightnessOffset / 2f;
					if (m_invert) {
						brightness = 1.0f - brightness;	
					}
					Color c = new Color(brightness, brightness, brightness);
					m_brightnessRamp.SetPixel(i, 0, c);
					m_brightnessRamp.SetPixel(i, 1, c);
				}

				m_prevInvert = m_invert;
				m_prevBrightnessOffset = m_brightnessOffset;
				m_brightnessRamp.Apply();
			}
			return m_brightnessRamp;
		}
	}
	protected override void Start()
	{
		// The ramp is still null here, so it is built on the first render anyway.
		m_prevBrightnessOffset = m_brightnessOffset;
		base.Start();
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture ("_RampTex", m_brightness);		
		Graphics.Blit (source, destination, material);
	}
}
