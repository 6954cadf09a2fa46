using UnityEngine;

public class qb_Group : MonoBehaviour 
{
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Sets the Object to Be Rendering by Object Renderer
	// Used in Hide/Show Functions
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public string	groupName;
	
	/// <summary>
	/// These flags only change in this class. Hiding or freezing does not touch renderers or
	/// objects here.
	/// </summary>
	private bool	visible = false;
	private bool	frozen = false;

	//-----------------------------------------------------------------

	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Add Object to Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void AddObject(GameObject newObject) 
	{
		// Setting parent keeps the object's world position, and it is destroyed along with the
		// group.
		newObject.transform.parent = this.transform;
	}
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Hides Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void Hide() {
	
		visible = false;
	}
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Shows Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void Show() {
		
		visible = true;
	}
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Freezes Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void Freeze() {
	
		frozen = true;
	}
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Unfreezes Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void UnFreeze() {
	
		frozen = false;
	}
	
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	// SUMMARY:
	// Destroy Group and all Objects in Group
	//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<//>/<
	public void CleanUp() {
	
		// Removes the group and every child immediately, which also works in the editor outside
		// play mode.
		DestroyImmediate(this.gameObject);
	}
}
