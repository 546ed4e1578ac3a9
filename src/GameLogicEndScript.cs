/*
 * On the first render callback after GameLogicStartScript marks logic done, stores the time since
 * that mark in duration and moves the shared state to rendering.
 */
using UnityEngine;

public class GameLogicEndScript : MonoBehaviour
{
	public static float duration = 0x00;
	public static float timeStart = 0x00;

	private void OnWillRenderObject()
	{
		// Check for begin of frame
		if(GameLogicStartScript.state == GameLogicStartScript.GAME_LOGIC_STATE_DONE)
		{
			timeStart = Time.realtimeSinceStartup;
			duration = (timeStart - GameLogicStartScript.timeStart);
			GameLogicStartScript.state = GameLogicStartScript.GAME_LOGIC_STATE_IN_RENDERING;
		}
	}}
