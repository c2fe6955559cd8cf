/*
 * Checks each frame and destroys its GameObject once the attached ParticleSystem is no longer
 * alive; with no ParticleSystem it does nothing.
 */
using UnityEngine;

public class ParticleAutoDestory : MonoBehaviour
{
    void Update()
    {
        if (this.gameObject.GetComponent<ParticleSystem>()==null)
        {
            return;
        }
        if (!this.gameObject.GetComponent<ParticleSystem>().IsAlive())
        {
            GameObject.Destroy(this.gameObject);
        }
    }  
}
