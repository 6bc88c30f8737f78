/*
 * A short-lived shot: it hides after 0.15 seconds, is destroyed after one second, or at once when
 * it hits anything.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    private float m_fLifeTimer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(m_fLifeTimer > 0.15f)
            GetComponent<Renderer>().enabled = false;

        if (m_fLifeTimer < 1.0f)
            m_fLifeTimer += Time.deltaTime;
        else
        {
            m_fLifeTimer = 0.0f;
            Destroy(gameObject);
        }
	}

    void OnCollisionEnter(Collision p_pCollision)
    {
        Destroy(gameObject);
    }
}
