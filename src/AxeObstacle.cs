/*
 * Swings two axes in opposite directions around one shared pivot, reversing each time the axe
 * turning negatively reaches its limit, and matches its sound on or off to the UI object's audio
 * setting.
 */
using UnityEngine;

public class AxeObstacle : MonoBehaviour {

    enum DIRECTION
    {
        SWING_RIGHT = 0,
        SWING_LEFT
    };

    public GameObject m_pAxe1;
    public GameObject m_pAxe2;
    public GameObject m_pAxePivot;

    /// <summary>
    /// Current swing; it flips only when the axe turning negatively reaches -0.5, never on the
    /// other axe.
    /// </summary>
    DIRECTION m_eLeftDirection;

	// Use this for initialization
	void Awake () {
        m_eLeftDirection = DIRECTION.SWING_LEFT;

        // If an object named UI exists, this obstacle's sound is switched on or off to match the
        // UI's audio source.
        GameObject ui = GameObject.Find("UI");
        if (ui)
            GetComponent<AudioSource>().enabled = ui.GetComponent<AudioSource>().enabled;

    }
	
	// Update is called once per frame
	void Update () {
        if (m_pAxePivot) {
            switch (m_eLeftDirection)
            {
                case DIRECTION.SWING_LEFT:
                    // These read the rotation quaternion's z component, not an angle: about the z
                    // axis it equals sin(angle/2), so 0.5 is 60 degrees. Below zero the axe turns
                    // 100 degrees per second, then 70 until 0.5, where it waits.
                    if (m_pAxe1.transform.rotation.z < 0.0f)
                        m_pAxe1.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, 100.0f * Time.deltaTime);
                    else if (m_pAxe1.transform.rotation.z < 0.5f)
                        m_pAxe1.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, 70.0f * Time.deltaTime);
                    if (m_pAxe2.transform.rotation.z > 0.0f)
                        m_pAxe2.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, -100.0f * Time.deltaTime);
                    else if (m_pAxe2.transform.rotation.z > -0.5f)
                        m_pAxe2.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, -70.0f * Time.deltaTime);
                    else
                    {
                        m_eLeftDirection = DIRECTION.SWING_RIGHT;

                        // Snaps both axes exactly to their limits so the next swing starts from
                        // matching positions despite any overshoot.
                        m_pAxe1.transform.rotation = new Quaternion(m_pAxe1.transform.rotation.x, m_pAxe1.transform.rotation.y, 0.5f, m_pAxe1.transform.rotation.w);
                        m_pAxe2.transform.rotation = new Quaternion(m_pAxe2.transform.rotation.x, m_pAxe2.transform.rotation.y, -0.5f, m_pAxe2.transform.rotation.w);
                    }

                break;

                case DIRECTION.SWING_RIGHT:
                    // Same motion with the axes' roles swapped; the first axe reaching -0.5
                    // returns to swinging left.
                    if (m_pAxe2.transform.rotation.z < 0.0f)
                        m_pAxe2.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, 100.0f * Time.deltaTime);
                    else if (m_pAxe2.transform.rotation.z < 0.5f)
                        m_pAxe2.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, 70.0f * Time.deltaTime);
                    if (m_pAxe1.transform.rotation.z > 0.0f)
                        m_pAxe1.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, -100.0f * Time.deltaTime);
                    else if (m_pAxe1.transform.rotation.z > -0.5f)
                        m_pAxe1.transform.RotateAround(m_pAxePivot.transform.position, Vector3.forward, -70.0f * Time.deltaTime);
                    else
                    {
                        m_eLeftDirection = DIRECTION.SWING_LEFT;

                        m_pAxe1.transform.rotation = new Quaternion(m_pAxe1.transform.rotation.x, m_pAxe1.transform.rotation.y, -0.5f, m_pAxe1.transform.rotation.w);
                        m_pAxe2.transform.rotation = new Quaternion(m_pAxe2.transform.rotation.x, m_pAxe2.transform.rotation.y, 0.5f, m_pAxe2.transform.rotation.w);
                    }
                break;
            }
        }
	}
}
