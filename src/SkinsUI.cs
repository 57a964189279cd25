using UnityEngine;

public class
SkinsUI
:
MonoBehaviour
{
	public SkinsUI

	( )
	{ }

	// Show or hide SkinsUI
	public
	void
	Show
	( bool show )
	{
		// Hiding deactivates the whole GameObject, its children and their updates included.
		gameObject.SetActive( show );
	} // Show( )
} // SkinsUI
