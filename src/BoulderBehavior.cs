/*
 * Holds the boulder still for three seconds after it wakes, then each frame spins it and moves its
 * parent left at 55 units per second.
 */
using UnityEngine;

public class BoulderBehavior : MonoBehaviour {

    bool m_bBoulderRolling;

	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
        m_bBoulderRolling = false;
        Invoke("BoulderRoll", 3.0f);
    }

    void BoulderRoll()
    {
        m_bBoulderRolling = true;
    }

	// Update is called once per frame
	void Update () {
        if (m_bBoulderRolling)
        {
            transform.RotateAround(Vector3.forward, 10.0f * Time.deltaTime);
            transform.parent.Translate(new Vector3(-55.0f * Time.deltaTime, 0, 0));
        }    
	}
}
