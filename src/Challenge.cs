/*
 * Holds one challenge's display text and completed flag; the text starts empty and the flag false
 * until a caller sets them.
 */
using UnityEngine;

public class Challenge
{
	public void SetChallengeText( string p_strText )
	{
		m_strChallengeText = p_strText ;
	}

	public string GetChallengeText()
	{
		return m_strChallengeText ;
	}

	public void SetChallengeCompleted( bool p_bComplete )
	{
		m_bChallengeComplete = p_bComplete ;
	}

	public bool IsChallengeComplete()
	{
		return m_bChallengeComplete ;
	}

	private string m_strChallengeText = "" ;
	private bool m_bChallengeComplete = false ;
}
