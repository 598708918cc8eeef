/*
 * Destroys its own GameObject once the attached ParticleSystem is no longer alive.
 */
using UnityEngine;

public class ParticleSystemDestroyer : MonoBehaviour
{
     ParticleSystem ps;

    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }
    public void Update()
    {
        if (ps && !ps.IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
