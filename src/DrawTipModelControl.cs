/*
 * Drives a hint model whose main texture slides in and whose colour then fades out as one progress
 * value rises, with a tracing particle effect shaped to the same mesh. Create instantiates the
 * prefab, adds this component and calls Init, which caches the material colour, resets both
 * effects and spawns the particles. Callers then feed progress through SetIconState: the range 0
 * to 0.25 drives the texture slide, 0.25 to 1 drives the fade, and ShowFinished turns true once
 * the slide has fully run.
 */
using UnityEngine;
using ZenmeNia;
using System.Collections.Generic;

public class DrawTipModelControl:MonoBehaviour
{
	private MeshRenderer m_Render;
	private ParticleSystem m_Particle;
	private Renderer[] m_ParticleRenderers;
	private string m_ModelName;
	/// <summary>
	/// True only when the last offset input was at or above middlePercent, because SetTextureOffset
	/// rescales that clamped input to exactly 1.
	/// </summary>
	public bool ShowFinished{ get { return m_OffsetPercent == 1; } }
	private float m_OffsetPercent;
	private const float middlePercent = 0.25f;
	private float m_PrePercent;
	private Color m_TipColor;
	private List<Color> m_ParticleColors;

	public string ModelName{ get { return m_ModelName; } }
	public static DrawTipModelControl Create (string path, string name,Transform parent)
	{
		GameObject effect = TallenorLoad.Instantiate (path,parent,TallenorLoad.TransStayOption.Local);
		DrawTipModelControl control = effect.AddComponent<DrawTipModelControl> ();
		control.Init (name);
		return control;
	}

	public void Init(string name)
	{
		m_ModelName = name;
		m_Render = GetComponent<MeshRenderer> ();
		m_TipColor=m_Render.material.GetColor ("_Color");
		SetTextureOffset (0);
		SetTextureAlpha (0);
		AddParticle ();
	}

	private void SetTextureOffset(float percent){
		// Maps 0..0.25 onto 0..1; for example 0.1 becomes 0.4, giving a texture offset of -0.4 and
		// a particle tint alpha of 0.2.
		percent = Mathf.Clamp(percent, 0, middlePercent) / middlePercent;
		m_OffsetPercent = percent;
		Vector2 offset = new Vector2 (percent * (-1), 0);
		m_Render.material.SetTextureOffset ("_MainTex", offset);
		Color color = new Color (1, 1, 1, percent * 0.5f);
		if (m_Particle != null && m_Particle.gameObject.activeInHierarchy) {
			foreach (var render in m_ParticleRenderers) {
				render.material.SetColor ("_TintColor",color);
			}
		}
	}

	private void SetTextureAlpha(float percent){
		// Maps 0.25..1 onto alpha 1..0; for example 0.625 gives 1 - 0.375/0.75 = 0.5, and any
		// input at or below 0.25 keeps full alpha.
		percent = 1-(Mathf.Clamp (percent, middlePercent, 1)-middlePercent)/(1-middlePercent);
		m_TipColor.a = percent;
		m_Render.material.SetColor ("_Color",m_TipColor);
		// Particle alpha runs from 0.5 down to 0.25 as the model fades, so a model alpha of 0.5
		// gives 0.375.
		float particleAlpha = middlePercent + middlePercent * percent;
		if (m_Particle != null && m_Particle.gameObject.activeInHierarchy) {
			for (int i = 0; i < m_ParticleRenderers.Length; i++) {
				Color pc = m_ParticleColors [i];
				pc.a = particleAlpha;
				m_ParticleRenderers [i].material.SetColor ("_TintColor",pc);
			}
		}
	}

	private void AddParticle(){
		string path = "particle_tracing_line_01";
		m_Particle = TallenorLoad.Instantiate<ParticleSystem> (path,m_Render.transform,TallenorLoad.TransStayOption.Local);
		Mesh mesh=m_Render.GetComponent<MeshFilter> ().mesh;
		ParticleSystem [] particles=m_Particle.GetComponentsInChildren<ParticleSystem> ();
		foreach (var item in particles) {
			var shape=item.shape;
			shape.mesh = mesh;
		}
		m_ParticleRenderers = m_Particle.GetComponentsInChildren<Renderer> ();
		m_Particle.gameObject.SetActive (false);
		m_Particle.gameObject.SetActive (true);
		// The original tint of each renderer is cached in the same order as m_ParticleRenderers,
		// so SetTextureAlpha can change only the alpha and keep each colour.
		m_ParticleColors=new List<Color>();
		for (int i = 0; i < m_ParticleRenderers.Length; i++) {
			m_ParticleColors.Add ( m_ParticleRenderers [i].material.GetColor ("_TintColor"));
		}
	}

	public void SetIconState(float percent){
		// The particle object is re-enabled only when progress crosses 0.25 upwards between two
		// calls.
		if (m_PrePercent < middlePercent && percent > middlePercent) {
			m_Particle.gameObject.SetActive (true);
		}
		SetTextureOffset (percent);
		// Runs after SetTextureOffset, so its per-renderer tint is the one left on the particles.
		SetTextureAlpha (percent);
		m_PrePercent = percent;
	}
}
