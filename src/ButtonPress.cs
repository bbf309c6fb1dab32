/*
 * Keeps flags that UI button handlers set: sprinkle, plough and harvest flip on each press,
 * accelerate stays on from press until release, and reverse switches the three toggles off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPress : MonoBehaviour {

	public bool sprinkle;
	public bool harvest;
	public bool plough;
	public bool accelerate;
	public Animator harvestoranim;
	public Animator plougheranim;

	public void sprinklePress ()
	{
		if (!sprinkle)
		{
			sprinkle = true;
		}
		else
		{

			sprinkle = false;
		}
	}
	public void ploughPress ()
	{
		if (!plough)
		{
			plough = true;
		}
		else
		{
			plough = false;
		}
	}
	public void harvestPress ()
	{
		if (!harvest)
		{
			harvest = true;
		}
		else
		{
			harvest = false;
		}
	}
	public void acceleratePress ()
	{
			// Setting true rather than toggling means it stays on until accelerateUp runs.
			accelerate = true;
	}
	public void reversePress ()
	{ 
		// Leaves accelerate as it is.
		plough = false;
		sprinkle = false;
		harvest = false;
	}
	public void accelerateUp()
	{
		accelerate = false;

	}
	
}
