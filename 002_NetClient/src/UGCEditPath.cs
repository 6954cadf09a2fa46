/*
 * Holds an integer style and turns a child named Sign about the Z axis by whole degrees.
 */
using UnityEngine;

public class UGCEditPath : MonoBehaviour
{
	private Transform m_Sign;
	private Transform sign { get { return m_Sign ?? (m_Sign = this.transform.Find("Sign")); } }

	private int m_Style;
	public int style
	{
		get { return m_Style; }
		set { m_Style = value; }
	}

	public void SetRotation(int _angle)
	{
		sign.localEulerAngles = new Vector3(0, 0, _angle);
	}
}
