using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour 
{
	public bool Locked = false;
	// These might be cleaner as HideInInspector on fields, but don't want to run into scripting issues
	public string Title;
	public string HelpText;
	public int MsgType;

	/// <summary>
	/// Reachable from the component's Inspector context menu; it only clears Locked.
	/// </summary>
	[ContextMenu("Unlock editing")]
	void Unlock(){
		Locked = false;
	}
}
