/*
 * Collects the particle systems on this object and its children, and drives their start colour and
 * emission as one group. GrabParticleSystems must run before the other two methods, because they
 * only touch the collected list.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Components/Words/WordParticleEffectComponent")]
public class WordParticleEffectComponent : MonoBehaviour
{
    public List<ParticleSystem> particleSystemsToEffect;

    private void Awake()
    {
        
    }

    public void GrabParticleSystems()
    {
        particleSystemsToEffect = new List<ParticleSystem>();

        ParticleSystem[] particleComponents = GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particleComponents.Length; i++)
        {
            particleSystemsToEffect.Add(particleComponents[i]);
        }

        ParticleSystem[] patricleSystems = { };
        patricleSystems = GetComponents<ParticleSystem>();

        for (int i = 0; i < patricleSystems.Length; i++)
        {
            particleSystemsToEffect.Add(patricleSystems[i]);
        }
    }

    /// <summary>
    /// Keeps the first system's alpha and applies the given RGB, with that alpha, to every system.
    /// An empty list leaves everything untouched.
    /// </summary>
    public void ColorParticleSystems(Color startingColors)
    {
        if (particleSystemsToEffect.Count > 0)
        {
            startingColors.a = particleSystemsToEffect[0].startColor.a;

            for (int i = 0; i < particleSystemsToEffect.Count; i++)
            {
                particleSystemsToEffect[i].startColor = startingColors;
            }
        }
    }

    /// <summary>
    /// Recolours only when turning emission on, so turning it off leaves the last colour in place.
    /// </summary>
    public void EnableEmmisions(bool enable, Color colorOfParticles)
    {
        if (enable == true)
        {
            ColorParticleSystems(colorOfParticles);
        }

        for (int i = 0; i < particleSystemsToEffect.Count; i++)
        {
            particleSystemsToEffect[i].enableEmission = enable;
        }
    }
}
