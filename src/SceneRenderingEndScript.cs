/*
 * In OnGUI, once rendering has begun, stores the time since GameLogicEndScript's mark as duration
 * and resets the shared state to finished.
 */
using UnityEngine;

public class SceneRenderingEndScript : MonoBehaviour
{
	public static float duration = 0x00;

	private void OnGUI()
	{
		// Check for begin of rendering
		if(GameLogicStartScript.state == GameLogicStartScript.GAME_LOGIC_STATE_IN_RENDERING)
		{
			// Calculate statistics
			duration = (Time.realtimeSinceStartup - GameLogicEndScript.timeStart);
			GameLogicStartScript.state = GameLogicStartScript.GAME_LOGIC_STATE_FINISHED;
		}
	}
}
