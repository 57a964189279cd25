using UnityEngine;

/// <summary>
/// Not a MonoBehaviour, so Unity never calls Update; callers pass dt.
/// </summary>
public class
ReactorController
{
	public ReactorController

	( )
	{ }

	// Setup a few things before Play Mode.
	public
	virtual void
	Initialize
	( )
	{ }

	// Load the Game before Play Mode.
	public
	virtual void
	LoadContent
	( )
	{ }

	// Every Game needs an Update loop I guess.
	public
	virtual void
	Update
	( float dt )
	{ }
} // ReactorController
