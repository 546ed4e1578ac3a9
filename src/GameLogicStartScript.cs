/*
 * Starts a timing cycle kept in shared static fields. In the finished state, a fixed update
 * records the start time and marks logic done. GameLogicEndScript then advances the cycle, and
 * SceneRenderingEndScript returns it to finished.
 */
using UnityEngine;

public class GameLogicStartScript : MonoBehaviour
{
	public const int GAME_LOGIC_STATE_FINISHED = 0;
	public const int GAME_LOGIC_STATE_DONE = 1;
	public const int GAME_LOGIC_STATE_IN_RENDERING = 2;

	public static float timeStart = 0x00;
	public static int state = GAME_LOGIC_STATE_FINISHED;

	private int Fac (int n)
	{
		return ( n > 0x01 ) ? ( n * Fac ( n - 0x01 ) ) : ( 0x01 ); 
	}
	
	private void FakeLoad()
	{
	}
	
	private void FixedUpdate()
	{
		// Check for begin of frame
		if(state == GAME_LOGIC_STATE_FINISHED)
		{
			timeStart = Time.realtimeSinceStartup;
			state = GAME_LOGIC_STATE_DONE;
			FakeLoad ( );
		}
	}
}
