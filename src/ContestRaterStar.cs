/*
 * Tints a star mesh green for a win or red for a failure. Start gives the renderer its own
 * material instance, so SetResult, which needs Start to have run, recolors only this star.
 */
using UnityEngine;
using Game.Role;
using Game.GLD;
using ZenmeNia;

public class ContestRaterStar : MonoBehaviour
{
    private MeshRenderer m_render;

    private Color dark = new Color(15f / 255f, 111f / 255f, 206f / 255f, 1);
    private Color win = new Color(0f / 255f, 233f / 255f, 88f / 255f, 1);
    private Color fail = new Color(255f / 255f, 44f / 255f, 30f / 255f, 1);


    void Start()
    {
        m_render = this.GetComponent<MeshRenderer>();
        m_render.material = UnityEngine.GameObject.Instantiate<Material>(m_render.material);
    }

    public void SetResult(bool winEnable)
    {
        m_render.material.SetColor("_Color", winEnable ? win : fail);
    }
}
