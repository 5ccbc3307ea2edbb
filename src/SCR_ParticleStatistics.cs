/*
 * Keeps a static list of effect objects and counts particles on them. Each object adds itself in
 * Start and removes itself when disabled or destroyed. The two static queries look only at each
 * object and its direct children: one counts ParticleSystem components, the other sums their live
 * particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCR_ParticleStatistics : MonoBehaviour {

    static private List<GameObject> m_EffectObjs = new List<GameObject>();
    public SCR_ParticleStatistics() { }

	
    void Start()
    {
        // Start runs once per component, so an object enabled again after OnDisable is not added
        // back.
        m_EffectObjs.Add(gameObject);
    }

    void OnDestroy()
    {
        m_EffectObjs.Remove(gameObject);
    }

    void OnDisable()
    {
        m_EffectObjs.Remove(gameObject);
    }

    static public int GetParticleSystemCounts()
    {
        int count = 0;
        for(int i = 0;i < m_EffectObjs.Count;i++)
        {
            ParticleSystem effect = m_EffectObjs[i].GetComponent<ParticleSystem>();
            if(effect)
            {
                count++;
            }
            // Only direct children are checked; grandchildren are not counted.
            for(int j = 0;j < m_EffectObjs[i].transform.childCount;j++)
            {
                effect = m_EffectObjs[i].transform.GetChild(j).gameObject.GetComponent<ParticleSystem>();
                if (effect)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same walk as GetParticleSystemCounts, but adds each system's current particleCount instead
    /// of one.
    /// </summary>
    static public int GetParticleCounts()
    {
        int count = 0;
        for (int i = 0; i < m_EffectObjs.Count; i++)
        {
            ParticleSystem effect = m_EffectObjs[i].GetComponent<ParticleSystem>();
            if (effect)
            {
                count += effect.particleCount;
            }
            for (int j = 0; j < m_EffectObjs[i].transform.childCount; j++)
            {
                effect = m_EffectObjs[i].transform.GetChild(j).gameObject.GetComponent<ParticleSystem>();
                if (effect)
                {
                    count += effect.particleCount;
                }
            }
        }
        return count;
    }
}
