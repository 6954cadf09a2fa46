/*
 * A maskable graphic whose vertex list is cleared on every fill, so it draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlankGraphic : MaskableGraphic
{
	protected BlankGraphic ()
	{}

	protected override void OnFillVBO (List<UIVertex> vbo)
	{
		vbo.Clear ();
	}
}
