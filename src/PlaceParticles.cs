/*
 * Runs a round-robin pool of child particle systems. At start every child is stopped and hidden.
 * Each SetParticleEffect call moves the next one to the given point, shows it, plays it and
 * advances the index, wrapping to 0. With three children, calls use 0, 1, 2, 0, and so on, so a
 * fourth effect restarts the first. Every child must have a ParticleSystem.
 */
using UnityEngine;

public class PlaceParticles : MonoBehaviour {

    //variables
    private ParticleSystem[] ParticleSystems;
    private int ParticlesIndex;
	
    //common methods
    void Start () {
        SetStartVars();
	}

    //custom methods
    private void SetStartVars()
    {
        ParticleSystems = new ParticleSystem[transform.childCount];
        int index = 0;
        foreach (Transform child in transform)
        {
            ParticleSystems[index] = child.GetComponent<ParticleSystem>();
            index++;
        }

        for (int i = 0; i <= ParticleSystems.Length - 1; i++)
        {
            ParticleSystems[i].enableEmission = false;
            ParticleSystems[i].Stop();
            ParticleSystems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs Start to have run first, since the pool array is built there.
    /// </summary>
    public void SetParticleEffect(Vector2 particlesPosition)
    {
        PlaceNextParticles(particlesPosition);
        SetNextIndex();
    }
    private void PlaceNextParticles(Vector2 particlesPosition)
    {
        ParticleSystems[ParticlesIndex].gameObject.SetActive(true);
        // Only x and y are moved; the system keeps its own z.
        ParticleSystems[ParticlesIndex].transform.position = new Vector3(particlesPosition.x, particlesPosition.y, ParticleSystems[ParticlesIndex].transform.position.z);

        ParticleSystems[ParticlesIndex].enableEmission = true;
        ParticleSystems[ParticlesIndex].Play();
    }
    private void SetNextIndex()
    {
        if (ParticlesIndex < ParticleSystems.Length - 1)
        {
            ParticlesIndex += 1;
        }
        else
        {
            ParticlesIndex = 0;
        }
    }
}
