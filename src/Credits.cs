/*
 * Scrolls a list of credit lines up over a full-screen background. OnEnable starts the text at the
 * bottom edge, Update moves it up 40 pixels per second, and OnGUI draws each line below the
 * previous one. Each line's font size and spacing depend on its line type.
 */
using UnityEngine;
using System.Collections.Generic ;

/// <summary>
/// Marked serializable so the list of these lines can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class CreditLine
{
	public enum LineTypes
	{
		eNORMAL,
		eTITLE,
		eCOMPANY_TITLE
	} ;

	public string DiplayName = "" ;
	public LineTypes ELineType ;
} ;

public class Credits : MonoBehaviour {
	
	#region Inspector Variables

	public List<CreditLine> CreditNames = new List<CreditLine>();
	
	public Texture CreditsBackground ;
	
	public GUIStyle CreditsStyle ;
	
	#endregion
	
	#region Member Variables
	
	private Vector2 m_vTextPosition ;
	private float m_fScrollSpeed = 40 ;
	
	#endregion
	#region Private Methods

	/// <summary>
	/// Resets the start on every enable, so the credits replay from the bottom of the screen each
	/// time the object is re-enabled.
	/// </summary>
	void OnEnable()
	{
		m_vTextPosition.y = Screen.height;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		m_vTextPosition.y -= Time.deltaTime * m_fScrollSpeed ;
	}
	
	void OnGUI()
	{
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height ), CreditsBackground) ;

		float fLineOffset = 0.0f ;
		float fRectSize = 0.0f ;

		for( int i = 0 ; i < CreditNames.Count ; i++ )
		{
			if( CreditNames[i].ELineType == CreditLine.LineTypes.eCOMPANY_TITLE )
			{
				// Company titles use 40-point text and take 15% of screen height, while titles and
				// normal lines take 10%. The shared style's fontSize is overwritten for each line.
				CreditsStyle.fontSize = 40 ;
				fRectSize = Screen.height * 0.15f ;
			}
			else if( CreditNames[i].ELineType == CreditLine.LineTypes.eTITLE )
			{
				CreditsStyle.fontSize = 25 ;
				fRectSize = Screen.height * 0.10f ;
			}
			else if( CreditNames[i].ELineType == CreditLine.LineTypes.eNORMAL )
			{
				CreditsStyle.fontSize = 20 ;
				fRectSize = Screen.height * 0.10f ;
			}
			GUI.Label( new Rect(m_vTextPosition.x, m_vTextPosition.y + fLineOffset, Screen.width, Screen.height ), CreditNames[i].DiplayName, CreditsStyle ) ;

			fLineOffset += fRectSize ;
		}
	}
	
	#endregion
}
