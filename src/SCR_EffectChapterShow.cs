/*
 * While enabled, deactivates and reactivates the effect object to restart it, once on enable and
 * then every three seconds.
 */
using UnityEngine;

public class SCR_EffectChapterShow : MonoBehaviour {

    public GameObject _goEffect;

    void OnEnable()
    {
        _goEffect.SetActive(false);
        _goEffect.SetActive(true);

        m_fShowtime = 3f;
    }

    private float m_fShowtime;
	void Update ()
	{
	    m_fShowtime -= Time.deltaTime;
	    if (m_fShowtime <= 0)
	    {
            _goEffect.SetActive(false);
            _goEffect.SetActive(true);

	        m_fShowtime = 3f;
	    }
	}
}
